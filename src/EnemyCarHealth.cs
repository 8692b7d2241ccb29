/*
 * Health for an enemy car. It starts with 150 health unless health was already set, swaps between
 * intact and wrecked child models, and on each hit or death spawns particle effects and refreshes
 * the blood bar. Death also plays an explosion sound at the scene camera.
 */
using UnityEngine;
using Assets.Scripts.LevelEditor;

public class EnemyCarHealth : Health
{
    private Transform normalCar;
    private Transform crashCar;

    private int injuredNum = 0;
    private int smogNum = 0;
    private int explodeNum = 0;

    // Use this for initialization
    void Start()
    {
        // The car needs a child with this name; it is looked up and hidden at start.
        deadCamWatchPosition = this.transform.Find("DeadCamWatchPosition");
        deadCamWatchPosition.gameObject.active = false;
        if (!isHealthSetted)
        {
            totalHealth = CurrentHealth = 150;
        }
        ai = this.GetComponent<CarAI>();
        normalCar = transform.FindChild("warcar_normal");
        crashCar = transform.FindChild("warcar_crash");
        bloodBarOffset.y = 4.2f;
        SetCarStatus(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void BeInjured(HitParam parm)
    {
        HitEffect(parm.hit);
        GetBloodBar().Hitted(CurrentHealth, totalHealth);
    }

    private void HitEffect(RaycastHit hit)
    {
        GameObject effect = null;
        if (CurrentHealth > 0)
        {
            // injuredNum is incremented only at the end of this method, so smoke appears on hit
            // counts 0, 5 and 10 while alive, and at most three times.
            if (injuredNum % 5 == 0 && smogNum < 3)
            {
                smogNum++;
                effect = GameObjectHelper.Initiate("Texiao/VehicleHit_01", 30);
            }
        }
        else
        {
            effect = GameObjectHelper.Initiate("Texiao/Explode_car_01", 30);
        }

        // Extra explosions need health at or below half (75 of the default 150) and a hit count
        // divisible by 4, and they stop after two. The killing hit can also trigger one.
        if (CurrentHealth <= totalHealth / 2 && explodeNum < 2 && injuredNum % 4 == 0)
        {
            explodeNum++;
            GameObject eff = GameObjectHelper.Initiate("Texiao/paodan_explosion", 30);
            effects.Add(eff);
            eff.transform.parent = transform;
            eff.transform.position = hit.point;
        }

        if (effect != null)
        {
            effects.Add(effect);
            effect.transform.parent = transform;
            // An effect on a dead car sits 1 unit above its origin; otherwise it goes at the
            // impact point.
            if (IsDead())
            {
                effect.transform.localPosition = new Vector3(0, 1f, 0);
            }
            else
            {
                effect.transform.position = hit.point;
            }
        }
        injuredNum++;
    }

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);
        HitEffect(parm.hit);
        GetBloodBar().Hitted(CurrentHealth, totalHealth);
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_barrelExplode, SingletonMonoBehaviour<GlobalReference>.Instance.camScene.gameObject);
        SetCarStatus(false);
    }

    private void SetCarStatus(bool isNormal)
    {
        normalCar.gameObject.active = isNormal;
        crashCar.gameObject.active = !isNormal;
    }

}
