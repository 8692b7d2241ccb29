// Stand-in for NGUI's UICamera: the touch state of the UI and the delivery of touch messages to its objects.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject pressed;
    }

    public static List<UICamera> list = new List<UICamera>();
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
    public LayerMask eventReceiverMask = -1;

    static bool mNotifying = false;
    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    // The camera of the first UI camera, the one with the highest depth.
    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].cachedCamera : null; }
    }

    void OnEnable()
    {
        list.Add(this);
        list.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // The UI camera that delivers touches to go: the one above it, else the one that sees its layer.
    static UICamera FindFor(GameObject go)
    {
        UICamera cam = NGUITools.FindInParents<UICamera>(go);
        if (cam != null) return cam;
        foreach (UICamera c in list)
            if ((c.cachedCamera.cullingMask & c.eventReceiverMask & (1 << go.layer)) != 0) return c;
        return null;
    }

    // Sends funcName to go, as a touch on it does, unless go is inactive or the game turned off the input of its UI camera.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying || go == null || !go.activeInHierarchy) return;
        UICamera cam = FindFor(go);
        if (cam != null && (!cam.enabled || !cam.gameObject.activeInHierarchy || !cam.useTouch)) return;
        mNotifying = true;
        try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
        finally { mNotifying = false; }
    }

    // The nearest collider under the screen point inPos seen by a UI camera.
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        foreach (UICamera cam in list)
        {
            Camera c = cam.cachedCamera;
            if (!cam.enabled || !cam.gameObject.activeInHierarchy || c == null) continue;
            if (inPos.x < 0f || inPos.y < 0f || inPos.x > Screen.width || inPos.y > Screen.height) continue;
            Ray ray = c.ScreenPointToRay(inPos);
            if (Physics.Raycast(ray, out hit, c.farClipPlane - c.nearClipPlane, c.cullingMask & cam.eventReceiverMask))
            {
                hoveredObject = hit.collider.gameObject;
                return true;
            }
        }
        hit = new RaycastHit();
        return false;
    }
}
