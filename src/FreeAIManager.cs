/*
 * Holds the registered FreeAI units. ReadyAttack alerts all of them once, and stays blocked until
 * Clear resets the flag. PickOneAttack orders the first live unit, in registration order, to
 * attack.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

public class FreeAIManager : SingletonScript<FreeAIManager>
{
    private List<FreeAI> list;
    private bool readyAttack;

    protected override void Awake()
    {
        base.Awake();
        list = new List<FreeAI>();
    }

    public void AddAI(FreeAI ai)
    {
        list.Add(ai);
    }

    public void ReadyAttack()
    {
        if (readyAttack) return;
        readyAttack = true;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null) list[i].ReadyAttack();
        }
    }

    public void PickOneAttack()
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Null entries and dead units are skipped; if none is left, nothing attacks.
            if (list[i]== null|| list[i].IsDead) continue;
            list[i].Attack();
            break;
        }
    }

    public void Clear()
    {
        list.Clear();
        readyAttack = false;
    }
}
