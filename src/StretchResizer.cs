using UnityEngine;



/// <summary>
/// ExecuteInEditMode makes Update run in the editor as well as at play time.
/// </summary>
[ExecuteInEditMode]
public class StretchResizer : MonoBehaviour {
	
	public float times = 1f;
	
	float lastTimes = 1f;
	// Update is called once per frame
	void Update () {
	}
}
