// Stand-in for the AICar_Script car AI asset: holds the brake and engine values a BrakeZone sets.
using UnityEngine;

public class AICar_Script : MonoBehaviour
{
    public float brakePower;
    public float EngineTorque = 600f;
}
