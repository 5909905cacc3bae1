/*
 * Calls static Java methods on an Android activity class through JNI. Open, Close and
 * textReadingDone send commands to it, and the IsDone, IsCanceled, IsVisible and Text properties
 * query the Java side again on every read. Each call creates and disposes its own
 * AndroidJavaClass, so nothing is cached between calls.
 */
using UnityEngine;

public static class UnityNativeControllerActivity
{
	/// <summary>
	/// Must match the Java class's fully qualified name, and each method name below must match a
	/// static method on that class, or the call fails at run time.
	/// </summary>
	private static string _className          = "com.calradex.unityandroidnativecontroller.UnityNativeControllerActivity";
	private static string _methodOpen         = "open";
	private static string _methodClose        = "close";
	private static string _methodIsDone       = "isDone";
	private static string _methodIsCanceled   = "isCanceled";
	private static string _methodIsVisible    = "isVisible";
	private static string _methodGetText      = "getText";
	private static string _methodtTextReadingDone = "textReadingDone";

	/// <summary>
	/// These are not cached, so polling them every frame costs one JNI round trip per property per
	/// read.
	/// </summary>
	public static bool		IsDone			{ get { return _IsDone(); } }
	public static bool		IsCanceled		{ get { return _IsCanceled(); } }
	public static bool		IsVisible 		{ get { return _IsVisible(); } }
	public static string	Text 			{ get { return _GetText(); } }
	
	
	public static void Open ()
	{	
		// The using block releases the Java class reference right after the single call.
		using(var pluginClass = new AndroidJavaClass(_className))
		{
			pluginClass.CallStatic(_methodOpen);
		}
	}

	public static void textReadingDone ()
	{	
		using(var pluginClass = new AndroidJavaClass(_className))
		{
			pluginClass.CallStatic(_methodtTextReadingDone);
		}
	}

	
	public static void Close() 
	{
		using(var pluginClass = new AndroidJavaClass(_className)) 
		{
			pluginClass.CallStatic(_methodClose);
		}
	}
	
	
	private static bool _IsDone()
	{
		using(var pluginClass = new AndroidJavaClass(_className)) 
		{
			return pluginClass.CallStatic<bool>(_methodIsDone);
		}
	}
	
	private static bool _IsCanceled ()
	{
		using(var pluginClass = new AndroidJavaClass(_className)) 
		{
			return pluginClass.CallStatic<bool>(_methodIsCanceled);
		}
	}
	
	private static bool _IsVisible ()
	{
		using(var pluginClass = new AndroidJavaClass(_className)) 
		{
			return pluginClass.CallStatic<bool>(_methodIsVisible);
		}
	}
	
	private static string _GetText ()
	{
		using(var pluginClass = new AndroidJavaClass(_className)) 
		{
			return pluginClass.CallStatic<string>(_methodGetText);
		}
	}
}
