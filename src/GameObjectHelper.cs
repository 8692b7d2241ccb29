/*
 * Static helpers for spawning objects, arranging hierarchies and wiring UI buttons. Spawning works
 * from a prefab, from an async Resources load, or by name through PrefabManager, and can add
 * AutoDestroyInTime with a duration. The hierarchy helpers collect descendants, find one by name,
 * reparent with a reset local transform, and apply active state, layer or tag across a subtree.
 * AddButtonScript turns a widget into a button whose click plays a sound chosen by BtnType before
 * running the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using jalriNor.Devs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public static class GameObjectHelper
{

    /// <summary>
    /// Measures distance on the ground plane only, ignoring y. For example, (0,5,0) and (3,0,4) are
    /// 5 apart.
    /// </summary>
    public static float Dist2D(Transform a, Transform b)
    {
        return Vector2.Distance(new Vector2(a.position.x, a.position.z), new Vector2(b.position.x, b.position.z));
    }
    /// <summary>
    /// Coroutine that yields once per frame until loading finishes, then instantiates at the given
    /// position. The caller gets no reference to the new object.
    /// </summary>
    public static IEnumerator InitiateAsync(string path, Vector3 position)
    {
        ResourceRequest req = Resources.LoadAsync(path);
        while (!req.isDone)
        {
            yield return null;
        }
        GameObject o = Object.Instantiate(req.asset) as GameObject;
        o.transform.position = position;
    }

    public static GameObject Initiate(GameObject prefab, float duration)
    {
        var _newObject = Object.Instantiate(prefab) as GameObject;
        var autoDestroy = _newObject.AddComponent<AutoDestroyInTime>();
        autoDestroy.Duration = duration;
        return _newObject;
    }
    public static GameObject Initiate(GameObject prefab, Vector3 position, Quaternion rotation, float duration)
    {
        var _newObject = Object.Instantiate(prefab, position, rotation) as GameObject;
        var autoDestroy = _newObject.AddComponent<AutoDestroyInTime>();
        autoDestroy.Duration = duration;
        return _newObject;
    }

    public static GameObject Initiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(prefab, position, rotation) as GameObject;
    }

    public static void print(string obj)
    {
        Logger.D(obj);
    }

    /// <summary>
    /// Logs any failure together with the name and rethrows it. A missing PrefabManager is only
    /// logged before the lookup is attempted.
    /// </summary>
    public static GameObject Initiate(string name)
    {
        try
        {
            if (SingletonScript<PrefabManager>.Instance == null)
            {
                print("nulllllllllllll");
            }
            return Object.Instantiate(SingletonScript<PrefabManager>.Instance.Get(name)) as GameObject;
        }
        catch (System.Exception)
        {
            print(name + ", null");
            throw ;
        }
    }
    
    public static GameObject Initiate(string name, float duration)
    {
        return Initiate(SingletonScript<PrefabManager>.Instance.Get(name), duration);
    }
    public static Transform[] getAllChildren(Transform parent)
    {
        // GetComponentsInChildren includes the parent and skips inactive objects, hence one slot
        // fewer. For example, a parent with 3 active descendants yields those 3.
        Transform[] childs = parent.GetComponentsInChildren<Transform>();
        Transform[] result = new Transform[childs.Length - 1];
        int resultIndex = 0;
        for (int i = 0; i < childs.Length; i++)
        {
            if (childs[i] != parent)
            {
                result[resultIndex++] = childs[i];
            }
        }
        return result;
    }

    public static GameObject CreateTempEmptyGameObject()
    {
        return new GameObject()
        {
            transform = { parent = TempContainer.Instance.transform }
        };
    }

    /// <summary>
    /// Returns the first descendant whose name matches, or null if none does; the root itself is
    /// never compared.
    /// </summary>
    public static Transform FindFromAllChildren(Transform transform, string name)
    {
        Transform[] childs = getAllChildren(transform);

        if (childs == null) return null;

        foreach (var child in childs)
        {
            if (child.name == name) return child;
        }

        return null;
    }

    /// <summary>
    /// The collected array already contains root. It is taken once, before any active state
    /// changes.
    /// </summary>
    public static void SetActiveAll(Transform root, bool active)
    {
        Transform[] childs = root.GetComponentsInChildren<Transform>();

        foreach (Transform child in childs)
        {
            child.gameObject.active = active;
        }
        root.gameObject.active = active;
    }

    /// <summary>
    /// Reparents the child and resets its local transform, so it sits at the parent's origin with
    /// unit scale.
    /// </summary>
    public static void AddChild(Transform parent, Transform child)
    {
        child.parent = parent;
        child.localScale = Vector3.one;
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// With isRecursive, every active descendant receives the layer; the returned array also
    /// contains obj itself.
    /// </summary>
    public static void SetLayer(this Transform obj, int layer, bool isRecursive)
    {
        obj.gameObject.layer = layer;
        if (isRecursive)
        {
            Transform[] child = obj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < child.Length; i++)
            {
                if (child[i] != null)
                {
                    child[i].gameObject.layer = layer;
                }
            }
        }
    }

    public static void SetTag(this Transform obj, string tag, bool isRecursive)
    {
        obj.tag = tag;
        if (isRecursive)
        {
            Transform[] child = obj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < child.Length; i++)
            {
                if (child[i] != null)
                {
                    child[i].tag = tag;
                }
            }
        }
    }

    public enum BtnType
    {
        Normal, Back, SwitchPage, SwitchItem, Play,Locked,None
    }

    /// <summary>
    /// Ensures a BoxCollider and a UIButton exist, sizes the collider to the UIWidget, and removes
    /// any UIImageButton. The object must carry a UIWidget, since it is used directly after
    /// GetComponent.
    /// </summary>
    public static UIButton AddButtonScript(this GameObject obj, EventDelegate.Callback callback, BtnType type = BtnType.Normal)
    {
        BoxCollider _boxCollider = obj.GetComponentOrNew<BoxCollider>();
        UIWidget _widget = obj.GetComponent<UIWidget>();
        _widget.autoResizeBoxCollider = true;
        _widget.ResizeCollider();
        UIButton _script = obj.GetComponentOrNew<UIButton>();
        obj.RemoveComponent<UIImageButton>();

        // Plays the type's click sound first, except for BtnType.None, and then calls the original
        // callback.
        EventDelegate.Callback callbackWithSound = () =>
        {
            if (type != BtnType.None)
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot(GetSoundURI(type));
            callback();
        };

        // AddWithClear replaces existing onClick handlers, so only the last callback registered
        // remains.
        EventDelegate.AddWithClear(_script.onClick, callbackWithSound);
        return _script;
    }

    /// <summary>
    /// Any unlisted value falls back to the normal button sound.
    /// </summary>
    static string GetSoundURI(BtnType type)
    {
        switch (type)
        {
            case BtnType.Normal: return SoundURI.fx_btn_normal;
            case BtnType.Back: return SoundURI.fx_btn_back;

            case BtnType.Locked: return SoundURI.fx_locked;
            case BtnType.Play: return SoundURI.fx_btn_play;
            case BtnType.SwitchItem: return SoundURI.fx_switch_item;
            case BtnType.SwitchPage: return SoundURI.fx_switch_page;
        }
        return SoundURI.fx_btn_normal;
    }

    public static void AddButtonScriptInChild(this Transform obj, string path, EventDelegate.Callback callback)
    {
        Transform tr = obj.Find(path);
        AddButtonScript(tr.gameObject, callback);
    }

    public static void SetColor(GameObject obj, Color color)
    {
        var childs = obj.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].color = color;
        }
    }
}
