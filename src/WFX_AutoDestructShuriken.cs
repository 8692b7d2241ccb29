/*
 * Every half second after the object is enabled, checks whether its particle system and those of
 * its children have all finished. Once they have, it deactivates or destroys the object and stops
 * checking.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5F);
            if (!particleSystem.IsAlive(true))
            {
                if (OnlyDeactivate)
                    gameObject.SetActive(false);
                else
                    Destroy(gameObject);
                break;
            }
        }
    }
}
