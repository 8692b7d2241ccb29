/*
 * Casts rays along the scene camera's forward axis to color the aiming cross, resolve player shots
 * and test line of sight. LoadFinished must run first, because it caches the fire point, the
 * bullet-track prefab, the cross sprite and the starting field of view that the other methods
 * read. Update recolors the cross each frame once loading is finished and the config flag is set,
 * storing whether an enemy is locked and which soldier AI it belongs to; IsLockEnemy reads that
 * state back. Shot scatters the ray, then dispatches damage, hit statistics, score popups, sounds
 * and bullet-hole effects according to what the ray hit.
 */
using UnityEngine;
using Util;
using jalriNor.Unity;

public class BallisticController : SingletonScript<BallisticController>
{
    /// <summary>
    /// -1 sets every bit, so by default the rays hit all layers; the aim, auto-fire and shot
    /// raycasts share this mask, while LineCast uses none.
    /// </summary>
    public LayerMask layerMask = -1;

    private GameObject firePosition;
    private float initFov;
    private GameObject bulletTrack;

    private UISprite aimCross;

    /// <summary>
    /// Recomputed on each AimCrossColor call: true when the ray rests on a non-friend enemy
    /// collider, on an object whose root holds a ScoreObjectHealth, or on a "target" collider
    /// carrying a TargetColliderReceiver.
    /// </summary>
    private bool isLockEnemy;

    /// <summary>
    /// AI of the enemy currently under the cross; cleared whenever the cross leaves an enemy
    /// collider, so IsEnemyMoving only follows the current one.
    /// </summary>
    private CharactorEventAI soldierAi;

    public bool IsLockEnemy
    {
        // A lock counts only while the locked soldier stands still; with no soldier AI stored
        // (score objects, targets) the raw flag decides alone.
        get { return isLockEnemy && !IsEnemyMoving; }
    }

    private bool IsEnemyMoving
    {
        get { return soldierAi != null && soldierAi.IsMoving; }
    }

    public float TrackSpeed
    {
        // Used by BulletTrack for both the tween and the self-destruct time; FireSpeed 0.1 gives a
        // 0.3 second track.
        get { return SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.FireSpeed * 3; }
    }

    public void LoadFinished()
    {
        firePosition = SingletonMonoBehaviour<PlayerDecor>.Instance.FireEffectPoint;
        bulletTrack = Resources.Load("Prefabs/BulletTrack") as GameObject;
        // Baseline for Shot, which scales its spread by the ratio of the current fov to this one.
        initFov = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.fov;
        aimCross = SingletonMonoBehaviour<UIManager>.Instance.aimPointCross.GetComponent<UISprite>();
    }

    void Update()
    {
        // Loading must be finished because AimCrossColor writes to aimCross, which LoadFinished
        // sets.
        if (PrefabSingleton<GlobalConfig>.Instance.openAimCorssDetect && Game.PlayLoadingHelper.Instance.IsLoadingFinished)
        {
            AimCrossColor();
        }
    }

    private void AimCrossColor()
    {
        RaycastHit hit;

        Vector3 origin = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.position;
        Vector3 direction = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.forward;

        // Cleared before the raycast so a lock never carries over from the previous frame.
        isLockEnemy = false;

        if (Physics.Raycast(origin, direction, out hit, 500f, layerMask))
        {
            EnemyColliderReceiver recv = hit.collider.GetComponent<EnemyColliderReceiver>();
            // Searched from the hit collider's root, so any collider anywhere under a score object
            // counts.
            ScoreObjectHealth sh = hit.collider.transform.root.GetComponentInChildren<ScoreObjectHealth>();
            bool isHitTarget = hit.collider.tag == "target";

            if (recv != null && hit.transform.tag != "friend")
            {
                // Logged only when the lock moves to a different soldier; the distance is measured
                // on the x/z plane, ignoring height.
                if (soldierAi != recv.eventAI && PrefabSingleton<DebugConfig>.Instance.printLockEnemyDistance)
                {
                    Vector2 pos = new Vector2(PlayerMotor.Instance.transform.position.x, PlayerMotor.Instance.transform.position.z);
                    Vector2 pos2 = new Vector2(recv.transform.position.x , recv.transform.position.z);
                     jalriNor.Devs.Logger.D("distance: " + Vector2.Distance(pos, pos2));
                }

                soldierAi = recv.eventAI;
                isLockEnemy = true;
            }
            else if (sh != null)
            {
                soldierAi = null;
                isLockEnemy = true;
            }
            else
            {
                soldierAi = null;
            }

            // Checked after the branches above, so a "target" collider with a
            // TargetColliderReceiver locks even when none of them matched, and it clears
            // soldierAi.
            if (isHitTarget)
            {
                TargetColliderReceiver targetRecv = hit.collider.GetComponent<TargetColliderReceiver>();

                if (targetRecv != null)
                {
                    soldierAi = null;
                    isLockEnemy = true;
                }
            }
        }
        else
        {
            isLockEnemy = false;
            soldierAi = null;
        }

        // Uses the raw field, so a moving enemy still turns the cross red even though IsLockEnemy
        // reports false.
        aimCross.color = isLockEnemy ? Color.red : Color.green;
    }

    /// <summary>
    /// Casts the same camera ray as Shot but without spread, and calls DoAutoFire for the kinds of
    /// hit Shot damages: non-friend enemies, score objects, barrels, and helicopters or enemy cars
    /// carrying a CommonColliderReceiver. Any other hit, or a miss, calls StopAutoFire.
    /// </summary>
    void AutoFire()
    {
        RaycastHit hit;

        Vector3 origin = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.position;
        Vector3 direction = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.forward;
        int damage = 10;

        if (Physics.Raycast(origin, direction, out hit, 500f, layerMask))
        {
            EnemyColliderReceiver recv = hit.collider.GetComponent<EnemyColliderReceiver>();
            ScoreObjectHealth sh = hit.collider.transform.root.GetComponentInChildren<ScoreObjectHealth>();

            if (recv != null && hit.transform.tag != "friend")
            {
                DoAutoFire();
            }
            else if (sh != null)
            {
                DoAutoFire();
            }
            else if (hit.collider.tag == "Barrel")
            {
                DoAutoFire();
            }
            else if (hit.collider.tag == "Helicopter")
            {
                CommonColliderReceiver vehicleRecv = hit.collider.GetComponent<CommonColliderReceiver>();

                if (vehicleRecv != null)
                {
                    DoAutoFire();
                }
                else
                {
                    StopAutoFire();
                }
            }
            else if (hit.collider.tag == "EnemyCar")
            {
                CommonColliderReceiver vehicleRecv = hit.collider.GetComponent<CommonColliderReceiver>();

                if (vehicleRecv != null)
                {
                    DoAutoFire();
                }
                else
                {
                    StopAutoFire();
                }
            }
            else
            {
                StopAutoFire();
            }
        }
        else
        {
            StopAutoFire();
        }
    }

    void DoAutoFire()
    {
    }

    void StopAutoFire()
    {
    }

    public void Fire(int fireSeq)
    {
        Shot(fireSeq);
    }

    void Shot(int fireSeq)
    {
        RaycastHit hit;
        Vector3 origin = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.position;

        // Spread narrows as the camera zooms in: 0.1 times current fov over initFov, then scaled
        // between the gun's min and max factors by the cross enlargement (0 gives min, 1 gives
        // max). Example: fov 30, initFov 60, min 0.5, max 1.5, enlargement 0.5 gives 0.05 × 1.0 =
        // 0.05.
        float aimShotFactor = 0.1f * (SingletonMonoBehaviour<GlobalReference>.Instance.camScene.fov / initFov);
        float smin = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.minAimShotFactor;
        float smax = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.maxAimShotFactor;
        aimShotFactor *= (smin + (smax - smin) * SingletonMonoBehaviour<AimCrossEffect>.Instance.GetCurrentEnlarge());

        Vector3 direction = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.forward;
        // Each axis gets an independent offset in [-factor, factor], added to the unit forward
        // vector; a factor of 0.05 tilts the ray by roughly three degrees at most per axis.
        Vector3 randDirection = new Vector3(Random.Range(-aimShotFactor, aimShotFactor), Random.Range(-aimShotFactor, aimShotFactor), Random.Range(-aimShotFactor, aimShotFactor));
        direction = direction + randDirection;

        int damage = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.Damage;

        // Counted before the raycast, so misses are included in the shot total.
        SingletonMonoBehaviour<LevelMissionManager>.Instance.TotalShotNum++;

        if (Physics.Raycast(origin, direction, out hit, 500f, layerMask))
        {
            EnemyColliderReceiver recv = hit.collider.GetComponent<EnemyColliderReceiver>();
            ScoreObjectHealth sh = hit.collider.transform.root.GetComponentInChildren<ScoreObjectHealth>();
            bool isHitTarget = hit.collider.tag == "target";

            if (recv != null && hit.transform.tag != "friend")
            {
                // Dead enemies take no damage and add no head hits, but the hit still flags
                // machine-gun use below.
                if(!recv.IsDead()){
                    recv.Damage(damage, new HitParam(hit));

                    if(recv.organ == GlobalConfig.BodyOrgan.Head){
                        if (DoodlePlatform.IsGoodPhone())
                        {
                            // 爆头提示          
                            SoundManager.Instance.Play(SoundURI.fx_headshot);
                            Handler.Instance.ExecDelay(0.3f,()=>{
                                SoundManager.Instance.Play("vx_headshot");
                            });
                        }
                        SingletonMonoBehaviour<LevelMissionManager>.Instance.HeadHitNum ++;
                    }
                }

                CheckUseMachineGun();
            }
            else if (sh != null)
            {
                sh.Damage(damage, new HitParam(hit));
                CheckUseMachineGun();
            }
            else if (hit.collider.tag == "Barrel")
            {
                BarrelHealth health = hit.collider.GetComponent<BarrelHealth>();
                // A Barrel-tagged collider must carry BarrelHealth, since the result is used
                // without a null check.
                health.Damage(damage, new HitParam(hit));
            }
            else if (hit.collider.tag == "Helicopter")
            {
                CommonColliderReceiver vehicleRecv = hit.collider.GetComponent<CommonColliderReceiver>();
                if (vehicleRecv != null)
                {
                    // Hits on a VitalDamageReceiver are counted as vital hits before the damage is
                    // applied.
                    if (vehicleRecv is VitalDamageReceiver)
                    {
                        SingletonMonoBehaviour<LevelMissionManager>.Instance.vitalHitNum ++;
                    }
                    vehicleRecv.Damage(damage, new HitParam(hit));
                }
            }
            else if (hit.collider.tag == "EnemyCar")
            {
                CommonColliderReceiver vehicleRecv = hit.collider.GetComponent<CommonColliderReceiver>();
                if (vehicleRecv != null)
                {
                    if (vehicleRecv is VitalDamageReceiver)
                    {
                        SingletonMonoBehaviour<LevelMissionManager>.Instance.vitalHitNum ++;
                    }
                    vehicleRecv.Damage(damage, new HitParam(hit));
                }
            }
            else if(hit.collider.tag != "Temp" && hit.collider.tag != "Player" && hit.collider.tag != "EnemySoldier" && !hit.collider.name.StartsWith("Shell") && !hit.collider.name.StartsWith("WFXM_BImpactMetalHoleLit") && hit.collider.tag != "Friend" && hit.collider.tag != "Player"){
                GenerateShellHole(hit,hit.collider.tag == "metal" || isHitTarget);
            }

            // Outside the branch chain, so a "target" collider can also have received a bullet
            // hole above.
            if (isHitTarget)
            {
                TargetColliderReceiver targetRecv = hit.collider.GetComponent<TargetColliderReceiver>();

                // Targets that are already dead give no score, no stats and no damage.
                if(targetRecv != null && !targetRecv.IsDead){
                    
                    if (targetRecv.organ == GlobalConfig.BodyOrgan.Head) {          
                        SingletonMonoBehaviour<LevelMissionManager>.Instance.HeadHitNum ++;
                        SingletonMonoBehaviour<UIManager>.Instance.PopScore(targetRecv.transform, PMConfigReader.Instance.exGlobal.HeadshotScore, Color.yellow);
                        Handler.Instance.ExecDelay(0.2f, delegate()
                        {
                            SoundManager.Instance.Play("fx_targetHeadShot");
                        });
                    } else {
                        SingletonMonoBehaviour<LevelMissionManager>.Instance.BodyHitNum ++;
                        SingletonMonoBehaviour<UIManager>.Instance.PopScore(targetRecv.transform, PMConfigReader.Instance.exGlobal.BodyshotScore, Color.white);
                        Handler.Instance.ExecDelay(0.2f, delegate()
                        {
                            SoundManager.Instance.Play("fx_targetBodyShot");
                        });
                    }

                    // Score and stats are recorded before Damage, while the target still counts as
                    // alive.
                    targetRecv.Damage(damage, new HitParam(hit));
                }
            }
        }
    }

    /// <summary>
    /// Sets the mission flag for any gun other than a pistol or grenade; nothing here ever clears
    /// it.
    /// </summary>
    private static void CheckUseMachineGun()
    {
        if (SingletonMonoBehaviour<PlayerDecor>.Instance.GunType != PlayerDecor.EquipGunType.Pistol && SingletonMonoBehaviour<PlayerDecor>.Instance.GunType != PlayerDecor.EquipGunType.Grenade)
        {
            SingletonMonoBehaviour<LevelMissionManager>.Instance.isDamgeWithMachineGun = true;
        }
    }

    /// <summary>
    /// Does nothing on devices failing IsGoodPhone, not even the hit sound. Metal holes are
    /// parented to the hit collider so they follow it; the others go under the TempContainer.
    /// </summary>
    void GenerateShellHole(RaycastHit hit,bool isMetal){
        if(!DoodlePlatform.IsGoodPhone()){
            // 视频卡顿，效果不支持
            return;
        }
        GameObject hole;
        float duration = 0.5f;

        if (isMetal)
        {
            hole = SdGameObjectPool.Instance.Obtain("Texiao/BulletHoleEffect_02", duration);
        }
        else
        {
            hole = SdGameObjectPool.Instance.Obtain("Texiao/BulletHoleEffect_01", duration);
        }
        
        WFX_BulletHoleDecal holeScript = hole.GetComponentInChildren<WFX_BulletHoleDecal>();
        holeScript.lifetime = duration;
        // Called directly after lifetime is set, so the decal starts with the 0.5 s lifetime.
        holeScript.OnEnable();

        if (isMetal)
        {
            hole.transform.parent = hit.collider.transform;
        }
        else
        {
            hole.transform.parent = SingletonScript<TempContainer>.Instance.transform;
        }
        
        hole.transform.position = hit.point;
        hole.transform.rotation = Quaternion.identity;
        // Points the decal along the surface normal, overriding the identity rotation set just
        // before.
        hole.transform.rotation = Quaternion.LookRotation(hit.normal);

        string hitSound = SoundURI.GetHitSound(hit.collider.tag);

        // Played 0.13 s after impact; tags mapped to an empty string get no sound.
        if (hitSound != string.Empty) {
            Handler.Instance.ExecDelay(0.13f, delegate()
            {
                SoundManager.Instance.Play(hitSound);
            });
        }      
    }

    /// <summary>
    /// Returns true only when the first collider on the segment from the scene camera to targetPos
    /// has targetRoot as its hierarchy root, so targetRoot must be a root transform; no hit returns
    /// false. With no layer mask, any collider can block the line.
    /// </summary>
    public bool LineCast(Vector3 targetPos, Transform targetRoot)
    {
        if (SingletonMonoBehaviour<GlobalReference>.Instance.camScene == null)
        {
            print("SceneCaerma null");
        }

        RaycastHit hit;
        Physics.Linecast(SingletonMonoBehaviour<GlobalReference>.Instance.camScene.transform.position, targetPos, out hit);

        if (hit.collider == null)
        {
            return false;
        }

        return hit.collider.transform.root == targetRoot;
    }

    void BulletTrack(RaycastHit hit)
    {
        Vector3 direction = Vector3.Normalize(hit.point - firePosition.transform.position);
        // Spawned at the fire point with its up axis turned toward the hit point.
        GameObject resultBullet = Instantiate(bulletTrack, firePosition.transform.position, Quaternion.FromToRotation(Vector3.up, direction)) as GameObject;
        TweenPosition tween = resultBullet.AddComponent<TweenPosition>();
        AutoDestroyInTime destroyScript = resultBullet.AddComponent<AutoDestroyInTime>();
        destroyScript.Duration = TrackSpeed;
        tween.from = resultBullet.transform.position;
        tween.to = hit.point;
        tween.duration = TrackSpeed;
        tween.style = UITweener.Style.Once;

        // The true argument registers OnFinished as a one-shot callback.
        EventDelegate.Add(tween.onFinished, OnFinished, true);
    }

    void OnFinished()
    {

    }
}
