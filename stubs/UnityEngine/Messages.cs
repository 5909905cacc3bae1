// Stand-in for the Unity 4 engine (not a Unity API): messages (Unity's named methods reached by
// reflection, SendMessage with its argument rules) and coroutines (yield null, WaitForSeconds,
// another coroutine, an AsyncOperation or a WWW).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]> ();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MethodInfo[] MethodsOf (Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue (key, out found)) {
				var list = new List<MethodInfo> ();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange (t.GetMethods (Any | BindingFlags.DeclaredOnly).Where (m => m.Name == name && !m.IsGenericMethod));
				methods [key] = found = list.ToArray ();
			}
			return found;
		}

		static bool HasMethod (Type type, string name)
		{
			return MethodsOf (type, name).Length > 0;
		}

		// Calls a message on one script; a coroutine target is started as a coroutine.
		static bool Call (MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = MethodsOf (b.GetType (), name).FirstOrDefault (x => x.GetParameters ().Length == (args == null ? 0 : args.Length));
			if (m == null)
				return false;
			Invoke (b, m, args);
			return true;
		}

		static void Invoke (MonoBehaviour b, MethodInfo m, object[] args)
		{
			object result;
			try {
				result = m.Invoke (b, args);
			} catch (Exception e) {
				ReportException (b.GetType ().Name + "." + m.Name, e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				StartCoroutine (b, routine, m.Name);
		}

		// Unity's rules: every enabled script of an active object that has the method; with an
		// argument, a one-parameter method whose type takes it (a float does not go to an int), or
		// else a method without parameters.
		internal static void SendMessage (GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy && go.inScene) {
				foreach (Component c in go.components.ToArray ()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed || !b.enabled)
						continue;
					MethodInfo[] ms = MethodsOf (b.GetType (), name);
					if (ms.Length == 0)
						continue;
					MethodInfo m = null;
					object[] args = null;
					if (hasValue) {
						m = ms.FirstOrDefault (x => x.GetParameters ().Length == 1 && (value == null ? !x.GetParameters () [0].ParameterType.IsValueType : x.GetParameters () [0].ParameterType.IsInstanceOfType (value)));
						args = new[] { value };
					}
					if (m == null) {
						m = ms.FirstOrDefault (x => x.GetParameters ().Length == 0);
						args = null;
					}
					if (m == null) {
						Print ("error: Failed to call function " + name + " of class " + b.GetType ().Name + ": the argument " + (value == null ? "(none)" : value.GetType ().Name) + " does not match its parameter");
						received = true;
						continue;
					}
					received = true;
					Invoke (b, m, args);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Print ("error: SendMessage " + name + " has no receiver! (" + PathOf (go) + ")");
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			if (routine == null || owner.destroyed)
				return co;
			if (!owner.gameObject.activeInHierarchy) {
				Print ("error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add (co);
			Step (co);
			return co;
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo m = MethodsOf (owner.GetType (), methodName).FirstOrDefault (x => x.GetParameters ().Length == (hasValue ? 1 : 0));
			if (m == null) {
				Print ("error: Coroutine '" + methodName + "' couldn't be started!");
				return new Coroutine { done = true };
			}
			object result;
			try {
				result = m.Invoke (owner, hasValue ? new[] { value } : null);
			} catch (Exception e) {
				ReportException (owner.GetType ().Name + "." + methodName, e);
				return new Coroutine { done = true };
			}
			return StartCoroutine (owner, result as IEnumerator, methodName);
		}

		internal static void StopCoroutines (MonoBehaviour owner, string methodName)
		{
			// This matches coroutines by method name however they were started, including those
			// begun from a method returning an IEnumerator, because Invoke passes the method's
			// name. In Unity 4, StopCoroutine with a string stops only coroutines started by name.
			KillCoroutines (c => ReferenceEquals (c.owner, owner) && (methodName == null || c.methodName == methodName));
		}

		static void KillCoroutines (Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where (which).ToArray ())
				Finish (co);
		}

		static void StepCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.done || !coroutines.Contains (co))
					continue;
				if (Time.frameCount < co.resumeFrame || (co.waitUntil != null && !co.waitUntil ()))
					continue;
				Step (co);
			}
		}

		// Runs a coroutine to its next yield and decides when it resumes.
		static void Step (Coroutine co)
		{
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
				Finish (co);
				return;
			}
			bool more;
			try {
				more = co.routine.MoveNext ();
			} catch (Exception e) {
				ReportException (co.owner.GetType ().Name + (co.methodName != null ? "." + co.methodName : " coroutine"), e);
				more = false;
			}
			if (!more || co.done) {
				Finish (co);
				return;
			}
			object y = co.routine.Current;
			co.resumeFrame = Time.frameCount + 1;
			co.waitUntil = null;
			if (y is WaitForSeconds) {
				float at = Time.time + ((WaitForSeconds)y).seconds;
				co.waitUntil = () => Time.time >= at - 1e-4f;
			} else if (y is Coroutine) {
				Coroutine inner = (Coroutine)y;
				co.waitUntil = () => inner.done;
				co.resumeFrame = Time.frameCount;
				inner.parent = co;
			} else if (y is IEnumerator) {
				Coroutine inner = StartCoroutine (co.owner, (IEnumerator)y, null);
				co.waitUntil = () => inner.done;
				co.resumeFrame = Time.frameCount;
				inner.parent = co;
			} else if (y is AsyncOperation) {
				AsyncOperation op = (AsyncOperation)y;
				co.waitUntil = () => op.isDone;
			} else if (y is WWW) {
				// Waited for at once, so a run does not depend on the network's timing.
				((WWW)y).Wait ();
			}
		}

		// As in Unity, a coroutine waiting for this one goes on at once, in the same frame.
		static void Finish (Coroutine co)
		{
			co.done = true;
			coroutines.Remove (co);
			Coroutine p = co.parent;
			if (p != null && !p.done && coroutines.Contains (p) && p.waitUntil != null && p.waitUntil ())
				Step (p);
		}
	}
}
