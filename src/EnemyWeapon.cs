/*
 * Gives an enemy a visible gun and fires bullet-tracer objects. Start puts an RPG or default
 * weapon model under gunHolder, collects particle emitters and switches them off, and finds the
 * two fire points by name. Shoot fires one or more tracers at random offsets around the target,
 * then turns the emitters on for 0.3 s. Subclasses can change the spread, the shot count and the
 * tracer logic through the virtual methods. DropWeapon detaches the gun as a physics object with a
 * timed auto-destroy.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using Util;

public class EnemyWeapon : MonoBehaviour 
{
	private ParticleEmitter[] emitters;

    public Transform gunHolder;
    private Transform gun;

    protected Transform firePositionFrom;
    protected Transform firePositionTo;
    // Use this for initialization
    void Start()
    {
        if (gunHolder == null)
        {
            // When the inspector field is empty, it falls back to the right-hand dummy bone along
            // this fixed rig path.
            gunHolder = transform.Find("enemy/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Dummy002 R");
        }

        if (this is RPGWeapon)
        {
            gun = GameObjectHelper.Initiate("Prefabs/Weapon/WP_RPG_01").transform;
        }
        else
        {
            gun = GameObjectHelper.Initiate("Prefabs/Weapon/EnemyWeapon").transform;
        }

        // After parenting, the local rotation and position are zeroed so the gun sits exactly on
        // the holder's pivot.
        gun.parent = gunHolder;
        gun.localEulerAngles = Vector3.zero;
        gun.localPosition = Vector3.zero;
		
		// Emitters are collected after the gun is parented, so emitters inside the gun are
		// included when gunHolder lies under this object.
		emitters =  GetComponentsInChildren<ParticleEmitter>();
        SetEmit(false);

        // Both points are searched for by name among all descendants. CastRay needs firePositionTo
        // and Shoot reads firePositionFrom.
        firePositionTo = GameObjectHelper.FindFromAllChildren(transform, "firePositionTo");
        firePositionFrom = GameObjectHelper.FindFromAllChildren(transform, "firePositionFrom");
    }

    void SetEmit(bool emit)
    {
        foreach (ParticleEmitter em in emitters)
        {
            // Each call makes every emitter active and only toggles whether it emits.
            em.active = true;
            em.emit = emit;
        }
    }

    public void Shoot(Transform target)
    {
        //先计算好子弹找到的射击目标
        for (int i = 0, n = GetShootNum(); i < n; i++)
        {
            Vector3 to = firePositionFrom.transform.position;
            to = target.position;
            Vector3 lenVec = new Vector3();
            // Each tracer aims at the target's position plus a random offset in a cube. With the
            // default len of 2, each axis is shifted by a value in [-2, 2].
            float len = GetRandomTargetLen();

            lenVec = new Vector3(Random.Range(-len, len), Random.Range(-len, len), Random.Range(-len, len));
            to += lenVec;

            //找到目标后执行射击
            CastRay(to);
        }

        // The emitter burst runs once per Shoot, however many tracers were fired.
        StartCoroutine(ShootC());
    }

    protected virtual float GetRandomTargetLen()
    {
        return 2f;
    }

    protected virtual int GetShootNum()
    {
        // Integer overload with an exclusive maximum, so by default each Shoot fires 1 or 2
        // tracers.
        return Random.RandomRange(1, 3);
    }

    public virtual void CastRay(Vector3 to)
    {
        Vector3 dir = Vector3.Normalize(to - firePositionTo.transform.position);
        // Rotates the tracer prefab's up axis onto the shot direction.
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, dir);
        GameObject obj = SingletonScript<SdGameObjectPool>.Instance.Obtain("Prefabs/BulletTrack", firePositionTo.transform.position, rot, 2);
        obj.name = "bulletTrack1";
        obj.transform.parent = SingletonScript<TempContainer>.Instance.transform;
        Vector3 localScale = obj.transform.localScale;
        // The whole scale is doubled, then z is multiplied by 100, so z ends at 200 times the
        // prefab's value.
        localScale *= 2;
        localScale.z *= 100f;
        obj.transform.localScale = localScale;
        Rigidbody rbody = obj.GetComponent<Rigidbody>();
        if (rbody == null)
        {
            rbody = obj.AddComponent<Rigidbody>();
        }
        rbody.useGravity = false;
        // Gravity is off and the tracer flies at 70 units per second along dir. Example: a target
        // 35 units away is reached in 0.5 s.
        rbody.velocity = dir * 70f;
    }

    IEnumerator ShootC()
    {
        SetEmit(true);
        yield return new WaitForSeconds(0.3f);
        SetEmit(false);
    }

	// Update is called once per frame
	void Update () {
	}

    public void DropWeapon()
    {
        if (gun != null)
        {
            Rigidbody rbody = gun.gameObject.GetComponentOrNew<Rigidbody>();
            // The gun gets a Rigidbody with mass 10 and a world-space kick whose y and z are each
            // 0 or 1 (integer Random.Range, max exclusive).
            rbody.mass = 10;
            rbody.velocity = new Vector3(0, Random.Range(0, 2), Random.Range(0, 2));
            // Unparenting lets the gun fall on its own instead of following the body; it is
            // destroyed after deadDisapearTime.
            gun.parent = null;
            var destroy = gun.gameObject.AddComponent<AutoDestroyInTime>();
            destroy.Duration = PrefabSingleton<GlobalConfig>.Instance.deadDisapearTime;
        }
    }
}
