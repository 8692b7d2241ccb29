/*
 * Generic per-type singleton for MonoBehaviours. Instance returns the cached component, or finds
 * or creates an object named by an underscore plus the type name and takes or adds the component
 * there. Awake lets the first instance claim the static slot and removes later duplicates.
 * GlobalSingleton sets both flags, so its instance survives scene loads and duplicates lose their
 * whole object.
 */
using UnityEngine;

namespace jalriNor.Unity
{
	public class SingletonScript<TInstance> : MonoBehaviour where TInstance : SingletonScript<TInstance>
	{
		private static object _lock = new object();
		private static TInstance sInstance = null;
		
		public static TInstance Instance
		{
			get
			{
				lock (_lock)
				{
					if (sInstance == null)
					{
						GameObject gameObject = GameObject.Find("_" + typeof(TInstance).Name);
						if (gameObject == null)
							gameObject = new GameObject("_"+typeof(TInstance).Name);
						
						TInstance instance = gameObject.GetComponent<TInstance>();
						if (instance == null)
							instance = gameObject.AddComponent<TInstance>();
						sInstance = instance;
						return instance;
					}
				}
				return sInstance;
			}
		}

		public bool IsDontDestroy = false;
		public bool IsDestroyGameObject = false;
		
		protected virtual void Awake()
		{
			// A duplicate destroys only its own component unless IsDestroyGameObject is set, in
			// which case its whole object goes.
			if (sInstance == null || sInstance == this)
				sInstance = this as TInstance;
			else
			{
				if (IsDestroyGameObject)
					Destroy(gameObject);
				else
					Destroy(this);
			}
			
			if (IsDontDestroy)
				DontDestroyOnLoad(gameObject);
		}

		protected virtual void OnDestroy()
		{
			// A persistent instance keeps the static reference even after its own destruction; a
			// removed duplicate leaves the live instance's reference alone.
			if (!IsDontDestroy && sInstance == this)
				sInstance = null;
		}
	}
	
	public class GlobalSingleton<T> : SingletonScript<T> where T : SingletonScript<T>
	{
		protected override void Awake()
		{
			IsDontDestroy = true;
			IsDestroyGameObject = true;
			
			base.Awake();
		}
	}
}
