/*
 * Plays the first-person hand animations for guns and grenades and guards each transition with
 * state flags. Start registers every animation group with the AnimationHelper base. Callers such
 * as Shot, Reload, Walk and SwitchGun then pick a group from PlayerDecor's current gun type.
 * isDead, isReloading and isRunning, together with PlayerDecor.IsSwitching and
 * FireButtonHandler.IsGrenadePull, decide which requests are ignored, and completion callbacks
 * clear isShoting and isReloading. During a reload, animation events added to the reload clip move
 * the magazine into the left hand and back.
 */
using UnityEngine;
using jalriNor.Unity;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class HandAnimationController : AnimationHelper<AnimGroup>
{
	TimeScaleIndependentAnimation timeScaleIndependentAnimation;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before the component wakes and
	/// after it is destroyed.
	/// </summary>
	private static HandAnimationController instance;

	private bool isReloading = false;

	private bool isRunning = false;

	private bool isDead = false;

	/// <summary>
	/// Set by Shot and AimShot and cleared by their finish callbacks; Walk is refused while it is
	/// true.
	/// </summary>
	private bool isShoting = false;

	Transform handClipHolder;

	private string strIdle = "handsFP01_assault01_idle";
	
	private string strAimIdle = "handsFP01_assault01_aimidle";

	string strReload = "handsFP01_assault01_reload";

	string strShot = "handsFP01_assault01_shoot";

    string strAimShot = "handsFP01_assault01shoot_aim";

    string strRun = "handsFP01_assault01_run";

    string strDie = "handsFP01_assault01_die";

    string strWalk = "handsFP01_assault01_walk";

    string strGrenadeIdle = "handsFP01_grenade_idle";

    string strGrenadePullThrow = "handsFP01_grenade_shrow_old";

    string strGrenadeWalk = "handsFP01_grenade_walk";

    string strGrenadeTake = "handsFP01_grenade_take";

    string strGrenadePull = "handsFP01_grenade_pull";

    string strGrenadeThrow = "handsFP01_grenade_shrow";

    string strPistolTake = "handsFP01_pistol01_take";

    string strAssault01Take = "handsFP01_assault01_take";

    string strAssault02Take = "handsFP01_assault02_take";

    string strAssault03Take = "handsFP01_assault03_take";

    private Transform clip;

	private Transform clipParent;

	private Vector3 originLoclPos;

	private Vector3 originLoclEuler;

	/// <summary>
	/// Null until Start runs.
	/// </summary>
	private Animation animation;

	/// <summary>
	/// Guns whose clip events have already been added to their reload clip; it keeps AddReloadEvent
	/// from adding the same events again on later reloads.
	/// </summary>
	private HashSet<GunParm> reloadEventSet = new HashSet<GunParm>();

	public static HandAnimationController Instance
	{
		get { return instance; }
	}

	protected void Awake()
	{
		instance = this;

		timeScaleIndependentAnimation = GetComponent<TimeScaleIndependentAnimation>();

		handClipHolder = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
	}

	protected void OnDestroy()
	{
		instance = null;
	}

	protected void Start()
	{
		animation = GetComponent<Animation>();
		this.initAnimationPlayer();
	}

	void initAnimationPlayer()
	{
		PlayMethod play = PlayMethod.Play;

		AddGroup(AnimGroup.Take01, new AnimFrag(strAssault01Take, play, 0.5f));
		
		AddGroup(AnimGroup.Take02, new AnimFrag(strAssault02Take, play, 0.5f));
		
		AddGroup(AnimGroup.Take03, new AnimFrag(strAssault03Take, play, 0.5f));

		AddGroup(AnimGroup.TakePistol, new AnimFrag(strPistolTake, play, 0.5f));

		AddGroup(AnimGroup.TakeGrenade, new AnimFrag(strGrenadeTake, play, 0.5f));

		PlayMethod fadein = PlayMethod.Play;

		// fadein holds PlayMethod.Play, so these shot groups use Play just like the take groups.
		AddGroup(AnimGroup.ShotAK, new AnimFrag("handsFP01_assault02_shoot", fadein));

		AddGroup(AnimGroup.ReloadAk, new AnimFrag("handsFP01_assault02_reload"));
		
		AddGroup(AnimGroup.ShotG28, new AnimFrag("handsFP01_assault03_shoot", fadein));
		
		AddGroup(AnimGroup.ReloadG28, new AnimFrag("handsFP01_assault03_reload"));
		
		AddGroup(AnimGroup.IdlePistol, new AnimFrag("handsFP01_pistol01_idle"));

		AddGroup(AnimGroup.WalkPistol, new AnimFrag("handsFP01_pistol01_walk"));

		AddGroup(AnimGroup.ReloadPistol, new AnimFrag("handsFP01_pistol01_reload"));

		AddGroup(AnimGroup.ShotPistol, new AnimFrag("handsFP01_pistol01_shoot"));

		AddGroup(AnimGroup.ShotM4, new AnimFrag(strShot, fadein));

        AddGroup(AnimGroup.AimShotM4, new AnimFrag(strAimShot));

        AddGroup(AnimGroup.ReloadM4, new AnimFrag(strReload, PlayMethod.CrossFade));

        AddGroup(AnimGroup.Idle, new AnimFrag(strIdle, PlayMethod.CrossFade, 1.0f));

		AddGroup(AnimGroup.AimIdle, new AnimFrag(strAimIdle, PlayMethod.CrossFade, 1.0f, WrapMode.Loop));

		AddGroup(AnimGroup.Run, new AnimFrag(strRun, PlayMethod.Play, 0, WrapMode.Loop));

		AddGroup(AnimGroup.Die, new AnimFrag(strDie, PlayMethod.CrossFade));

		AddGroup(AnimGroup.Walk, new AnimFrag(strWalk, PlayMethod.CrossFade, 0, WrapMode.Loop));

		AddGroup(AnimGroup.GrenadeIdle, new AnimFrag(strGrenadeIdle, PlayMethod.CrossFade, 0.1f, WrapMode.Loop));

		AddGroup(AnimGroup.GrenadePullThrow, new AnimFrag(strGrenadePullThrow));

		AddGroup(AnimGroup.GrenadePull, new AnimFrag(strGrenadePull, PlayMethod.Play, 0, WrapMode.Once));

		AddGroup(AnimGroup.GrenadeThrow, new AnimFrag(strGrenadeThrow));

		AddGroup(AnimGroup.GrenadeWalk, new AnimFrag(strGrenadeWalk));
	}

	public void LoadFinished()
	{
		SingletonMonoBehaviour<GlobalReference>.Instance.player.SetActiveRecursively(true);
		StartCoroutine(IdleC());
	}

	IEnumerator IdleC()
	{
		// Idle is retried each frame for 100 frames because it returns early while switching,
		// reloading or pulling a grenade. It takes effect once those clear within that window,
		// and is not forced again after that.
		for (int i = 0; i < 100; i++)
		{
			Idle();
			if (!IsIdleHeld())
				yield break;
			yield return null;
		}
	}
	
	public void PullGrenade()
	{
		Play(AnimGroup.GrenadePull);
	}

	public void ThrowGrenade(OnFinished onFinished)
	{
		Play(AnimGroup.GrenadeThrow, onFinished);
	}

	public void PullThrowGrenade(OnFinished onFinished)
	{
		Play(AnimGroup.GrenadePullThrow, onFinished);
	}

	public void Run()
	{
		if (isDead || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching || FireButtonHandler.Instance.IsGrenadePull)
		{
			return;
		}
		// isRunning blocks Shot and AimShot until Idle clears it; current animations are stopped
		// so the run starts from a clean state.
		isRunning = true;
		StopCurrentAnimation();
		animation.Stop();
		Play(AnimGroup.Run);
	}

	public void Shot(int fireSeq)
	{
		if (isDead)
		{
			return;
		}
		if (isRunning || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

		isShoting = true;

		float forwardTime = 0.4f;

		float firstShotTime = 0.4f;

		// The gun's FireSpeed, possibly the upgraded value, is passed to Play along with 0.4 and a
		// callback that clears isShoting.
		float fireSpeed = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed;

		switch (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType)
		{
			case PlayerDecor.EquipGunType.AK:
			   // fireSeq above zero picks forwardTime, otherwise firstShotTime. Both are 0.4.
			   Play(AnimGroup.ShotAK, fireSeq > 0 ? forwardTime : firstShotTime, fireSpeed, () =>
			   {
				   isShoting = false;
			   });
				break;
			case PlayerDecor.EquipGunType.M4:

				Play(AnimGroup.ShotM4, fireSeq > 0 ? forwardTime : firstShotTime, fireSpeed, () =>
				{
					isShoting = false;
				});
				break;
			case PlayerDecor.EquipGunType.G28:
				Play(AnimGroup.ShotG28, fireSeq > 0 ? forwardTime : firstShotTime, fireSpeed, () =>
				{
					isShoting = false;
				});
				break;
			case PlayerDecor.EquipGunType.Pistol:
				// The pistol plays its shot group without the timing arguments.
				Play(AnimGroup.ShotPistol, () =>
				{
					isShoting = false;
				});
				break;

			// Any type not listed, such as Grenade, falls back to the M4 shot group.
			default:
				Play(AnimGroup.ShotM4, fireSeq > 0 ? forwardTime : firstShotTime, fireSpeed, () =>
				{
					isShoting = false;
				});
				break;
		}
	}

	public void AimShot(int fireSeq)
	{
		if (isDead)
		{
			return;
		}
		if (isRunning)
		{
			return;
		}
		if (SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

		isShoting = true;

		float forwardTime = 0.5f;
		
		// A fireSeq above zero passes 0.5 and the first shot passes 0; the third argument is 0 in
		// both cases.
		Play(AnimGroup.AimShotM4, fireSeq > 0 ? forwardTime : 0, 0, () =>
		{
			isShoting = false;
		});

	}

	public void Die()
	{
		// Nothing in this class resets isDead, so after Die every method that checks it stops
		// responding.
		isDead = true;
		animation.Stop();
		Play(AnimGroup.Die);
	}

	public void Aim(EventDelegate.Callback callBack)
	{
		if (isDead || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

        // Aiming is delegated to GunCameraSwich, which receives the callback.
        SingletonScript<GunCameraSwich>.Instance.TriggerAim(callBack);
	}

	public void AimIdle()
	{
		if (isDead || isReloading || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

		Idle();
	}

	public void Reload()
	{
		if (isDead)
		{
			return;
		}

		if (isReloading)
		{
			return;
		}

		if (SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

		GunParm parm = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm;

		float reloadTime = parm.ReloadTime;

		AudioClip reloadAudio = SingletonMonoBehaviour<SoundManager>.Instance.GetAudio(parm.reloadSound.name);

		// Scales the reload sound to the reload time: a 2.1 s clip with a 1.4 s reload gives 1.5,
		// passed to SoundManager.Play as its second argument.
		float factor = reloadAudio.length / reloadTime;

		SingletonMonoBehaviour<SoundManager>.Instance.Play(parm.reloadSound.name, factor);

		isReloading = true;

		SingletonMonoBehaviour<UIManager>.Instance.HideAim();

		// ReloadM4 is kept for any gun type the switch does not list.
		AnimGroup reloadAnim = AnimGroup.ReloadM4;

		Transform trans = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.transform;

		switch (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType)
		{

			case PlayerDecor.EquipGunType.AK:
				reloadAnim = AnimGroup.ReloadAk;
				break;
			case PlayerDecor.EquipGunType.M4:
				reloadAnim = AnimGroup.ReloadM4;
				break;
			case PlayerDecor.EquipGunType.G28:
				reloadAnim = AnimGroup.ReloadG28;
				break;
			case PlayerDecor.EquipGunType.Pistol:
				reloadAnim = AnimGroup.ReloadPistol;
				break;
			default:
				break;
		}

		// The magazine's parent, local position and local rotation are saved here so that
		// PutBackClip can restore them after GetClip has moved it into the hand.
		clip = trans.Find("Gun/Clip");
		this.clipParent = clip.parent;

		this.originLoclPos = clip.localPosition;
		this.originLoclEuler = clip.localEulerAngles;

		// Adding the events before Play lets them fire during this reload as well.
		this.AddReloadEvent(reloadAnim, parm);

		Play(reloadAnim, 0, reloadTime, () =>
		{
            SingletonMonoBehaviour<UIManager>.Instance.setAimCross();
			// The callback restores the aim cross and ends the reload in FireButtonHandler, then
			// clears isReloading before calling Idle, which would return early while isReloading
			// is still set.
			FireButtonHandler.Instance.ReloadEnd();
			isReloading = false;
			Idle();
		});
	}

	void AddReloadEvent(AnimGroup anim, GunParm parm)
	{
		if (this.reloadEventSet.Contains(parm))
		{
			return;
		}

		this.reloadEventSet.Add(parm);
		AnimFrag frag = this.FindAnimFrag(anim);
		AnimationClip clip = this.animation.GetClip(frag.name);

		// Unity calls GetClip and PutBackClip by name on this GameObject when playback passes the
		// gun's clipStartTime and clipEndTime.
		AnimationEvent getClipEvent = new AnimationEvent();
		getClipEvent.time = parm.clipStartTime;
		getClipEvent.functionName = "GetClip";

		AnimationEvent backClipEvent = new AnimationEvent();
		backClipEvent.time = parm.clipEndTime;
		backClipEvent.functionName = "PutBackClip";

		clip.AddEvent(getClipEvent);
		clip.AddEvent(backClipEvent);
	}

	void GetClip()
	{
		Transform parent = this.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Dummy_hand_L");
		// Reparents the saved magazine onto the left-hand dummy bone and places it using the gun's
		// clipPosition and clipRotation offsets.
		this.clip.parent = parent;
		GunParm parm = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm;
		this.clip.transform.localPosition = parm.clipPosition;
		this.clip.transform.localEulerAngles = parm.clipRotation;
	}

	void PutBackClip()
	{
		this.clip.parent = this.clipParent;
		this.clip.localEulerAngles = this.originLoclEuler;
		this.clip.localPosition = this.originLoclPos;
	}

	/// <summary>
	/// Reloads from aim mode: switches the camera back to normal, plays the reload sound without a
	/// speed factor, and uses ReloadM4 whatever the gun type. Its callback neither restores the aim
	/// cross nor calls Idle.
	/// </summary>
	public void AimReload()
	{
		if (isDead)
		{
			return;
		}

		if (isReloading)
		{
			return;
		}

		if (SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching)
		{
			return;
		}

		isReloading = true;

		SingletonMonoBehaviour<UIManager>.Instance.HideAim();

        SingletonScript<GunCameraSwich>.Instance.NormalMode();

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot(SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.reloadSound);

		float reloadTime = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.ReloadTime;

		Play(AnimGroup.ReloadM4, 0, reloadTime, () =>
		{
			FireButtonHandler.Instance.ReloadEnd();
			isReloading = false;
		});
	}

	public void ResumMagClip()
	{
		SingletonMonoBehaviour<PlayerDecor>.Instance.ResumClip();
	}

	public void StopShot()
	{
		// Only the M4 shoot clip is changed; with WrapMode.Once it stops after playing through.
		animation[strShot].wrapMode = WrapMode.Once;
	}

	public void StopAnimation()
	{
		animation.Stop();
	}
	
	// Idle returns early while one of these holds.
	bool IsIdleHeld()
	{
		return isDead || isReloading || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching || FireButtonHandler.Instance.IsGrenadePull;
	}

	public void Idle()
	{
		if (IsIdleHeld())
		{
			return;
		}

		isRunning = false;
		// On M4, the FireButtonHandler aim state picks AimIdle over Idle; other types have no aim
		// variant.
		if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType == PlayerDecor.EquipGunType.M4)
		{
			if (FireButtonHandler.Instance.currentState == FireButtonHandler.State.Aim)
			{
				Play(AnimGroup.AimIdle);
			}
			else
			{
				Play(AnimGroup.Idle);
			}

		}
		else
		{
			switch (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType)
			{
				case PlayerDecor.EquipGunType.AK:
				case PlayerDecor.EquipGunType.G28:
					Play(AnimGroup.Idle);
					break;
				case PlayerDecor.EquipGunType.Pistol:
					Play(AnimGroup.IdlePistol);
					break;
				// Any other gun type plays nothing here, although isRunning has already been
				// cleared.
				case PlayerDecor.EquipGunType.Grenade:
					Play(AnimGroup.GrenadeIdle);
					break;
			}
		}
	}

	public void Walk()
	{
		// Walk is also refused mid-jump or while shooting, which Idle does not check.
		if (this.isShoting || isDead || isReloading || SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching || SingletonMonoBehaviour<PlayerMotor>.Instance.IsJumping || FireButtonHandler.Instance.IsGrenadePull)
		{
			return;
		}

		switch (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType)
		{
			case PlayerDecor.EquipGunType.Pistol:
				Play(AnimGroup.WalkPistol);
				break;
			case PlayerDecor.EquipGunType.Grenade:
				Play(AnimGroup.GrenadeWalk);
				break;
			default:
				// Only the rifle walk checks IsPlaying first; the pistol and grenade walks call
				// Play on every request.
				if (!IsPlaying(AnimGroup.Walk))
				{
					Play(AnimGroup.Walk);
				}
				break;
		}
	}

	public void SwitchGun(PlayerDecor.EquipGunType nextType, OnFinished onFinished)
	{
		if (isDead || FireButtonHandler.Instance.IsGrenadePull)
		{
			return;
		}

		// SwitchGun ignores isReloading and IsSwitching; AK takes Take02, G28 takes Take03, and
		// any remaining type takes Take01.
		if (nextType == PlayerDecor.EquipGunType.Pistol)
		{
			Play(AnimGroup.TakePistol, onFinished);
		}
		else if (nextType == PlayerDecor.EquipGunType.Grenade)
		{
			Play(AnimGroup.TakeGrenade, onFinished);
		}
		//Main Guns
		else if (nextType == PlayerDecor.EquipGunType.AK)
		{
			Play(AnimGroup.Take02, onFinished);
		}
		else if (nextType == PlayerDecor.EquipGunType.G28)
		{
			Play(AnimGroup.Take03, onFinished);
		}
		else
		{
			Play(AnimGroup.Take01, onFinished);
		}
	}

	public bool IsReloading()
	{
		return this.isReloading;
	}

	public bool IsReadyFire()
	{
		// True while the M4 shot group plays, even mid-reload, or whenever no reload is running.
		return IsPlaying(AnimGroup.ShotM4) || !IsReloading();
	}
}
