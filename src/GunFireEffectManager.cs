/*
 * Drives the feedback of firing a gun: muzzle flash particles, shell ejection, fire sound, aim
 * cross and camera shake, plus the moving bullet for the last shot. LoadFinished must run first,
 * because it fills every cached reference that StopFire, Fire and BeShoot use; only Update guards
 * against it not having run. Fire runs the local effects and then hands the shot sequence number
 * to BallisticController. StopFire turns emission off and starts the gun smoke once a shot has
 * been made. Shell ejection and the delayed shell sound both depend on DoodlePlatform.IsGoodPhone.
 */
using System;
using UnityEngine;
using Util;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;


public class GunFireEffectManager : SingletonScript<GunFireEffectManager>
{
	private HandAnimationController handController;
	
	private GameObject sceneCamera;

	private GameObject aimPointCross;

	/***************************************
	 *  Shell
	 ***************************************/
	public float shellMinX = 0.1f;
	public float shellMaxX = 0.5f;
	public float shellMinY = 2.2f;
	public float shellMaxY = 3f;
	public float shellMinZ = 0f;
	public float shellMaxZ = 1f;

	private AimCrossEffect aimCrossEffect;
	private CameraFireShake camShake;
	
	private GameObject fireParticleEffect;

	private ParticleEmitter[] gunFireParticles;
	private ParticleSystem gunSmokeParticle;

	public void LoadFinished()
	{
		sceneCamera = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.gameObject;

		aimPointCross = SingletonMonoBehaviour<UIManager>.Instance.aimPointCross;

		aimCrossEffect = aimPointCross.GetComponent<AimCrossEffect>();

		camShake = sceneCamera.AddComponent<CameraFireShake>();

		// The muzzle flash prefab is instantiated once at the world origin and reused for every
		// shot; FireEffects reparents it onto the fire point.
		fireParticleEffect = Instantiate(Resources.Load("Texiao/GunFire") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;

		gunFireParticles = fireParticleEffect.GetComponentsInChildren<ParticleEmitter>();
		// Emission starts off, so no flash appears until FireEffects turns it on.
		ParticleHelper.SetParticleEmit(gunFireParticles, false);

		gunSmokeParticle = SingletonMonoBehaviour<PlayerDecor>.Instance.GunSmoke.GetComponent<ParticleSystem>();
		gunSmokeParticle.Stop();
	}

	public void StopFire()
	{
		ParticleHelper.SetParticleEmit(gunFireParticles, false);

		aimCrossEffect.StopFire();

		camShake.StopFire();

		bool isShooted = SingletonMonoBehaviour<FireButtonListener>.Instance.isShooted;

		// Smoke starts only if it is not already playing and FireButtonListener reports a shot, so
		// stopping without having fired leaves it off.
		if (!gunSmokeParticle.isPlaying && isShooted)
		{
			gunSmokeParticle.Play();
		}
	}

	void FireEffects()
	{
		// The flash is attached and enabled only in the Normal fire state; sound, shell, aim cross
		// and shake run in every state.
		if (FireButtonHandler.Instance.currentState == FireButtonHandler.State.Normal)
		{
			fireParticleEffect.transform.parent = SingletonMonoBehaviour<PlayerDecor>.Instance.FireEffectPoint.transform;
			fireParticleEffect.transform.localPosition = Vector3.zero;
			fireParticleEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
			ParticleHelper.SetParticleEmit(gunFireParticles, true);
		}

		PlayFireSound();
		EjectShell();

		aimCrossEffect.Fire();
		camShake.Fire();
	}

	public void Fire(int fireSeq)
	{
		FireEffects();
		BallisticController.Instance.Fire(fireSeq);
	}

	public void BeShoot()
	{
		camShake.BeShoot();
	}

	public void EjectShell()
	{
		if (!DoodlePlatform.IsGoodPhone())
		{
			return;
		}
		GameObject shellSpawnPos = SingletonMonoBehaviour<PlayerDecor>.Instance.ShellSpawnPos;
		// The integer Range overload returns 0 or 1, so the spawn point turns by at most one
		// degree per axis.
		shellSpawnPos.rigidbody.MoveRotation(shellSpawnPos.transform.rotation * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 2))));
		GameObject buffer = SdGameObjectPool.Instance.Obtain("Prefabs/Shell", shellSpawnPos.transform.position, shellSpawnPos.transform.rotation, 0.5f);
		// x lies in 0.7–1 and y in 3.2–4 in the player's local frame; the next lines rotate it by
		// the player's yaw and scale it by 0.7, so y = 4 becomes 2.8.
		Vector3 velocity = new Vector3(UnityEngine.Random.Range(0.7f, 1f), UnityEngine.Random.Range(3.2f, 4f), -UnityEngine.Random.Range(0, 1));
		float angle = SingletonMonoBehaviour<GlobalReference>.Instance.player.transform.rotation.eulerAngles.y;
		velocity = Quaternion.AngleAxis(angle, Vector3.up) * velocity;
		buffer.transform.parent = TempContainer.Instance.transform;
		velocity *= 0.7f;
		buffer.rigidbody.velocity = velocity;
		buffer.rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(200, 300), UnityEngine.Random.Range(200, 300), UnityEngine.Random.Range(200, 300));
		// Mass and both velocities are divided by Time.timeScale: at timeScale 0.5 the mass
		// becomes 20 and a velocity of 2.8 becomes 5.6.
		buffer.rigidbody.mass = 10 / Time.timeScale;

		buffer.rigidbody.velocity /= Time.timeScale;
		buffer.rigidbody.angularVelocity /= Time.timeScale;
	}

	Vector3 getShellVelocity()
	{
		return new Vector3(UnityEngine.Random.Range(shellMinX, shellMaxX), UnityEngine.Random.Range(shellMinY, shellMaxY), -UnityEngine.Random.Range(shellMinZ, shellMaxZ));
	}

	public void PlayFireSound()
	{
		AudioClip fireSound = SingletonMonoBehaviour<PlayerDecor>.Instance.CurrentGunParm.fireSound;
		if (fireSound != null)
			SingletonMonoBehaviour<SoundManager>.Instance.Play(fireSound.name);

		if (DoodlePlatform.IsGoodPhone())
		{
			// The shell-drop sound plays 0.8 seconds after the shot, under the same phone check as
			// EjectShell.
			Handler.Instance.ExecDelay(0.8f, () => SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_bullet_shell));
		}
	}

	/**
	 *last shot, 
	 *movement info: start, end, time duration
	 *target
	 */
	public void LastShotBulletMovement(Vector3 point, float duration, Transform target)
	{
		GameObject handObject = SingletonMonoBehaviour<PlayerDecor>.Instance.FireEffectPoint;

		Vector3 bulletDirection = Vector3.Normalize(point - handObject.transform.position);

		GameObject bulletObject = GameObjectHelper.Initiate("Prefabs/BulletWithCam");
		bulletObject.transform.position = handObject.transform.position;
		bulletObject.transform.rotation = Quaternion.FromToRotation(Vector3.forward, bulletDirection);

		// Zeroing the z Euler angle removes any roll that FromToRotation introduced, keeping the
		// bullet upright while still facing the point.
		Vector3 angleInfo = bulletObject.transform.eulerAngles;
		angleInfo.z = 0;
		bulletObject.transform.eulerAngles = angleInfo;

		bulletObject.name = "hello";
		
		TweenPosition tweenPosition = bulletObject.GetComponentOrNew<TweenPosition>();
		tweenPosition.from = bulletObject.transform.position;
		tweenPosition.to = point;
		tweenPosition.duration = duration;
		// ResetToBeginning puts the tween back at its from value, so it starts at the fire point;
		// BulletWithCam.Move then receives the same endpoints and duration.
		tweenPosition.ResetToBeginning();

		BulletWithCam scriptInstance = bulletObject.GetComponent<BulletWithCam>();

		scriptInstance.Move(tweenPosition.from, tweenPosition.to, duration, target);
	}

	private void Update()
	{
		// 粒子发射速度保持不变
		if (gunFireParticles != null)
		{
			// The array stays null until LoadFinished runs; after that, every enabled emitter on
			// an active object is advanced by RealTime.deltaTime each frame.
			for (int i = 0; i < gunFireParticles.Length; i++)
			{
				if (gunFireParticles[i].enabled && gunFireParticles[i].gameObject.active)
				{
					gunFireParticles[i].Simulate(RealTime.deltaTime);
				}
			}
		}
	}
}
