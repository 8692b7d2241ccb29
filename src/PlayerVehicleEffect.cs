using UnityEngine;

/// <summary>
/// On the vehicle the player rides: shows the hits the player takes and its wreck when the
/// player dies.
/// </summary>
public class PlayerVehicleEffect : MonoBehaviour
{
    public float hitEffectDuration = 1f;

    public float explodeDuration = 5f;

    public void Hit()
    {
        GameObject effect = GameObjectHelper.Initiate("Texiao/VehicleHit_01", hitEffectDuration);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
    }

    public void Dead()
    {
        GameObject effect = GameObjectHelper.Initiate("Texiao/Explode_car_01", explodeDuration);
        effect.transform.position = transform.position;
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_barrelExplode);
    }
}
