
/// <summary>
/// Passes damage to health scaled by the global vehicle vital damage factor, with the result
/// truncated to an integer.
/// </summary>
public class VitalDamageReceiver : CommonColliderReceiver {
    public override void Damage(int damage, HitParam parm)
    {
        health.Damage((int)(damage * PrefabSingleton<GlobalConfig>.Instance.vehicleVitalDamageFactor), parm);
    }
}
