/*
 * After `Begin`, alternates the attached sprite between two background images each time the
 * `TimeAcc` reports true during `Update`.
 */
using UnityEngine;

public class TimeCounter : SingletonMonoBehaviour<TimeCounter> {

	bool begin;
	TimeAcc acc = new TimeAcc(0.5f, false);
	UISprite sprite;
	string[] spriteNames = new string[]{"time_back", "time_back2"};
	int idx = 1;

	void Awake()
	{
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		begin = false;
		sprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(begin){
			if(acc.Update(Time.deltaTime)){
				sprite.spriteName = spriteNames[idx];
				idx = (idx+1)%spriteNames.Length;
			}
		}
	}

	public void Begin()
	{
		begin = true;
		// `idx` restarts at 1, so the first switch shows "time_back2", then alternates with
		// "time_back".
		idx = 1;
		acc.Reset();
	}
}
