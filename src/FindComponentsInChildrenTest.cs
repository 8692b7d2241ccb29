using UnityEngine;

public class FindComponentsInChildrenTest : MonoBehaviour
{


	// Use this for initialization
	void Start ()
    {
	    // Includes a renderer on this object itself, not only its children.
	    MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mesh in meshes)
        {
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
