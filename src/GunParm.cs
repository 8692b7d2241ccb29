/*
 * Holds one gun's tuning values and ammo count. Its getters return the serialized stats, or the
 * upgraded stats looked up by stringID from PMConfigReader when DebugConfig enables gun upgrades
 * outside training levels.
 */
using UnityEngine;
using jalriNor.Unity;

public class GunParm : MonoBehaviour
{
	public string stringID;

	public AudioClip fireSound;

	public AudioClip reloadSound;
	public AudioClip switchSound;

	[SerializeField]
	int	clipSize = 40;

	[SerializeField]
	int	damage = 10;

	public float fireCameraShakeMaxOffset = 4.0f;
	public float fireCameraShakeOneStep = 1.0f;

	public float aimCrossMinEnlargeFactor = 1.0f;
	public float aimCrossMaxEnlargeFactor = 1.2f;
	public float aimCrossEnlargeOneStep = 1.08f;

	public float minAimShotFactor = 0.2f;
	public float maxAimShotFactor = 1.0f;

	[SerializeField]
	float reloadTime = 1.4f;

	[SerializeField]
	float fireSpeed = 0.08f;

	/// <summary>
	/// -100 marks the ammo as not yet set. Awake then fills it from the serialized clipSize, while
	/// InitAmmo uses ClipSize, which may be the upgraded value.
	/// </summary>
	[HideInInspector]
	public int currentAmmo = -100;

	public Vector3 clipPosition;

	public Vector3 clipRotation;
	
	public float FireSpeed
	{
		get
		{
			if (DebugConfig.Instance.EnableGunUpgrade && !LevelLoader.Instance.IsTrain)
			{
				// The upgraded fire rate is turned into a delay: a coefficient of 1 and a rate of
				// 12.5 give 0.08.
				return PMConfigReader.Instance.exGlobal.FireRateCoef / upgrade.GetCurrentFireRate(stringID);
			}
			return fireSpeed;
		}
	}

	public float ReloadTime
	{
		get
		{
			if (DebugConfig.Instance.EnableGunUpgrade && !LevelLoader.Instance.IsTrain)
			{
				return upgrade.GetCurrentReload(stringID);
			}
			return reloadTime;
		}
	}

	public int ClipSize
	{
		get
		{
			// Unlike the other getters, this one falls back to the serialized clipSize when
			// LevelLoader.Instance is null.
			if (DebugConfig.Instance.EnableGunUpgrade && LevelLoader.Instance != null && !LevelLoader.Instance.IsTrain)
			{
				return upgrade.GetCurrentClipSize(stringID);
			}
			return clipSize;
		}
	}

	public int Damage
	{
		get
		{
			if (DebugConfig.Instance.EnableGunUpgrade && !LevelLoader.Instance.IsTrain)
			{
                // The product is truncated toward zero: a coefficient of 1.5 and a damage of 15
                // give 22.
                return (int)(PMConfigReader.Instance.exGlobal.GunDamageCoef * upgrade.GetCurrentDamage(stringID));
            }
			return damage;
		}
	}

	public float clipStartTime;

	public float clipEndTime;

	public bool weaponParmUseExcel;

	private BFWeapon weapon
	{
		get { return BFController.Instance.model.Weapon; }
	}

	private Upgrade upgrade
	{
		get { return PMConfigReader.Instance.upgrade; }
	}
	
	void Awake()
	{
		if (currentAmmo == -100)
		{
			currentAmmo = clipSize;
		}
	}

	void Start()
	{
	}

	public void InitAmmo()
	{
		currentAmmo = ClipSize;
	}

	void Update()
	{
		
	}

	public bool IsAmmoFull()
	{
		return currentAmmo == ClipSize;
	}

	public bool IsOutAmmo()
	{
		return currentAmmo == 0;
	}
}
