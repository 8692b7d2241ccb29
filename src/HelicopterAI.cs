/*
 * Steers a helicopter toward a waypoint by setting the engine's keyboard-style input flags on each
 * physics step. Start collects the container's child transforms as waypoints, puts the helicopter
 * on the first one and turns on descent. Each FixedUpdate turns the current waypoint into local
 * space and picks the axis with the largest offset. Only that axis's pair of flags is changed; the
 * other flags keep their last values. An offset within one unit counts as reached on that axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelicopterAI : MonoBehaviour
{
    public Transform waypointContainer;
    List<Transform> waypoints;
    public int currentWaypoint = 0;

    private HelicopterEngine engine;
    // Use this for initialization
    void Start()
    {
        engine = GetComponent<HelicopterEngine>();
        engine.SetPhysical(true);
        GetWayPoints();

        // Descent stays on until AdjustY is first chosen and changes the vertical flags.
        engine.keyboard.accDown = true;
        // The container needs at least one child transform besides itself, or indexing the first
        // waypoint fails.
        engine.transform.position = waypoints[0].position;
    }

    // Update is called once per frame
    void Update()
    {


    }
    private void FixedUpdate()
    {
        this.NavigateTowardsWaypoint();
    }

    void NavigateTowardsWaypoint()
    {
        // The offset is in the helicopter's own axes: x is right, y is up and z is forward. For
        // example, a point 5 ahead and 2 to the left gives (-2, 0, 5), so Z is chosen and the
        // helicopter spins forward.
        Vector3 pos = transform.InverseTransformPoint(new Vector3(waypoints[currentWaypoint].position.x, waypoints[currentWaypoint].position.y, waypoints[currentWaypoint].position.z));

        // Only one axis is corrected per physics step, so flags set for another axis on an earlier
        // step remain active.
        switch (GetDirection(pos))
        {
            case 'X':
                this.AdjustX(pos);
                break;
            case 'Y':
                this.AdjustY(pos);
                break;
            case 'Z':
                this.AdjustZ(pos);
                break;
        }
    }

    enum Sign
    {
        Negative, Equal, Positive

    }
    void AdjustZ(Vector3 pos)
    {
        if (GetSign(pos.z) == Sign.Positive)
        {
            engine.keyboard.spinForward = true;
            engine.keyboard.spinBack = false;
        }
        else if (GetSign(pos.z) == Sign.Negative)
        {
            engine.keyboard.spinForward = false;
            engine.keyboard.spinBack = true;
        }
        else
        {
            engine.keyboard.spinForward = false;
            engine.keyboard.spinBack = false;
        }
    }

    void AdjustY(Vector3 pos)
    {
        if (GetSign(pos.y) == Sign.Positive)

        {

            engine.keyboard.accUp = true;
            engine.keyboard.accDown = false;

        }
        else if (GetSign(pos.y) == Sign.Negative)
        {
            engine.keyboard.accUp = false;
            engine.keyboard.accDown = true;
        }
        else
        {
            engine.keyboard.accUp = false;
            engine.keyboard.accDown = false;
        }
    }

    void AdjustX(Vector3 pos)
    {
        if (GetSign(pos.x) == Sign.Positive)
        {

            engine.keyboard.turnRight = true;
            engine.keyboard.turnLeft = false;

        }
        else if (GetSign(pos.x) == Sign.Negative)
        {
            engine.keyboard.turnRight = false;
            engine.keyboard.turnLeft = true;
        }
        else
        {
            engine.keyboard.turnRight = false;
            engine.keyboard.turnLeft = false;
        }
    }

    Sign GetSign(float value)
    {
        // Values from -1 to 1 inclusive fall in the dead zone and return Equal, which clears both
        // flags for that axis.
        float THRESHOLD = 1.0f;
        if (value < (-THRESHOLD))
        {
            return Sign.Negative;
        }
        else if (value > THRESHOLD)
        {
            return Sign.Positive;
        }
        return Sign.Equal;
    }

    char GetDirection(Vector3 pos)
    {
        float absX = Mathf.Abs(pos.x);
        float absY = Mathf.Abs(pos.y);
        float absZ = Mathf.Abs(pos.z);

        // The comparisons are strict, so ties fall through to Z. For example, (3, 3, 1) fails both
        // tests and returns 'Z'.
        if (absX > absY && absX > absZ)
        {
            return 'X';

        }
        if (absY > absZ && absY > absX)
        {
            return 'Y';
        }

        return 'Z';
    }

    void GetWayPoints()
    {
        // This includes the container's own transform and all nested descendants in hierarchy
        // order. The check below drops the container.
        var allWayPoints = waypointContainer.GetComponentsInChildren<Transform>();
        waypoints = new List<Transform>();
        for (var i = 0; i < allWayPoints.Length; i++)
        {
            var pt = allWayPoints[i];
            if (pt != waypointContainer.transform)
            {
                waypoints.Add(pt);
            }
        }
    }
}
