using UnityEngine;

/// <summary>
/// All three Unity callbacks are empty, so this component does nothing by itself.
/// </summary>
public class ShellTimeScale : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate() {
	}
}
