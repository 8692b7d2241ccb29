/*
 * Wraps the Android Flurry analytics class through Unity's JNI bridge, behind a shared instance
 * created on first use. Each method does work only while the static enabled flag is true. The Java
 * class handle is created in the constructor only if the flag was already true then. Session calls
 * and both logEvent overloads fetch the current Unity activity from UnityPlayer on every call.
 * Every method catches any exception and passes it to Logger.E, so no failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlurryAgent : IDisposable
{

	/// <summary>
	/// Gates every Java call; it is read once in the constructor and again in each method.
	/// </summary>
	private static bool enabled = false;
	/// <summary>
	/// Stays null unless enabled was true when the constructor ran; the other methods touch it only
	/// behind the same flag check.
	/// </summary>
	private AndroidJavaClass cls_FlurryAgent;

	public FlurryAgent()
	{
		if (enabled)
		{
			cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		}
	}

	private static FlurryAgent _instance = null;
	/// <summary>
	/// The instance is built on first read, so the flag's value at that moment decides whether it
	/// holds a Java class handle.
	/// </summary>
	public static  FlurryAgent Instance{

		get {
			if(_instance == null)
			{	
				_instance = new FlurryAgent();
			}

			return _instance;
		}
	}

	public void onStartSession(string apiKey)
	{
		try{
		if (enabled)
		{
			// The activity serves as the Android context argument; the using blocks release both
			// JNI references once the call returns.
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					cls_FlurryAgent.CallStatic("onStartSession", context,apiKey);
				}
			}
		}

			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

	public void onEndSession()
	{
		try{
		if (enabled)
		{

			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					cls_FlurryAgent.CallStatic("onEndSession", context);
				}
			}
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

	public void logEvent(string eventId)
	{
		// This return sits outside the try, so off Android the method does nothing at all, not
		// even logging.
		if (!AndroidManager.IS_USE_ANDROID) {
			return;
		}

		try{
		if (enabled)
		{

			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity");

			// The event goes to the activity's own logEvent method, not through cls_FlurryAgent.
			context.Call("logEvent", eventId);
			context.Dispose();
			up.Dispose();
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E(e);
		}
	}

	public void setContinueSessionMillis(long milliseconds)
	{
		try{
		if (enabled)
		{
			cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E(e);
		}
	}

	public void onError(string errorId, string message, string errorClass)
	{
		try{
		if (enabled)
		{
			cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E(e);
		}
	}

	public void onPageView()
	{
		try{
		if (enabled)
		{
			cls_FlurryAgent.CallStatic("onPageView");
		}
		}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E(e);
		}

	}

	public void setLogEnabled(bool enabled)
	{
		try{
		// The parameter shadows the static field, so the field has to be named through the class.
		if (FlurryAgent.enabled)
		{
			cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
		}
		}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

	public void setUserID(string userId)
	{
		try{
		if (enabled)
		{
			cls_FlurryAgent.CallStatic("setUserID", userId);
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

	public void setAge(int age)
	{
		try{
		if (enabled)
		{
			cls_FlurryAgent.CallStatic("setAge", age);
		}
		}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

	public void setReportLocation(bool reportLocation)
	{
		if (!AndroidManager.IS_USE_ANDROID) {
			return;
		}

		try{

		if (enabled)
		{
			cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
		}
			}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E(e);
		}
	}

	public void logEvent(string eventId, Dictionary<string,string> parameters)
	{
		if (!AndroidManager.IS_USE_ANDROID) {
			return;
		}

		try{
		if (enabled)
		{
			// Copies the dictionary into a Java HashMap; a null dictionary throws in the loop
			// below and lands in the catch.
			using (AndroidJavaObject HashMap = new AndroidJavaObject("java.util.HashMap", new object[0]))
			{
				// The put method ID is looked up once and reused for every pair.
				IntPtr methodID = AndroidJNIHelper.GetMethodID(HashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
				
				object[] parms = new object[2];

				foreach(KeyValuePair<string,string> kvp in parameters)
				{
					// Drops pairs whose key or value is null or empty; for {"level":"3","mode":""}
					// the map holds only level=3.
					if (string.IsNullOrEmpty(kvp.Key) || string.IsNullOrEmpty(kvp.Value))
					{
						continue;
					}

					using (AndroidJavaObject AndroidJavaString_key = new AndroidJavaObject("java.lang.String", new object[]{kvp.Key}))
					{
						using (AndroidJavaObject AndroidJavaString_val = new AndroidJavaObject("java.lang.String", new object[]{kvp.Value}))
						{		
							parms[0] = AndroidJavaString_key;
							parms[1] = AndroidJavaString_val;
							
							AndroidJNI.CallObjectMethod(HashMap.GetRawObject(), methodID, AndroidJNIHelper.CreateJNIArgArray(parms));
						}
					}
				}
				
				AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject context = up.GetStatic<AndroidJavaObject> ("currentActivity");
				
				context.Call("logEvent", eventId, HashMap);
				context.Dispose();
				up.Dispose();
				HashMap.Dispose();
			}

		}//if (enabled)
	}//try
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}
	public void Dispose()
	{
		try{
		// Releases the handle only when enabled, matching the constructor, which created it only
		// then.
		if (enabled)
		{
			cls_FlurryAgent.Dispose();
		}
		}
		catch (Exception e)
		{
			jalriNor.Devs.Logger.E (e);
		}
	}

}
