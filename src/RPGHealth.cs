/*
 * After base injury handling, finds RPGAI if needed and restarts its delayed-fire countdown.
 */
using UnityEngine;
using Util;

public class RPGHealth : EnemyHealth
{
    protected override void BeInjured(HitParam parm)
    {
        base.BeInjured(parm);
        if (ai == null)
        {
            ai = GetComponent<RPGAI>();
        }
        ((RPGAI)ai).ResetAttack();
    }
}
