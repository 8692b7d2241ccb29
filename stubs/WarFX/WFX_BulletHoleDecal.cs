// Stand-in for the War FX effects pack's WFX_BulletHoleDecal (bullet-hole decal): holds its lifetime and restarts it on enable.
using System.Collections;
using UnityEngine;

public class WFX_BulletHoleDecal : MonoBehaviour
{
    public float lifetime = 10f;
    public bool deactivate = false;

    public void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(HoleUpdate());
    }

    IEnumerator HoleUpdate()
    {
        yield return new WaitForSeconds(lifetime);
        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }
}
