using UnityEngine;

/// <summary>
/// Marker component. UIManager collects every one of these among its children at Start.
/// </summary>
public class SdUITag : MonoBehaviour 
{
    public int layer;
    // Use this for initialization
    void Start() 
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    
}
