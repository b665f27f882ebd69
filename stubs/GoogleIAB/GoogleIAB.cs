// Stand-in for the Google in-app billing plug-in. Billing is not rebuilt: every purchase is
// answered unpaid, and only a test's own call (Answer) may change that.
using UnityEngine;

public class GoogleIAB
{
	public enum PurchaseType { IN_APP, ManagedProduct }

	static readonly GoogleIAB instance = new GoogleIAB();
	bool paid;

	public static GoogleIAB Instance() { return instance; }

	/// <summary>Not the plug-in's: a test's way to have the next purchases paid.</summary>
	public static void Answer(bool paid) { instance.paid = paid; }

	/// <summary>Not the plug-in's: the product the last purchase asked for.</summary>
	public string LastSku;

	public void Purchase(string sku, PurchaseType type, string payload)
	{
		LastSku = sku;
		Debug.Log("[GoogleIAB]: purchase of '" + sku + "' (" + type + ", " + payload + ") " + (paid ? "paid" : "not paid"));
	}
}
