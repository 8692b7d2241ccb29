/*
 * Moves a grenade along a simple ballistic path and explodes it on first contact. Move sets the
 * launch velocity and starts the flight; each Update advances the position, pulls velocity down at
 * 5.8 units per second squared and checks for contact, and the grenade is deactivated after four
 * seconds of flight. Contact is checked in Update, LateUpdate and FixedUpdate against any collider
 * within 0.4 units other than the grenade, its direct children and the four UI layers. Exploding
 * spawns the effect, damages enemies within GrenadeRadius and plays a sound; clearing isMove
 * limits this to once per flight.
 */
using UnityEngine;
using jalriNor.Unity.GameObjects;

public class GrenadeDetector : MonoBehaviour
{
    Vector3 velocity;
    private bool isMove = false;

    private float aliveTime; // 存在时间

    public void Move(Vector3 velocity)
    {
        this.velocity = velocity;
        isMove = true;
        aliveTime = 0;
    }

    void Update()
    {
        if (!isMove)
        {
            return;

        }

        aliveTime += Time.deltaTime;

        if (aliveTime >= 4)
        {
            isMove = false;
            gameObject.SetActiveRecursively(false);
        }
        transform.position = transform.position + velocity * Time.deltaTime;
        // Gravity is applied after the move, so each frame moves with the velocity it started
        // with.
        velocity.y -= 5.8f * Time.deltaTime;

        CheckExplode();
    }

    void LateUpdate()
    {
        CheckExplode();
    }

    void FixedUpdate()
    {
        CheckExplode();
    }

    void CheckExplode()
    {

        if (IsExplode() && isMove)
        {
            // Explode is called directly, so its effect, damage and sound still run after
            // deactivation.
            gameObject.SetActiveRecursively(false);
            Explode();
        }
    }

    void Explode()
    {
        isMove = false;
        gameObject.RemoveComponent<Rigidbody>();
     
        GameObject obj = GameObjectHelper.Initiate("Texiao/GrenadeExplode", 5);
        // The effect is placed where the grenade made contact.
        obj.transform.position = transform.position;
        
        ExplodeEnemy();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot(SoundURI.fx_grenade_explode);
    }

    bool IsExplode()
    {
        foreach (Collider c in Physics.OverlapSphere(transform.position, 0.4f))
        {
            if (c.gameObject == gameObject || c.transform.parent == transform)
            {
                continue;
            }

            // Layer names are compared in both "ui" and "UI" case forms.
            if (c.gameObject.layer == LayerMask.NameToLayer("ui"))
            {
                continue;
            }

            if (c.gameObject.layer == LayerMask.NameToLayer("UI"))
            {
                continue;
            }

            if (c.gameObject.layer == LayerMask.NameToLayer("ui_controller"))
            {
                continue;
            }

            if (c.gameObject.layer == LayerMask.NameToLayer("ui_info"))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    void ExplodeEnemy()
    {
        // ExplodeDamage is applied per collider, so an enemy with several colliders in range
        // receives it once per collider.
        Collider[] cs = Physics.OverlapSphere(transform.position, PrefabSingleton<GlobalConfig>.Instance.GrenadeRadius);

        foreach (Collider c in cs)
        {
            EnemyColliderReceiver recv = c.GetComponent<EnemyColliderReceiver>();

            if (recv != null)
            {
                recv.ExplodeDamage();
            }
        }
    }

}
