// Stand-in for the phone's com.unity3d.player.UnityPlayer: the game's activity and the messages Java sends back to Unity objects.
using UnityEngine;

namespace Phone
{
    public class UnityPlayer
    {
        public static GameActivity currentActivity = new GameActivity();

        // As on the phone, the message reaches the object on the next frame.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            EngineLoop.NextFrame(() =>
            {
                GameObject receiver = GameObject.Find(objectName);
                if (receiver == null)
                {
                    Debug.Log("UnitySendMessage: object " + objectName + " not found");
                    return;
                }
                receiver.SendMessage(methodName, message);
            });
        }
    }
}
