/*
 * Each frame projects this object's position to the screen with a camera found under its root,
 * raycasts the UI there and passes any collider hit to onCenterUpdate.
 */
using UnityEngine;

public class UICenterHelper : MonoBehaviour
{
	public delegate void OnCenterUpdate(Transform t);
	public OnCenterUpdate onCenterUpdate;
	private Transform last;
	public Camera cam;
	private RaycastHit hit = new RaycastHit();
	
	void Start()
	{
		cam = transform.root.GetComponentInChildren<Camera>();
	}
	
	void Update()
	{
		var pos = cam.WorldToScreenPoint(transform.position);
        if (onCenterUpdate != null && UICamera.Raycast(pos, out hit) && hit.collider != null)
        {
            onCenterUpdate(hit.collider.transform);
			last = hit.transform;
        }
	}
}
