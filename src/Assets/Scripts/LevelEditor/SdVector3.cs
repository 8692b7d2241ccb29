/*
 * Quantized, serializable vector and transform types. SdVector3 stores each component as an int
 * count of thousandths, and SDTransform pairs a position with Euler angles in that form. Together
 * they let level data hold Unity transforms as whole numbers.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.LevelEditor
{
    /// <summary>
    /// <see>http://stackoverflow.com/questions/5749546/c-sharp-convert-decimal-to-11-with-three-digits</see>
    /// 
    /// </summary>
    [Serializable]
    public class SDTransform
    {
        public SdVector3 position;
        public SdVector3 rotation;
        public SDTransform(Transform transform)
        {
            this.position = new SdVector3(transform.position);
            this.rotation = new SdVector3(transform.eulerAngles);
        }
        public SDTransform() { }

        public override string ToString()
        {
            return String.Format("[position: {0}, rotation: {1}]", position.ToString(), rotation.ToString());
        }
    }

    [Serializable]
    public class SdVector3
    {
        public int x;
        public int y;
        public int z;
        public SdVector3() { }
        public SdVector3(Vector3 v)
        {
            // The int cast truncates toward zero, so 1.2345 becomes 1234 and -1.2345 becomes
            // -1234. Components beyond about 2,147,483 units do not fit in an int.
            this.x = (int)(v.x * 1000);
            this.y = (int)(v.y * 1000);
            this.z = (int)(v.z * 1000);
        }

        public float getX()
        {
            // Dividing by 1000.0f turns a stored 1234 back into 1.234.
            return x / 1000.0f;
        }

        public float getY()
        {
            return y / 1000.0f;
        }

        public float getZ()
        {
            return z / 1000.0f;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(getX(), getY(), getZ());
        }

        public override string ToString()
        {
            return String.Format("[{0}, {1}, {2}]", x, y, z);
        }
    }
}
