/*
 * When any collider enters this trigger, the assigned AI car takes this zone's brake power and
 * engine torque. When any collider leaves, the car's brake goes to 0 and its torque to 600.
 */
using UnityEngine;

public class BrakeZone : MonoBehaviour
{
    public AICar_Script AICar;
    public float brakingPower=20.0F;
    public float enginePower = 150.0F;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider collider)
    {
        if (AICar != null)
        {
            AICar.brakePower = brakingPower;
            AICar.EngineTorque = enginePower;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (AICar != null)
        {
            AICar.brakePower = 0;
            AICar.EngineTorque = 600;
        }
    }
}
