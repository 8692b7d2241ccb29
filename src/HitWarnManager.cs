/*
 * Shows a directional hit warning around the player. Eight warning objects are found under the
 * gameplay panel in Awake, indexed by the HIT_DIR constants, and each pulses its alpha
 * continuously. ShowDir turns the direction from the scene camera to a hit source into a yaw
 * angle, picks one of eight sectors, shows that warning and hides it after one second. HideAll
 * turns every warning off.
 */
using System.Collections;
using UnityEngine;
using jalriNor;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;

public class HitWarnManager : SingletonMonoBehaviour<HitWarnManager> {
	const int HIT_DIR_UP = 0;
	const int HIT_DIR_RIGHT_UP = 1;
	const int HIT_DIR_RIGHT = 2;
	const int HIT_DIR_RIGHT_DOWN = 3;
	const int HIT_DIR_DOWN = 4;
	const int HIT_DIR_LEFT_DOWN = 5;
	const int HIT_DIR_LEFT = 6;
	const int HIT_DIR_LEFT_UP = 7;

	private Transform player;
	private GameObject[] warns = new GameObject[8];

	/// <summary>
	/// Members follow the same order as the HIT_DIR constants, so casting a HitDir to int gives the
	/// matching warns index.
	/// </summary>
	public enum HitDir {
		UP, RIGHT_UP, RIGHT, RIGHT_DOWN, DOWN, LEFT_DOWN, LEFT, LEFT_UP
	}

	protected override void Awake() {
		base.Awake ();
		_instance = this;
		warns[HIT_DIR_UP] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnUp").gameObject;
		warns[HIT_DIR_DOWN] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnDown").gameObject;
		warns[HIT_DIR_LEFT] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnLeft").gameObject;
		warns[HIT_DIR_RIGHT] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnRight").gameObject;
		warns[HIT_DIR_LEFT_UP] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnLeftUp").gameObject;
		warns[HIT_DIR_LEFT_DOWN] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnLeftDown").gameObject;
		warns[HIT_DIR_RIGHT_UP] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnRightUp").gameObject;
		warns[HIT_DIR_RIGHT_DOWN] = this.transform.Find("Camera/Anchor/gameplaypanel/HitWarnRightDown").gameObject;
		for (int i = 0; i < warns.Length; i++) {
			AddTween(warns[i]);
		}
		// The scene camera's position and facing are the reference point for every later ShowDir.
		player = GlobalReference.Instance.camScene.transform;
	}

	private void AddTween(GameObject obj) {
		TweenAlpha tween = NGUITools.AddMissingComponent<TweenAlpha>(obj);
		tween.from = 1f;
		tween.to = 0.2f;
		tween.duration = 0.7f;
		tween.style = UITweener.Style.PingPong;
		tween.Play();
	}

	public void ShowDir(Transform from) {
		 
		Vector3 diff = from.position - player.position;
		// The y Euler angle lies in 0 to 360, with 0 straight ahead and 90 toward the camera's
		// right.
		Vector3 angle = Quaternion.FromToRotation(player.forward, diff).eulerAngles;
		int dir = getDir(angle.y);
		warns[dir].active = true;
		StartCoroutine(HideC(dir));
	}

	private int getDir(float y) {
		// Sectors in degrees: up is 355–360 and 0–5, right-up 5–15, right 15–165, right-down
		// 165–175, down 175–185, left-down 185–195, left 195–345, and left-up takes the rest. At a
		// shared border the earlier check wins, so 5 gives up. For example, 90 gives right and 350
		// gives left-up.
		float diffTotal = 10f;
		float diff = 10f;
		if ((y >= 360-diffTotal/2 && y <= 360) || (y>=0 && y <= diffTotal/2)) {
			return HIT_DIR_UP;
		}else if (y >= 180-diffTotal/2 && y <= 180 + diffTotal/2) {
			return HIT_DIR_DOWN;
		}else if (y >= diffTotal/2 && y <= diffTotal/2 + diff) {
			return HIT_DIR_RIGHT_UP;
		}else if (y >= diffTotal/2+diff && y <= 180-diffTotal/2 -diff) {
			return HIT_DIR_RIGHT;
		}else if (y >= 180-diffTotal/2-diff && y <= 180-diffTotal/2) {
			return HIT_DIR_RIGHT_DOWN;
		}else if (y >= 180+diffTotal/2 && y <= 180+diffTotal/2 + diff) {
			return HIT_DIR_LEFT_DOWN;
		}else if (y >= 180+ diffTotal/2+diff && y <= 360-diffTotal/2 -diff) {
			return HIT_DIR_LEFT;
		}else {
			return HIT_DIR_LEFT_UP;
		}
	}
	
	IEnumerator HideC(int idx) {
		yield return new WaitForSeconds(1f);
		warns[idx].active = false;
	}
	
	public void HideAll() {
		for (int i = 0; i < warns.Length; i++) {
			warns[i].active = false;
		}
	}
}
