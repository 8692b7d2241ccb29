/*
 * Sets the RPG clip prefix before base Awake builds clip names.
 */
using UnityEngine;

public class RPGAnimationController : CharacterAnimationController
{
    protected override void Awake()
    {
        rolePrefix = "Enemy_M_RPG";
        base.Awake();
    }
}
