using UnityEngine;

public class TweenTextPosition : MonoBehaviour {

	const float duration = 2f;
	bool begin;
	UIAnchor anchor;
	float acc = 0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!begin || anchor == null || acc >= duration)
		{
			return;
		}
		acc += Time.deltaTime;

		// The text rises a tenth of the container height per second, for the duration.
		anchor.relativeOffset.y += 0.1f * Time.deltaTime;
	}

	public void Begin(Transform target)
	{
		Begin (target.position);
	}
	public void Begin(Vector3 pos)
	{
		begin = true;

		acc = 0f;
		transform.parent = SingletonMonoBehaviour<UIManager>.Instance.aimPointCross.transform.parent;
		anchor = GetComponent<UIAnchor>();
		anchor.enabled = true;
		anchor.runOnlyOnce = false;
		Vector3 screenPos= SingletonMonoBehaviour<GlobalReference>.Instance.camScene.WorldToScreenPoint(pos);
		
		// Screen pixels become 0..1 fractions, so the BottomLeft anchor places the text over the
		// world point.
		float x = screenPos.x/Screen.width;
		float y = screenPos.y/Screen.height;
		
		anchor.side = UIAnchor.Side.BottomLeft;
		anchor.relativeOffset.x = x;
		anchor.relativeOffset.y = y;
		
	}

}
