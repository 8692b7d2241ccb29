/*
 * Counts frame time on a pooled object and, once it reaches duration, returns the object to
 * SdGameObjectPool under prefabPath, at most once per Reset.
 */
using UnityEngine;

public class SdPoolSupport : MonoBehaviour
{
    public float duration = 2;
    public string prefabPath;
    private float t;
    private bool isFree;

    void Start()
    {
        t = 0;
    }

    public void Reset()
    {
        isFree = false;
        t = 0;
    }

    void Update()
    {
        t += Time.deltaTime;
        if (t >= duration && !isFree)
        {
            isFree = true;
            SdGameObjectPool.Instance.Free(prefabPath, gameObject);
        }
    }
}
