/*
 * Attack logic for an enemy helicopter. Start caches the gun, effect, sound and missile transforms
 * under Container and hides the muzzle effects. After Attack(), Update calls Fire each time the
 * cooldown runs out and resets the cooldown to a random gap from GlobalConfig. Fire hits the
 * player at once, then two coroutines spray tracer bullets and show muzzle effects for 2 seconds.
 * Aim turns normal fire off and shows a warning marker, and MissileAttack launches a rocket that
 * tweens to the player's position. Dead and Reborn toggle isDead, which keeps Update from firing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;
using Util;

public class EnemyHelicBehavior : MonoBehaviour
{
    private Transform firePos1;
    private Transform firePos1_2;

    private Transform firePos2;
    private Transform firePos2_2;

    private float coolTime;

    private Transform[] fireEffects;

    private bool isDead;

    private AudioSource fireSound;


    private bool isNormalAttack;
    private Transform missileFirePoint;
    private GameObject aimShine;

    private GameObject warn;

    private PlayerHealth playerHealth;

    private bool isAim;

    protected Renderer[] renders;

    private Transform container;

    // Use this for initialization
    void Start()
    {
        renders = this.GetComponentsInChildren<Renderer>();
        container = this.transform.FindChild("Container");
        aimShine = transform.Find("Container/EnemyShine_plane").gameObject;
        aimShine.active = false;
        firePos1 = this.transform.Find("Container/FirePosition1");
        firePos1_2 = this.transform.Find("Container/FirePosition1_2");
        firePos2 = this.transform.Find("Container/FirePosition2");
        firePos2_2 = this.transform.Find("Container/FirePosition2_2");
        // GetComponentsInChildren includes the FireEffects transform itself, so SetFireStatus
        // toggles that parent along with every effect beneath it.
        fireEffects = this.transform.Find("Container/FireEffects").GetComponentsInChildren<Transform>();
        fireSound = this.transform.Find("Container/FireSound").GetComponent<AudioSource>();
        missileFirePoint = this.transform.Find("Container/MissileFirePoint");

        SetFireStatus(false);

        playerHealth = SingletonMonoBehaviour<GlobalReference>.Instance.player.GetComponent<PlayerHealth>();
    }

    private void GenWarn()
    {
        // The marker is built only on the first Aim; later calls keep the existing one.
        if (warn != null)
        {
            return;
        }
        warn = GameObjectHelper.Initiate("UI/identify/danger_warn");
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(container.gameObject, warn, new Vector2(0, 6));
        warn.active = false;
        UISprite s = warn.GetComponent<UISprite>();
        Color c = s.color;
        c.a = 0.7f;
        s.color = c;
    }

    public void Dead()
    {
        SetFireStatus(false);
        isDead = true;
        if (warn != null)
        {
            warn.active = false;
        }
    }

    public void Reborn()
    {
        isDead = false;
    }

    private void SetFireStatus(bool active)
    {
        foreach (Transform t in fireEffects)
        {
            t.gameObject.active = active;
        }
    }

    void Update()
    {
        // The cooldown keeps falling even while idle. Attack sets it to 0 so the first burst comes
        // on the next frame, and Aim or MissileAttack clear isNormalAttack to stop further bursts.
        coolTime -= Time.deltaTime;
        if (isNormalAttack && coolTime <= 0 && !isDead)
        {
            coolTime = UnityEngine.Random.Range(PrefabSingleton<GlobalConfig>.Instance.minHelicAttackGapSec, PrefabSingleton<GlobalConfig>.Instance.maxHelicAttackGapSec);
            Fire();
        }
    }

    public void Aim()
    {
        GenWarn();
        isAim = true;
        // GenWarn must run first, because warn is null until it has been built.
        warn.active = true;
        aimShine.active = true;
        isNormalAttack = false;
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_rpgAlert);
    }

    public void Attack()
    {
        isNormalAttack = true;
        coolTime = 0;
    }


    public void MissileAttack()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.vx_female_rpgFire);
        isNormalAttack = false;
        ShootMissile();
    }

    private void ShootMissile()
    {
        this.CastRay(SingletonMonoBehaviour<GlobalReference>.Instance.player.transform.position);
    }

    public void CastRay(Vector3 to)
    {
        Vector3 dir = Vector3.Normalize(to - missileFirePoint.transform.position);
        // The rocket's local back axis is aimed at the target. It moves in a straight tween
        // lasting twice rpgFlyTime toward a destination fixed at launch, so it does not follow a
        // player who moves.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.back, dir);
        GameObject prefab = SingletonScript<PrefabManager>.Instance.Get("Texiao/RPGRocket_Plane");
        GameObject go = GameObjectHelper.Initiate(prefab, missileFirePoint.transform.position, rotation, 5);
        go.transform.parent = SingletonScript<TempContainer>.Instance.transform;
        Vector3 localScale = go.transform.localScale;
        go.transform.localScale = localScale;
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.ignoreTimeScale = false;
        tween.from = go.transform.position;
        tween.to = to;
        tween.duration = RPGAI.rpgFlyTime * 2;
        tween.Play();
    }

    public void Fire()
    {
        // Damage is applied by this direct call once per burst, before any tracer is spawned.
        playerHealth.Hit();
        StartCoroutine(CastRayC(2));
        StartCoroutine(FireEffectsC(2));
    }

    IEnumerator CastRayC(float duration)
    {
        float eachTime = 0.2f;
        // 2 seconds at 0.2 seconds apart gives 10 volleys, each firing one tracer from each gun
        // pair.
        int cnt = (int)(duration / eachTime);
        for (int i = 0; i < cnt; i++)
        {
            CastRay(firePos1, firePos1_2);
            CastRay(firePos2, firePos2_2);
            yield return new WaitForSeconds(eachTime);
        }
    }

    IEnumerator FireEffectsC(float seconds)
    {
        fireSound.Play();
        SetFireStatus(true);
        yield return new WaitForSeconds(seconds);
        SetFireStatus(false);
        fireSound.Stop();
    }

    private void CastRay(Transform from, Transform to)
    {
        GameObject prefab = SingletonScript<PrefabManager>.Instance.Get("Prefabs/BulletTrack");
        Vector3 dir = Vector3.Normalize(to.position - from.position);
        // The tracer's local up axis is aligned with the barrel direction. Its scale is multiplied
        // by 10 and then its z by a further 50, and it is launched at 220 units/s with gravity on.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.up, dir);
        GameObject go = GameObjectHelper.Initiate(prefab, from.position, rotation, 1);
        go.transform.parent = SingletonScript<TempContainer>.Instance.transform;
        Vector3 localScale = go.transform.localScale;
        localScale *= 10;
        localScale.z *= 50;
        go.transform.localScale = localScale;
        Rigidbody rig = go.AddComponent<Rigidbody>();
        rig.useGravity = true;
        rig.velocity = dir * 220;
    }

    protected bool IsVisible()
    {
        // Returns false when there are no renderers; only the first renderer's visibility is
        // checked.
        return renders != null && renders.Length > 0 && renders[0].isVisible;
    }

}
