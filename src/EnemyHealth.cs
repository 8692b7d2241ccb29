/*
 * Extends Health for enemy soldiers. On a hit it plays a hit reaction, notifies the attached AI
 * and any onInjured subscriber, sprays pooled blood particles and updates the blood bar. On death
 * it runs a similar chain, adding the death animation, a sound and removal of the map icon. Awake
 * fixes the bar height and Start copies it into offset; Start also gives health a default of 50
 * and caches the animation controller and SoldierAI. FreeAI assigns the two callbacks in its own
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System;
using jalriNor.Unity;
using System.Collections.Generic;

public class EnemyHealth : Health
{
    private CharacterAnimationController enemyAnimation;
    public Vector3 offset;

    public EventDelegate.Callback onInjured;
    public EventDelegate.Callback onDead;
    
    private void Awake()
    {
        // Set in Awake so that Start, which runs later, copies the 2.2 height into offset.
        bloodBarOffset.y = 2.2f;
    }

    // Use this for initialization
    private void Start()
    {
        // Runs only if nothing set the health before Start; current and total health then both
        // start at 50.
        if (!isHealthSetted)
        {
            CurrentHealth = totalHealth = 50;
        }
        
        enemyAnimation = GetComponent<CharacterAnimationController>();
        // ai is inherited from Health; BeInjured casts it back to SoldierAI to read its hitting
        // value.
        ai = GetComponent<SoldierAI>();

        offset = bloodBarOffset;

    }
    
    protected override void BeInjured(HitParam parm)
    {
        // The hit animation plays only while hitting is 0.
        if (((SoldierAI)ai).hitting == 0)
        {
            enemyAnimation.Hit();
        }

        if (ai != null)
        {
            ai.Hitted();
        }

        if (onInjured != null)
        {
            onInjured();
        }

        if (SingletonScript<FreeAIManager>.Instance != null)
        {
            SingletonScript<FreeAIManager>.Instance.ReadyAttack(); //怪物中弹来保证射击
        }
        

        SprayBlood(parm);
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.PickEnemyHit());
      
        // The bar changes only for hits from the player, or on every hit when the AI reports the
        // Friend entity type.
        if (parm.isFromPlayer || ai.GetType() == Assets.Scripts.LevelEditor.EntityType.Friend)
        {
            int health = CurrentHealth;
            if (ai.GetType() != Assets.Scripts.LevelEditor.EntityType.Friend && health > 0)
            {
                // For a living non-friend, the bar never shows less than minEnemyHPBar of the
                // total. Example: total 50, fraction 0.1, current 2 gives max(5, 2) = 5. At 0
                // health the clamp is skipped, so the bar can reach empty.
                health = (int) Mathf.Max(totalHealth*PrefabSingleton<GlobalConfig>.Instance.minEnemyHPBar, health);
            }
            GetBloodBar().Hitted(health, totalHealth);
        }
    }

    protected override void DeadExec(HitParam parm)
    {
        // The base death handling runs first, before any of the enemy-specific steps below.
        base.DeadExec(parm);

        // If any step throws, the catch still stops walking and plays the death animation. Steps
        // after the one that threw, such as the sound, the bar or the map icon, are skipped.
        try
        {
            if (SingletonScript<FreeAIManager>.Instance != null)
            {
                SingletonScript<FreeAIManager>.Instance.ReadyAttack(); //怪物死亡来保持射击
            }

            if (onDead != null)
            {
                onDead();
            }

            SprayBlood(parm);

            if (ai != null)
            {
                ai.WalkEnd();
            }

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.GetEnemyDead());
            enemyAnimation.Dead();

            // Unlike BeInjured, parm is checked for null here before isFromPlayer is read.
            if ((parm != null && parm.isFromPlayer) || ai.GetType() == Assets.Scripts.LevelEditor.EntityType.Friend)
            {
                GetBloodBar().Hitted(CurrentHealth, totalHealth);
            }
            
            if (SingletonMonoBehaviour<MapSystem>.Instance != null)
            {
                SingletonMonoBehaviour<MapSystem>.Instance.RemoveIcon(transform);
            }
        } 
        catch (Exception) 
        {
            if (ai != null)
            {
                ai.WalkEnd();
            }

            enemyAnimation.Dead();
        }
    }

    private void SprayBlood(HitParam parm)
    {
        // Blood shows only when IsGoodPhone returns true and the hit came from the player with a
        // HitParam present.
        if (!DoodlePlatform.IsGoodPhone())
        {
            return;
        }
        if (parm == null || !parm.isFromPlayer)
        {
            return;
        }
            
        var hitPosition = parm.hit.point;
        //生成新的粒子系统
        GameObject obj = SingletonScript<SdGameObjectPool>.Instance.Obtain("Texiao/FX_Bloodshot_04",0.5f);
        obj.transform.position = new Vector3(hitPosition.x, hitPosition.y, hitPosition.z);
        //设为临时容器的子对象
        obj.transform.parent = SingletonScript<Util.TempContainer>.Instance.transform;
        StartCoroutine(playParticleC(obj));
    }

    /// <summary>
    /// Waits two frames, then turns emission on and plays every ParticleSystem under the pooled
    /// object.
    /// </summary>
    private IEnumerator playParticleC(GameObject bloodObj)
    {
        //影响子对象也随着发射
        yield return null;
        yield return null;
        ParticleSystem[] ps = bloodObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in ps)
        {
            particle.enableEmission = true;
            ParticleSystemRenderer render = particle.GetComponent<ParticleSystemRenderer>();

            particle.Play();
        }
    }


    /// <summary>
    /// Multiplies start size, start speed and local scale for every ParticleSystem under gameObj,
    /// inactive ones included. If at least one was found, it sets the root scale to (scale, scale,
    /// 1). Example: with scale 2, a child of scale 1 becomes 2 and the root becomes (2, 2, 1). A
    /// system on the root itself has its scaled value overwritten by that last step.
    /// </summary>
    public static void ScaleParticleSystem(GameObject gameObj, float scale)
    {
        bool suc = false;
        foreach (ParticleSystem parSystem in gameObj.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (parSystem == null)
                continue;
            suc = true;
            parSystem.startSize *= scale;
            parSystem.startSpeed *= scale;
            parSystem.transform.localScale *= scale;
        }
        if (suc)
            gameObj.transform.localScale = new Vector3(scale, scale, 1);
    }

    private void obtainBlood()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    /// <summary>
    /// Passes the question straight to the AI component; ai must already be assigned.
    /// </summary>
    public bool IsMustKill()
    {
        return ai.IsMustKill();
    }
}
