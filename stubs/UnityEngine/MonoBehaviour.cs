// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines, run by EngineLoop.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's Invoke, InvokeRepeating and CancelInvoke, so coroutines handed to EngineLoop
    /// are the only scheduling it offers.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.CallForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }
}
