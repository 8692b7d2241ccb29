/*
 * Turns an object around z. Rotate starts an eased spin that stops after a computed angle and
 * fires a callback. While no spin is running, drag input nudges the rotation through a decaying
 * target.
 */
using UnityEngine;

public class SpinRotation : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}

    private const float duration = 5f;
    // The curve the scene's wheel carried (no scene file here): eases from 0 to 1 over the spin.
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    private bool spinning = false;

    public bool Spinning
    {
        get { return spinning; }
    }

    int round = 4;

    float MaxRotate = 0f;
    float rotateAcc = 0f;

    float curTime = 0f;

    public EventDelegate.Callback onFinished;

    void Update()
    {

        if (spinning)
        {
            curTime += Time.deltaTime;
            float rate = animationCurve.Evaluate(curTime / duration);

            // Each frame applies only the gap between the eased target and what has already been
            // turned, so the turns add up to MaxRotate.
            float rotate = MaxRotate * rate - rotateAcc;
            transform.Rotate(0, 0, -rotate);

            rotateAcc += rotate;

            if (rotateAcc >= MaxRotate)
            {
                spinning = false;

                if (onFinished != null)
                {
                    onFinished();
                }
            }
        }
        else if (isDragging)
        {
            
            // Each frame turns 10% of the pending target and keeps 70% of it, so a target of 50
            // gives 5 degrees now and 35 on the next frame.
            float rotate = rotateTarget * 0.1f;
            transform.Rotate(0, 0, rotate);

            rotateTarget *= 0.7f;
        }
    }

    float rotateTarget = 0f;
    bool isDragging = false;

    public void Drag(Vector2 delta)
    {
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            // Horizontal drags add up, but a mostly vertical drag replaces the target with
            // delta.y.
            rotateTarget -= delta.x;
        }
        else
        {
            rotateTarget = delta.y;
        }
        
    }

    public void DragStart(GameObject go)
    {
        isDragging = true;
        rotateTarget = 0f;
    }

    public void Rotate(int idx, EventDelegate.Callback onFinished)
    {
        this.onFinished = onFinished;

        spinning = true;
        // The angle is four full turns, plus 45 degrees for each step idx falls short of 8, plus
        // the current angle. For idx 2 at z 30 that gives 1440 + 270 + 30 = 1740.
        MaxRotate = 360 * round + 45f * (8 - idx) + transform.eulerAngles.z;
        rotateAcc = 0f;
        curTime = 0f;
    }



    public void DragOut(GameObject go)
    {
        isDragging = false;
    }

    
}
