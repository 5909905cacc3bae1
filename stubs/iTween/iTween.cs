// Stand-in for iTween (the tweening library), only its static API as the game calls it. Nothing
// animates here: each tween sets its end value at once (a move, scale, rotation or fade lands where
// it would end), ScaleFrom leaves the object at its current scale (where that tween ends), punch and
// shake leave the object as it was (they end where they start), and a looping tween sets its end
// value once. No iTween component is added and no callback is made; delay, easing and time are
// ignored. Hash keys are read case-insensitively, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	public enum LoopType
	{
		loop
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// MoveTo: "position" (Vector3 or Transform) or x/y/z; "islocal" moves localPosition.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = GetBool(args, "islocal");
		Vector3 from = local ? target.transform.localPosition : target.transform.position;
		Vector3 to = GetVector(args, "position", from);
		if (local)
		{
			target.transform.localPosition = to;
		}
		else
		{
			target.transform.position = to;
		}
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		target.transform.position = position;
	}

	// MoveBy: "amount" or x/y/z, in the object's own axes (iTween's default space).
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Vector3 amount = GetVector(args, "amount", Vector3.zero);
		target.transform.position = target.transform.position + target.transform.rotation * amount;
	}

	// ScaleTo: "scale" (Vector3 or Transform) or x/y/z, onto localScale.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = GetVector(args, "scale", target.transform.localScale);
	}

	// ScaleFrom tweens from the given scale back to the current one, so it ends where it began.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
	}

	public static void ScaleUpdate(GameObject target, Vector3 scale, float time)
	{
		target.transform.localScale = scale;
	}

	// RotateTo: "rotation" (Vector3 or Transform) or x/y/z in degrees; "islocal" sets
	// localEulerAngles.
	public static void RotateTo(GameObject target, Hashtable args)
	{
		bool local = GetBool(args, "islocal");
		Vector3 from = local ? target.transform.localEulerAngles : target.transform.eulerAngles;
		Vector3 to = GetVector(args, "rotation", from);
		if (local)
		{
			target.transform.localEulerAngles = to;
		}
		else
		{
			target.transform.eulerAngles = to;
		}
	}

	// RotateBy: "amount" or x/y/z in whole turns (times 360 degrees), in the object's own axes.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Vector3 amount = GetVector(args, "amount", Vector3.zero) * 360f;
		target.transform.localEulerAngles = target.transform.localEulerAngles + amount;
	}

	// FadeTo: alpha ("alpha" or "a") onto renderer.material.color, and onto the children's unless
	// "includechildren" is false.
	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = GetFloat(args, "alpha", GetFloat(args, "a", 0));
		bool children = !Has(args, "includechildren") || GetBool(args, "includechildren");
		Fade(target.transform, alpha, children);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Fade(target.transform, alpha, true);
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
	}

	// Tweens end as they start, so nothing is left running to stop.
	public static void Stop(GameObject target)
	{
	}

	public static void Stop(GameObject target, bool includechildren)
	{
	}

	private static void Fade(Transform t, float alpha, bool children)
	{
		Material m = t.renderer.material;
		Color c = m.color;
		m.color = new Color(c.r, c.g, c.b, alpha);
		if (children)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Fade(t.GetChild(i), alpha, true);
			}
		}
	}

	private static bool Has(Hashtable args, string key)
	{
		return Get(args, key) != null;
	}

	private static object Get(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
		{
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase))
			{
				return e.Value;
			}
		}
		return null;
	}

	private static bool GetBool(Hashtable args, string key)
	{
		object v = Get(args, key);
		return v != null && Convert.ToBoolean(v);
	}

	private static float GetFloat(Hashtable args, string key, float orElse)
	{
		object v = Get(args, key);
		return v == null ? orElse : Convert.ToSingle(v);
	}

	// The whole vector under key, or else orElse with the x/y/z keys given replacing its parts.
	private static Vector3 GetVector(Hashtable args, string key, Vector3 orElse)
	{
		object v = Get(args, key);
		if (v is Vector3)
		{
			return (Vector3)v;
		}
		if (v is Transform)
		{
			Transform t = (Transform)v;
			return key == "position" ? t.position : key == "rotation" ? t.eulerAngles : t.localScale;
		}
		return new Vector3(GetFloat(args, "x", orElse.x), GetFloat(args, "y", orElse.y), GetFloat(args, "z", orElse.z));
	}
}
