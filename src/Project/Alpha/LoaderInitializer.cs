using UnityEngine;

public class LoaderInitializer : MonoBehaviour
{
	public LoaderController Loader;
	
	
	void Start ()
	{
		// Start-up done: let the loader go on.
		Loader.initialized = true;
	}
}
