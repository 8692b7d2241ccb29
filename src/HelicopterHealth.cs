/*
 * Health for an enemy helicopter. Start sets 300 health unless it was preset, caches the model
 * children under Container, and starts the rotor animation at half speed after a random delay.
 * Hits spawn effects and refresh the blood bar. Death stops the animation and tells
 * EnemyHelicBehavior to stop firing, then a crash coroutine drops the body under gravity with a
 * spin, swaps to the wrecked model and adds smoke. Reborn resets both this health and the
 * behavior.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.LevelEditor;
using jalriNor.Unity;

public class HelicopterHealth : Health
{
    private Transform normal;
    private Transform crash;
    private Transform fan;
    private EnemyHelicBehavior helicBehavior;
    private Transform container;

    private int injuredNum = 0;
    private int smogNum = 0;
    private int explodeNum = 0;

    // Use this for initialization
    void Start()
    {
        container = this.transform.FindChild("Container");
        deadCamWatchPosition = this.transform.Find("Container/DeadCamWatchPosition");
        deadCamWatchPosition.gameObject.active = false;
        if (!isHealthSetted)
        {
            CurrentHealth = totalHealth = 300;
        }
        helicBehavior = this.GetComponent<EnemyHelicBehavior>();
        normal = transform.Find("Container/zhishengfeiji_d");
        crash = transform.Find("Container/zhishengfeiji_cash");
        fan = transform.Find("Container/zhishengfeiji_cash");
        bloodBarOffset.y = 9;

        ai = this.GetComponent<VehicleEngine>();
        SetStatus(true);
        // start animation
        Animation anim = this.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim["Enemy_helicopter_01"].speed = 0.5f;
            anim.Stop();
            StartCoroutine(StartAnimationC());
        }
    }

    private IEnumerator StartAnimationC()
    {
        // Both bounds are ints, so the delay is 0, 1 or 2 whole seconds, and separate helicopters
        // start their animation at different times.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0, 3));
        Animation anim = this.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
    }

    private EnemyHelicBehavior GetAI()
    {
        // The component is looked up lazily, so Reborn works even if it runs before Start has
        // cached it.
        if (helicBehavior == null)
        {
            helicBehavior = this.GetComponent<EnemyHelicBehavior>();
        }
        return helicBehavior;
    }

    private void SetStatus(bool isNormal)
    {
        SetActive(normal, isNormal);
        SetActive(fan, isNormal);
        SetActive(crash, !isNormal);
    }

    private void SetActive(Transform transform, bool active)
    {
        transform.gameObject.active = active;
        // Iterating a Transform visits only its direct children, so deeper descendants are not set
        // individually.
        foreach (Transform t in transform)
        {
            t.gameObject.active = active;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void Reborn()
    {
        base.Reborn();
        GetAI().Reborn();
    }

    protected override void BeInjured(HitParam parm)
    {
        HitEffect(parm.hit);
        GetBloodBar().Hitted(CurrentHealth, totalHealth);
    }

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);

        Animation anim = this.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Stop();
        }
        
        GetBloodBar().Hitted(CurrentHealth, totalHealth);
        HitEffect(parm.hit);
        GetAI().Dead();
        // The crash coroutine is run by the Handler singleton rather than by this component, and
        // it begins after a 0.1 second wait.
        SingletonScript<Handler>.Instance.StartCoroutineWrapper(CrashC());
    }

    IEnumerator CrashC()
    {
        yield return new WaitForSeconds(0.1f);
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        // Turning gravity on and kinematic off hands the body to physics. It spins about its
        // vertical axis at 1 rad/s in a randomly chosen direction, and drag 0.23 slows the fall.
        rigidbody.angularVelocity = new Vector3(0, UnityEngine.Random.Range(0f, 1f) < 0.5f ? -1 : 1, 0);
        rigidbody.drag = 0.23f;
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_barrelExplode, SingletonMonoBehaviour<GlobalReference>.Instance.camScene.gameObject);
        SetStatus(false);
        GameObject smoke = GameObjectHelper.Initiate("Texiao/Smoke_plane_01");
        smoke.transform.parent = container;
        smoke.transform.localPosition = Vector3.zero;
        effects.Add(smoke);
    }

    protected override void InitBloodBar()
    {
        if (bloodBar != null)
        {
            return;
        }
        GameObject obj = GameObjectHelper.Initiate("UI/BloodBar");
        bloodBar = obj.GetComponent<BloodBar>();
        bloodBar.Hide();
        // The bar starts hidden and is attached to the Container child at bloodBarOffset, which
        // Start sets to 9 units up.
        Transform container = transform.Find("Container");
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(container.gameObject, obj, bloodBarOffset);
    }

    private void HitEffect(RaycastHit hit)
    {
        GameObject effect = null;
        if (CurrentHealth > 0)
        {
            // Smoke uses the same counting as the car: hit counts 0, 5 and 10 at most, parented to
            // Container. The death explosion is left unparented but is still placed at the hit
            // point.
            if (injuredNum % 5 == 0 && smogNum < 3)
            {
                smogNum++;
                effect = GameObjectHelper.Initiate("Texiao/VehicleHit_01", 30);
                effect.transform.parent = container;
            }
        }
        else
        {
            effect = GameObjectHelper.Initiate("Texiao/Explode_sky_01", 30);
        }

        if (CurrentHealth <= totalHealth / 2 && explodeNum < 2 && injuredNum % 4 == 0)
        {
            explodeNum++;
            GameObject eff = GameObjectHelper.Initiate("Texiao/paodan_explosion", 30);
            effects.Add(eff);
            eff.transform.parent = container;
            eff.transform.position = hit.point;
        }

        if (effect != null)
        {
            effects.Add(effect);
            effect.transform.position = hit.point;
        }
        injuredNum++;
    }

}
