/*
 * Runs firing, reloading, aiming and grenade throwing for the player's current weapon.
 * FireButtonListener feeds it by calling PressDown on every frame the button is held and PressUp
 * once on release. Shots are rate-limited by pressTimeAcc. An empty clip stops fire and starts a
 * reload, which Update finishes once the hand animation is no longer reloading. A grenade needs a
 * pull on press and a mark on release, and Update then throws it. The static Instance is whichever
 * handler ran Awake last.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;

public class FireButtonHandler : MonoBehaviour {
    public enum State {
        Normal,
        Aim
    }

    static FireButtonHandler _instance;
    public static FireButtonHandler Instance {
        get { return _instance;}
    }

    private HandAnimationController handController{
        get{ return SingletonMonoBehaviour<PlayerDecor>.Instance.handAnimationController;}
    }

    /// <summary>
    /// -1 means a shot may fire. A shot sets it to 0, and Update adds real time until it reaches
    /// the gun's FireSpeed, then sets it back to -1. With FireSpeed 0.1 and 0.03 s frames it
    /// reaches 0.12 after four additions, so a held button fires roughly every fourth frame.
    /// </summary>
    private float pressTimeAcc = -1.0f;
    private bool isPressed = false;

    public State currentState = State.Normal;

    public bool isReload = false;
    /// <summary>
    /// Keeps ReloadFinished from refilling the clip twice in one reload when both Update and
    /// PressDown see the animation end.
    /// </summary>
    private bool isReloadFinished = false;

    private bool firstPress = true;

    /// <summary>
    /// Counts shots in the current burst and is passed to the effects and hand animations. StopFire
    /// resets it to 0, so the first shot of a burst uses 0.
    /// </summary>
    private int fireCnt = 0;

    public EventDelegate.Callback updateAmmo;

    private bool isGrenadePull;
    /// <summary>
    /// 可以释放了
    /// </summary>
    private bool isReadyThrow;
    /// <summary>
    /// 已经在释放了
    /// </summary>
    private bool isThrow;

    public bool IsGrenadePull {
        get{ return isGrenadePull; }
    }


    void Awake() {
        _instance = this;
    }

    private void Start() {
        firstPress = true;

        if( updateAmmo != null ) {
            updateAmmo();
        }
    }

    public void Update() {
		// PlayerDecor is used below without a check, so nothing runs until loading is done and
		// PlayerDecor exists.
		if( !SingletonScript<Game.PlayLoadingHelper>.Instance.IsLoadingFinished ||
           SingletonMonoBehaviour<PlayerDecor>.Instance == null) {
			return;
		}

        if( isReload ) {
            if( !handController.IsReloading() ) {
                ReloadFinished(true);
            }
        }

        if (pressTimeAcc >= 0.0f) {
            pressTimeAcc += RealTime.deltaTime;
        }

        if (pressTimeAcc >= SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed) {
            pressTimeAcc = -1.0f;
        }

        // A throw needs a pull and then a release. isThrow stops it from starting again on later
        // frames while the throw plays.
        if( isGrenadePull && isReadyThrow && !isThrow ) {
            DoThrowGrenade();
        }
    }

    /// <summary>
    /// This is called every frame while the button is held. During a reload a press only finishes
    /// the reload, with no idle animation queued, and does not fire.
    /// </summary>
    public void PressDown() {
        if (isReload) {
            if( !handController.IsReloading() ) {
                ReloadFinished(false);
            }

            return;
        }

        if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType == PlayerDecor.EquipGunType.Grenade) {
            PullGrenade();
        } else if (pressTimeAcc < 0.0f) {
            pressTimeAcc = 0.0f;

            // Ammo is spent before the empty check. The last round fires, and then StopFire and
            // Reload run in the same call.
            --SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.currentAmmo;
            Firing();

            if( updateAmmo != null ) {
                updateAmmo();
            }

            if (SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.IsOutAmmo()) {
                StopFire(true);
                Reload();
            }
        }
    }

    private void PullGrenade() {
        // PressDown repeats on every held frame, so only the first one starts a pull.
        if( isGrenadePull ) return;

        if( SingletonScript<BFController>.Instance.model.Props.NumGrenade <= 0 ) {
            // 弹出道具不足窗口
            SingletonScript<PlayingUIManager>.Instance.Next(PlayingUIManager.UI_BUY_BOOSTER,
                SingletonScript<PMConfigReader>.Instance.prop.Grenade);
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_grenade_pull);
        isGrenadePull = true;
        // Clears flags left from before. For example, a PressUp with no grenades sets isReadyThrow
        // without a pull.
        isReadyThrow = isThrow = false;
        HandAnimationController.Instance.PullGrenade();
    }

    /// <summary>
    /// isGrenadePull is cleared only 0.2 s after the throw animation's callback, so a new pull is
    /// refused until then. The voice line plays 0.2 s after the throw begins.
    /// </summary>
    private void DoThrowGrenade() {
        if( !isGrenadePull || !isReadyThrow || PlayerHealth.Instance.IsDead() ) {
            return;
        }

        isThrow = true;

        SingletonScript<Handler>.Instance.ExecDelay(0.2f,
                                                    delegate() {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_fire_in_the_hole);
        } );

        SingletonMonoBehaviour<PlayerDecor>.Instance.ThrowGrenade();
        HandAnimationController.Instance.ThrowGrenade(delegate() {
            SingletonMonoBehaviour<PlayerDecor>.Instance.SetGrenade();
            SingletonScript<Handler>.Instance.ExecDelay(0.2f,delegate() {
                HandAnimationController.Instance.Idle();
                isGrenadePull = false;

                SingletonMonoBehaviour<PlayingTutorialManager>.Instance.Signal("grenade_bombed");
            });
        });
    }

    /// <summary>
    /// For guns, idle is passed on to StopFire. For grenades, release only marks the throw ready,
    /// and Update does the throw.
    /// </summary>
    public void PressUp(bool idle) {
        if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType != PlayerDecor.EquipGunType.Grenade) {
            StopFire(idle);
        } else {
            MarkReadyThrowGrenade();
        }
    }

    private void MarkReadyThrowGrenade() {
        isReadyThrow = true;
    }

    private void Firing() {
        SingletonMonoBehaviour<FireButtonListener>.Instance.isShooted = true;

        UIManager.IsAimCrossFollowCamera = true;

        SingletonScript<LevelLoader>.Instance.Signal("PlayerShoot");

        SingletonScript<GunFireEffectManager>.Instance.Fire(fireCnt);

        if (currentState == State.Aim) {
            handController.AimShot(fireCnt);
        } else {
            handController.Shot(fireCnt);
        }

        ++fireCnt;

        // Clearing the listener's held state makes a pistol fire one shot per press.
        if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType == PlayerDecor.EquipGunType.Pistol) {
            SingletonMonoBehaviour<FireButtonListener>.Instance.StopPress();
        }
		
		SingletonMonoBehaviour<PlayingTutorialManager>.Instance.Signal("btn_shoot");
    }

    private void ReloadFinished(bool idle) {
        if (isReloadFinished) {
            return;
        }

        isReloadFinished = true;

        // The clip is refilled to full ClipSize whatever rounds were left.
        SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.currentAmmo = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.ClipSize;

        if( updateAmmo != null ) {
            updateAmmo();
        }

        isReload = false;

        if (idle) {
            StartCoroutine(IdleC());
        }
    }

    public void ReloadEnd() {
    }

    private IEnumerator ReloadEndC() {
        yield return new WaitForSeconds(1.0f);

        isReload = false;
    }

    /// <summary>
    /// Does nothing while already reloading, while holding a grenade, or when the clip is full. The
    /// reload animation follows the aim state, and Update ends the reload when the hand controller
    /// stops reporting reloading.
    /// </summary>
    public void Reload() {
        if (isReload || SingletonMonoBehaviour<PlayerDecor>.Instance.GunType == PlayerDecor.EquipGunType.Grenade ||
            SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.IsAmmoFull()) {
            return;
        }

        isReloadFinished = false;
        UIManager.IsAimCrossFollowCamera = false;
        isReload = true;

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_assualt_reload);

        if (currentState == State.Normal) {
            handController.Reload();
        } else {
            handController.AimReload();
        }
    }

    private void StopFire(bool idle) {
        UIManager.IsAimCrossFollowCamera = false;

        fireCnt = 0;
        firstPress = true;

        SingletonScript<GunFireEffectManager>.Instance.StopFire();

        handController.StopShot();

        // No idle animation is queued during a reload, because ReloadFinished queues its own.
        if (!isReload && idle) {
            StartCoroutine(IdleC());
        }
    }

    private IEnumerator IdleC() {
        yield return new WaitForSeconds(1.0f);

        // Checked again after the 1 s wait, since a reload may have started in the meantime.
        if (!isReload) {
            if (currentState == State.Aim) {
                handController.AimIdle();
            } else {
                handController.Idle();
            }
        }
    }

    public void TriggerAim() {
        // Aim is ignored while already aiming or reloading. The camera goes to aim mode and the
        // aim circle shows only in the aim animation's callback.
        if (currentState == State.Aim || isReload) {
            return;
        }

        currentState = State.Aim;
        SingletonScript<GunCameraSwich>.Instance.NormalMode();

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_assualt_aim);

        SingletonMonoBehaviour<UIManager>.Instance.HideAim();
        handController.Aim(delegate() {
            SingletonMonoBehaviour<UIManager>.Instance.setAimCircle();
            SingletonScript<GunCameraSwich>.Instance.AimMode();
        } );
    }

    public void OnAimZoomChange(float value) {

    }

    public bool IsZoomIn() {
        return currentState == State.Aim;
    }
}
