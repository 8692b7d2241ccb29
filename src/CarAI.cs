/*
 * Drives a wheel-collider car toward a target transform handed over by Walk or Run events. Every
 * FixedUpdate, NavigateTowardsWaypoint turns the target into steer and throttle values, EngineRPM
 * is derived from the front wheels and the current gear, ShiftGears may change gear, and the
 * results are written to the wheels. Arriving within 5 units, or a call to Dead(), sets
 * isGetToTarget, which cuts motor torque and is what IsGetDestination reports.
 */
using System;
using UnityEngine;
using Assets.Scripts.LevelEditor;

public class CarAI : CharactorEventAI
{
    public float maxSpeed = 35f;
    public float steeringSharpness = 40f;
    public WheelCollider frontLeftWheel;
    public WheelCollider frontRightWheel;
    public WheelCollider rearLeftWheel;
    public WheelCollider rearRightWheel;
    public float vehicleCenterOfMass;
    public int CurrentGear;
    public float[] GearRatio = new float[] { 4.31f, 2.71f, 1.88f, 1.41f, 1.13f, 0.93f };
    public float EngineTorque = 100f;
    public float MaxEngineRPM = 300f;
    public float MinEngineRPM = 100f;
    public float brakePower;
    private float EngineRPM;
    private Transform targetPoint;
    private float inputSteer;
    private float inputTorque;
    private bool isGetToTarget;

    // Use this for initialization
    void Start()
    {
        Vector3 centerOfMass = rigidbody.centerOfMass;
        centerOfMass.y = vehicleCenterOfMass;
        rigidbody.centerOfMass = centerOfMass;

        deadNum = 0;

        if (audio != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.AddSfxAudio(audio);
        }
    }

    public override void Walk(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        this.targetPoint = ent.moveTarget;
        brakePower = 0;
        isGetToTarget = false;
        audio.Play();
        base.Walk(ent);
    }

    public override void Run(Assets.Scripts.LevelEditor.BfEvent ent)
    {
        this.targetPoint = ent.moveTarget;
        brakePower = 0;
        isGetToTarget = false;
        audio.Play();
        base.Run(ent);
    }

    /// <summary>
    /// Shared by every car: each car's Start resets it to 0 and each Dead increments it, so
    /// successive wrecks swerve in alternating directions.
    /// </summary>
    private static int deadNum = 0;

    public override void Dead()
    {
        base.Dead();
        StopAllCoroutines();
        isGetToTarget = true;
        targetPoint = null;
        // The int overload of Random.Range excludes its upper bound, so rear brake torque is 5 or
        // 6.
        brakePower = UnityEngine.Random.Range(5,7);
        inputSteer = deadNum % 2 == 0 ? 0.7f : -0.7f;
        inputTorque = 0;
        deadNum++;
    }

    void FixedUpdate()
    {
        rigidbody.drag = rigidbody.velocity.magnitude / 250;
        NavigateTowardsWaypoint();

        // Mean front-wheel rpm times the gear ratio; for example, 100 rpm in gear 0 gives 431.
        EngineRPM = (frontLeftWheel.rpm + frontRightWheel.rpm) / 2 * GearRatio[CurrentGear];

        ShiftGears();

        if (rigidbody.velocity.magnitude < maxSpeed && !isGetToTarget)
        {
            // Torque is divided by the gear ratio, so full throttle gives about 23.2 in gear 0 and
            // about 107.5 in gear 5.
            frontLeftWheel.motorTorque = EngineTorque / GearRatio[CurrentGear] * inputTorque;
            frontRightWheel.motorTorque = EngineTorque / GearRatio[CurrentGear] * inputTorque;
        }
        else
        {
            frontLeftWheel.motorTorque = 0;
            frontRightWheel.motorTorque = 0;
        }

        rearLeftWheel.brakeTorque = brakePower;
        rearRightWheel.brakeTorque = brakePower;
        frontLeftWheel.steerAngle = steeringSharpness * inputSteer;
        frontRightWheel.steerAngle = steeringSharpness * inputSteer;
    }

    private void NavigateTowardsWaypoint()
    {
        if (targetPoint == null || isDead)
        {
            return;
        }

        Vector3 relativeTarget = transform.InverseTransformPoint(new Vector3(targetPoint.position.x, transform.position.y, targetPoint.position.z));
        // Sine of the bearing to the target. A target 3 units right and 4 ahead gives 0.6, which
        // is past the 0.5 cutoff, so throttle is zeroed and the wheels turn 0.6 × 40 = 24 degrees.
        // At magnitude 5 the car has not yet arrived.
        inputSteer = relativeTarget.x / relativeTarget.magnitude;

        if (Mathf.Abs(inputSteer) < 0.5)
        {
            inputTorque = (
                relativeTarget.z / relativeTarget.magnitude -
                Mathf.Abs(inputSteer)
                );
        }
        else
        {
            inputTorque = 0;
        }

        if (relativeTarget.magnitude < 5f)
        {
            targetPoint = null;
            isGetToTarget = true;
        }
    }

    private void ShiftGears()
    {
        int i;

        // The upshift picks the lowest gear where left-front rpm times ratio is under
        // MaxEngineRPM. At 100 rpm with a maximum of 300, ratio 4.31 gives 431 and is skipped, and
        // gear 1 gives 271 and is chosen. If no gear qualifies, the current gear stays.
        if (EngineRPM >= MaxEngineRPM)
        {
            i = CurrentGear;

            for (int j = 0; j < GearRatio.Length; j++)
            {
                if (frontLeftWheel.rpm * GearRatio[j] < MaxEngineRPM)
                {
                    i = j;
                    break;
                }
            }
            
            CurrentGear = i;
        }

        if (EngineRPM <= MinEngineRPM)
        {
            i = CurrentGear;
            for (int k = GearRatio.Length - 1; k >= 0; k--)
            {
                if (frontLeftWheel.rpm * GearRatio[k] > MinEngineRPM)
                {
                    i = k;
                    break;
                }
            }

            CurrentGear = i;
        }
    }

    public override bool IsGetDestination()
    {
        return isGetToTarget;
    }
}
