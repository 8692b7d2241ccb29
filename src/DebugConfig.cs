/// <summary>
/// Developer switches held on the DebugConfig prefab.
/// </summary>
public class DebugConfig : PrefabSingleton<DebugConfig>
{
    public bool EnableGunUpgrade = true;
    public bool EnableAllGun = false;
    public bool printLockEnemyDistance = false;
}
