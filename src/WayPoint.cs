/*
 * Links waypoints into a chain through next. Awake stores the point marked as start in a static
 * field, and the scene view draws a green line to the next point.
 */
using UnityEngine;


public class WayPoint : MonoBehaviour {
	
    static WayPoint start;
    public Transform next;

    public bool isStart = false;

	void Awake () {
        if (isStart)
        {
            start = this;
        }
    }

	Vector3 CalculateTargetPosition(Vector3 position) {
        // Within 6 units of this point, the next point becomes the target.
        if (Vector3.Distance(transform.position, position) < 6.0f) {
            return next.transform.position;
        }
        else {
            return transform.position;
        }
	}

    void OnDrawGizmos() {
        if (next)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, next.transform.position);
        }
    }

}
