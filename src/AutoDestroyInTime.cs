/*
 * Destroys its own game object once accumulated frame time reaches Duration, which defaults to ten
 * seconds and can be changed while it runs.
 */
using UnityEngine;

public class AutoDestroyInTime : MonoBehaviour
{
    private float duration = 10f;
    private float timeAcc;
    private bool isFinished;

    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    void Start()
    {
        timeAcc = 0f;
        isFinished = false;
    }

    void Update()
    {
        timeAcc += Time.deltaTime;
        if (timeAcc >= duration && !isFinished)
        {
            // The flag stops Destroy from being requested again on later frames before the object
            // is actually removed.
            isFinished = true;
            Destroy(gameObject);
        }
    }
}
