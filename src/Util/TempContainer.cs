/*
 * Singleton scene object that moves itself to the world origin after the base Awake setup.
 */
using UnityEngine;

namespace Util {
    public class TempContainer:jalriNor.Unity.SingletonScript<TempContainer> {

        void Awake()
        {
            base.Awake();

            transform.position = Vector3.zero;
        }
    }
}
