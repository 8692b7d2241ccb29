/*
 * Moves a vehicle to an event's target transform by tweening its position over the horizontal
 * distance, then tweening its rotation during the last part of the move. Run and Walk both restart
 * the same WalkC coroutine, and IsGetDestination reports the flag it sets on arrival. Init, called
 * from Start, creates the tweens that WalkC uses. Dead stops the motion and destroys the object
 * after a delay.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.LevelEditor;

public class VehicleEngine : CharactorEventAI {
    const float ROT_DURATION = 8;
    TweenPosition tween;
	TweenRotation tRot;

	protected virtual void Init()
	{
        tween = gameObject.AddComponent<TweenPosition>();
        tRot = gameObject.AddComponent<TweenRotation>();
        tween.enabled = false;
        tRot.enabled = false;
		
		// Any attached audio is registered with the sound manager so it is handled with the other
		// effects.
		if(audio != null)
		{
			SoundManager.Instance.AddSfxAudio(audio);
		}
	}
	
	protected float deadRemoveTime = 3f;

    public float speedFactor = 1f, rotSpeedFactor = 1f;

    bool isGetToDestination = false;

    void Start()
    {
		Init();
    }

    public override void Run(BfEvent ent)
    {
        base.Run(ent);
        // A speed of zero or less in the event keeps the speedFactor left by earlier events or the
        // inspector.
        if (ent.speedFactor > 0)
            speedFactor = (float)ent.speedFactor;
        // A move still in progress is stopped, so it cannot turn to its old target or flag arrival.
        StopCoroutine("WalkC");
        StartCoroutine("WalkC", ent);
    }

    public override void Walk(BfEvent ent)
    {
        base.Walk(ent);

        if (ent.speedFactor > 0)
            speedFactor = (float)ent.speedFactor;

        // StopCoroutine with a string stops only coroutines started by that name, which is why
        // WalkC is always started by name.
        StopCoroutine("WalkC");
        StartCoroutine("WalkC", ent);
    }

    System.Collections.IEnumerator WalkC(BfEvent ent)
    {
        isGetToDestination = false;

        var p = ent.moveTarget;

        tween.from = transform.position;
        tween.to = p.position;
        tween.ignoreTimeScale = false;

        // Height is ignored. For example, 40 units at speedFactor 2 take 20 s, 5 s for an enemy
        // helicopter and 30 s for a player helicopter.
        float dis = Distance(tween.from, tween.to);

        var moveDuration = dis / speedFactor;
        if (entityJson.type == EntityType.EnemyHelicopter)
        {
            moveDuration *= 0.25f;
        }
        if (entityJson.type == EntityType.PlayerHelicopter)
        {
            moveDuration *= 1.5f;
        }

        tween.duration = moveDuration;
        tween.tweenFactor = 0;
        tween.ResetToBeginning();
        tween.enabled = true;

        // The rotation fills the last min(move, 8) seconds. A 20 s move waits 12 s and then turns
        // for 8 s, while a 5 s move turns from the start.
        float rotDuration = Mathf.Min(moveDuration,  ROT_DURATION);

        yield return new WaitForSeconds(moveDuration - rotDuration);

        tRot.ignoreTimeScale = false;
        tRot.from = transform.eulerAngles;
        tRot.to = p.eulerAngles;
        tRot.duration = rotDuration;
        tRot.ResetToBeginning();
        tRot.enabled = true;

        
        yield return new WaitForSeconds(rotDuration);

        // This is reached only after both waits, so a restart or death before then leaves it
        // false.
        isGetToDestination = true;
    }

    float Distance(Vector3 v1, Vector3 v2)
    {
        var p1 = new Vector2(v1.x, v1.z);
        var p2 = new Vector2(v2.x, v2.z);

        return Vector2.Distance(p1, p2);
    }

	
    void Update()
    {


    }

    public override void Dead()
    {
        base.Dead();

        // This ends WalkC before it can flag arrival. Disabling the tweens freezes the vehicle
        // where it is.
        StopAllCoroutines();

        tRot.enabled = false;
        tween.enabled = false;
		

		
        StartCoroutine(RemoveC());
    }

    System.Collections.IEnumerator RemoveC()
    {

        yield return new WaitForSeconds(deadRemoveTime);

        Destroy(gameObject);
    }

    public override bool IsGetDestination()
    {
        return isGetToDestination;
    }
}
