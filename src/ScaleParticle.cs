/*
 * Scales a particle effect by ScaleSize. Awake records each child ParticleSystem's start size,
 * plus its renderer's length and velocity scale if present, in one flat list; Start sets the
 * root's uniform scale and writes those values back multiplied.
 */
using UnityEngine;
using System.Collections.Generic;


//针对多个parcticle,只是简单的调整size的比例
public class ScaleParticle : MonoBehaviour

{
    public float ScaleSize = 1.0f;
    private List<float> initialSizes = new List<float>();




    void Start()

    {



        gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);

        // i steps by one per system, or by three when it has a renderer, so Start must see the
        // same systems in the same order as Awake.
        int i = 0;
        var particals = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in particals)
        {
            // Sizes are multiplied by ScaleSize, the root's uniform scale.
            item.startSize = initialSizes[i++] * ScaleSize;
            var render = item.GetComponent<ParticleSystemRenderer>();
            if (render)
            {
                render.lengthScale = initialSizes[i++] * ScaleSize;
                render.velocityScale = initialSizes[i++] * ScaleSize;
            }
        }

    }


    void Awake()
    {
        var particals = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in particals)
        {
            initialSizes.Add(item.startSize);
            var render = item.GetComponent<ParticleSystemRenderer>();
            if (render)
            {
                initialSizes.Add(render.lengthScale);
                initialSizes.Add(render.velocityScale);
            }
        }
    }

    void Update()
    {

    }
}
