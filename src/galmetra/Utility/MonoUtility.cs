/*
 * Static Unity helpers in three groups. Some convert positions between world, screen and UI-camera
 * space. Others add UI components only when missing, and the rest wrap Physics casts, returning
 * the hit through an out parameter. AddBoxCollider and both button helpers need a UIWidget already
 * on the object.
 */
using System;
using UnityEngine;

namespace galmetra.Utility
{
    public class MonoUtility
    {
        #region Pos Convert


        /// <summary>
        /// Intersects the main camera's screen ray with the plane z = 0 using t = -origin.z /
        /// direction.z; origin z -10 and direction z 1 give t = 10. A ray parallel to the plane has
        /// direction.z zero, and the float division then yields infinity or NaN.
        /// </summary>
        public static Vector3 GetWorldPos(Vector2 screenPos)
        {
            var ray = Camera.main.ScreenPointToRay(screenPos);
            var t = -ray.origin.z / ray.direction.z;
            return ray.GetPoint(t);
        }

        /// <summary>
        /// 世界坐标转屏幕坐标
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns></returns>
        public static Vector3 GetScreenPos(Vector3 worldPos, Camera cam = null)
        {
            // cam defaults to the main camera. The screen point is converted back through the UI
            // camera with z zeroed before and after, giving a UI-space position on z = 0.
            if (cam == null)
            {
                cam = Camera.mainCamera;
            }
            Vector3 pos = cam.WorldToScreenPoint(worldPos);
            pos.z = 0;
            Vector3 vec = UICamera.mainCamera.ScreenToWorldPoint(pos);
            vec.z = 0;
            return vec;
        }
        #endregion
        #region AddComponent
        /// <summary>
        /// Get-or-add, so calling it twice never puts two T components on obj.
        /// </summary>
        public static T AddComponent<T>(GameObject obj) where T : Component
        {
            T com = obj.GetComponent<T>();
            if (com == null)
            {
                com = obj.AddComponent<T>();
            }
            return com;
        }

        public static BoxCollider AddBoxCollider(GameObject obj)
        {
            BoxCollider com = AddComponent<BoxCollider>(obj);
            // Needs a UIWidget on obj, since the collider is resized from it and GetComponent
            // gives null otherwise.
            var uiwidget = obj.GetComponent<UIWidget>();
            uiwidget.ResizeCollider();
            return com;
        }

        public static UIButton AddButton(GameObject obj)
        {
            AddBoxCollider(obj);
            AddComponent<UIAnchorButton>(obj);
            UIButton com = AddComponent<UIButton>(obj);
            var uiwidget = obj.GetComponent<UIWidget>();
            // Hover and pressed colours copy the widget's current colour, so pressing or hovering
            // shows no tint change.
            com.hover = uiwidget.color;
            com.pressed = uiwidget.color;
            return com;
        }

        public static UIButton AddButtonWithNoEffect(GameObject obj)
        {
            // Same as AddButton but without the UIAnchorButton component.
            AddBoxCollider(obj);
            UIButton com = AddComponent<UIButton>(obj);
            var uiwidget = obj.GetComponent<UIWidget>();
            com.hover = uiwidget.color;
            com.pressed = uiwidget.color;
            return com;
        }

        public static Material GetMaterial(Renderer render)
        {
            // sharedMaterial is shared by every renderer using it, so changes to it show on all of
            // them.
            return render.sharedMaterial;
        }
        #endregion

        #region RayCast
        public static bool RayCast(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit, int mask)
        {
            if (Physics.Raycast(origin, direction, out hit, distance, mask))
            {
                return true;
            }
            return false;
        }

        public static bool BoxCast(Vector3 pos, Vector3 dir, float offset, Vector3 direction, float distance, out RaycastHit hit, int mask)
        {
            // Casts three parallel rays, from pos and from points half of offset away on either
            // side along dir, and keeps the closest hit. Example: offset 2 and dir (1,0,0) give
            // origins at x-1, x and x+1.
            var posA = pos - dir * offset * 0.5f;
            var posB = pos + dir * offset * 0.5f;
            var tempHit = new RaycastHit();
            bool isHit = false;
            // Starting closest distance; a hit farther than 100000 would not be kept.
            float minDis = 100000;
            if (Physics.Raycast(pos, direction, out hit, distance, mask))
            {
                if (hit.distance < minDis)
                {
                    minDis = hit.distance;
                    tempHit = hit;
                    isHit = true;
                }
            }
            if (Physics.Raycast(posA, direction, out hit, distance, mask))
            {
                if (hit.distance < minDis)
                {
                    minDis = hit.distance;
                    tempHit = hit;
                    isHit = true;
                }
            }
            if (Physics.Raycast(posB, direction, out hit, distance, mask))
            {
                if (hit.distance < minDis)
                {
                    minDis = hit.distance;
                    tempHit = hit;
                    isHit = true;
                }
            }
            // Each Raycast overwrote hit, so the kept closest hit replaces it, or a default
            // RaycastHit when nothing was hit.
            hit = tempHit;
            return isHit;
        }

        public static bool SphereCast(Vector3 pos, float radius, Vector3 direction, float distance, out RaycastHit hit)
        {
            // No layer mask is passed, so Physics uses its default layers.
            if (Physics.SphereCast(pos, radius, direction, out hit, distance))
            {
                return true;
            }
            return false;
        }

        public static bool SphereCast(Vector3 pos, float radius, Vector3 direction, float distance, out RaycastHit hit, LayerMask mask)
        {
            if (Physics.SphereCast(pos, radius, direction, out hit, distance, mask))
            {
                return true;
            }
            return false;
        }

        public static bool CapsuleCast(Vector3 pos,Vector3 dir,float length, float radius, Vector3 direction, float distance, out RaycastHit hit, int mask)
        {
            // length is the distance between the capsule's two sphere centres, which are centred
            // on pos along dir.
            var posA = pos - dir * length * 0.5f;
            var posB = pos + dir * length * 0.5f;
            if (Physics.CapsuleCast(posA,posB,radius,direction,out hit, distance, mask))
            {
                return true;
            }
            return false;
        }

        public static bool CheckCapsule(Vector3 pos, Vector3 dir, float length, float radius, int mask)
        {
            var posA = pos - dir * length * 0.5f;
            var posB = pos + dir * length * 0.5f;
            // Overlap test only: reports whether the capsule, where it stands, touches any
            // collider in mask, with no movement.
            if (Physics.CheckCapsule(posA, posB, radius, mask))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
