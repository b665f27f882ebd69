/*
 * Hides a garage car's meshes on Awake until AwakeNow shows them again; CarsName and Shade tag
 * which car and shading type it is.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour
{
public CarName CarsName;
public ShadingTypes Shade;
public MeshRenderer[] Meshes;

	private void Awake()
	{
		if (Meshes.Length > 0)
		{
			foreach (MeshRenderer item in Meshes)
			{
				item.enabled = false;
			}
			
		}
	}
	
	public void AwakeNow()
	{
		if (Meshes.Length > 0)
		{
			foreach (MeshRenderer item in Meshes)
			{
				item.enabled = true;
			}
			
		}
	}
	
	// Enum für alle verschiedenen Shading-Types
	public enum ShadingTypes
	{
		HighGloss = 0,
		
		Gloss = 1,
		
		Matte = 2
	}

}
