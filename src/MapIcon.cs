using UnityEngine;

/// <summary>
/// Placeholder marker component with no behaviour yet; Start and Update are empty.
/// </summary>
public class MapIcon : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
}
