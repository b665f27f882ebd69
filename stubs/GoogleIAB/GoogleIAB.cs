// Stand-in for the Google in-app billing plug-in. Billing is not rebuilt: every purchase is
// answered unpaid.
using UnityEngine;

public class GoogleIAB
{
	public enum PurchaseType { IN_APP, ManagedProduct }

	static readonly GoogleIAB instance = new GoogleIAB();

	public static GoogleIAB Instance() { return instance; }

	/// <summary>Not the plug-in's: the product the last purchase asked for.</summary>
	public string LastSku;

	public void Purchase(string sku, PurchaseType type, string payload)
	{
		LastSku = sku;
		Debug.Log("[GoogleIAB]: purchase of '" + sku + "' (" + type + ", " + payload + ") not paid");
	}
}
