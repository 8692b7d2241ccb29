// Stand-in for the HelicopterEngine helicopter-control asset: holds its simulated keys and its physics switch.
using UnityEngine;

public class HelicopterEngine : MonoBehaviour
{
    public class Keyboard
    {
        public bool spinForward;
        public bool spinBack;
        public bool spinLeft;
        public bool spinRight;
        public bool turnLeft;
        public bool turnRight;
        public bool accUp;
        public bool accDown;
    }

    public Keyboard keyboard = new Keyboard();

    public bool openPhysical;

    public void SetPhysical(bool open)
    {
        openPhysical = open;
    }
}
