using UnityEngine;

/// <summary>
/// The player's health: drives the HP bar, the low-HP warning, the hit shake and the death.
/// Its maximum is the model's HP unless the level loader sets one.
/// </summary>
public class PlayerHealth : Health
{
    private static PlayerHealth instance;

    private PlayerVehicleEffect vehicle;

    private bool isDeadAnimated = false;

    public static PlayerHealth Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Healing never goes past the maximum.
    /// </summary>
    public override int CurrentHealth
    {
        get { return base.CurrentHealth; }
        set { base.CurrentHealth = Mathf.Min(value, totalHealth); }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        if (!isHealthSetted)
        {
            TotalHealth = jalriNor.Unity.SingletonScript<BFController>.Instance.model.HP;
        }
    }

    /// <summary>
    /// The vehicle the player rides, which shows the hits too.
    /// </summary>
    public void SetVehicle(PlayerVehicleEffect vehicle)
    {
        this.vehicle = vehicle;
    }

    /// <summary>
    /// An enemy's shot reached the player: the camera shakes.
    /// </summary>
    public void Hit()
    {
        if (IsDead())
        {
            return;
        }

        GunFireEffectManager.Instance.BeShoot();

        if (vehicle != null)
        {
            vehicle.Hit();
        }
    }

    protected override void BeInjured(HitParam parm)
    {
        ShowBloodBar();
    }

    protected override void DeadExec(HitParam parm)
    {
        base.DeadExec(parm);
        ShowBloodBar();
        DeadAnimation();
    }

    /// <summary>
    /// The player dies, whatever health is left: the hands play their death, the player stops and
    /// the mission is lost.
    /// </summary>
    public void DeadAnimation()
    {
        if (isDeadAnimated)
        {
            return;
        }
        isDeadAnimated = true;
        base.CurrentHealth = 0;

        HandAnimationController.Instance.Die();
        SingletonMonoBehaviour<PlayerMotor>.Instance.ResetMove();
        OnCurrentBloodChange();

        if (vehicle != null)
        {
            vehicle.Dead();
        }

        SingletonMonoBehaviour<LevelMissionManager>.Instance.MissionFail(new FailParm(FailedText.PlayerDead));
    }

    public void ShowBloodBar()
    {
        if (SingletonMonoBehaviour<PlayerBloodBarManager>.Instance != null)
        {
            SingletonMonoBehaviour<PlayerBloodBarManager>.Instance.SetBar(CurrentHealth, TotalHealth);
        }
        OnCurrentBloodChange();
    }

    /// <summary>
    /// The danger overlay is on while the player lives with at most RedHPRatio of the maximum.
    /// </summary>
    public void OnCurrentBloodChange()
    {
        if (SingletonMonoBehaviour<UIDangerWarn>.Instance != null)
        {
            bool isWarn = !IsDead() && CurrentHealth <= TotalHealth * PrefabSingleton<GlobalConfig>.Instance.RedHPRatio;
            SingletonMonoBehaviour<UIDangerWarn>.Instance.SetBlood(isWarn);
        }
    }
}
