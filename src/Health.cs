using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hit points of a unit. Damage takes them down to zero: a hit that leaves some calls BeInjured,
/// the one that ends them calls DeadExec once; hits on the dead are ignored.
/// </summary>
public abstract class Health : MonoBehaviour
{
    protected Transform deadCamWatchPosition;

    /// <summary>
    /// Set once TotalHealth was given, so that Start keeps that value.
    /// </summary>
    protected bool isHealthSetted = false;

    protected int totalHealth = 100;

    private int currentHealth = 100;

    protected CharactorEventAI ai;

    protected Vector3 bloodBarOffset;

    protected BloodBar bloodBar;

    /// <summary>
    /// Effects attached to this unit, removed on Reborn.
    /// </summary>
    protected List<GameObject> effects = new List<GameObject>();

    /// <summary>
    /// Setting it fills the health up to the new maximum.
    /// </summary>
    public int TotalHealth
    {
        get { return totalHealth; }
        set
        {
            totalHealth = currentHealth = value;
            isHealthSetted = true;
        }
    }

    public virtual int CurrentHealth
    {
        get { return currentHealth; }
        set { currentHealth = value; }
    }

    protected void Start()
    {
        if (!isHealthSetted)
        {
            currentHealth = totalHealth;
        }
    }

    public bool IsDead()
    {
        return currentHealth <= 0;
    }

    /// <summary>
    /// parm may be null (e.g. explosions and enemy fire).
    /// </summary>
    public virtual void Damage(int damage, HitParam parm)
    {
        if (IsDead())
        {
            return;
        }

        currentHealth = Mathf.Max(0, currentHealth - damage);

        if (IsDead())
        {
            DeadExec(parm);
        }
        else
        {
            BeInjured(parm);
        }
    }

    protected virtual void BeInjured(HitParam parm)
    {
    }

    protected virtual void DeadExec(HitParam parm)
    {
        if (ai != null)
        {
            ai.Dead();
        }
    }

    /// <summary>
    /// Back to full health, without the effects of the last life.
    /// </summary>
    public virtual void Reborn()
    {
        currentHealth = totalHealth;

        foreach (GameObject effect in effects)
        {
            if (effect != null)
            {
                Destroy(effect);
            }
        }
        effects.Clear();
    }

    public BloodBar GetBloodBar()
    {
        InitBloodBar();
        return bloodBar;
    }

    /// <summary>
    /// The bar is made once, hidden, and follows this object at bloodBarOffset.
    /// </summary>
    protected virtual void InitBloodBar()
    {
        if (bloodBar != null)
        {
            return;
        }
        GameObject obj = GameObjectHelper.Initiate("UI/BloodBar");
        bloodBar = obj.GetComponent<BloodBar>();
        bloodBar.Hide();
        SingletonMonoBehaviour<WorldObjectUIManager>.Instance.Add(gameObject, obj, bloodBarOffset);
    }
}
