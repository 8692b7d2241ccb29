// Stand-in for NGUI's TweenRotation: tweens the local rotation of its object between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // The NGUI 3 of this game's era slerps, so a turn takes the short way (e.g. 0.2 to 359 degrees).
        value = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }
}
