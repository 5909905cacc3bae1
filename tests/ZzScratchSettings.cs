using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ZzScratchSettings
{
	static List<string> Dump ()
	{
		var l = new List<string> ();
		foreach (Type t in typeof (s_mainCamera).Assembly.GetTypes ())
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && (f.FieldType.IsPrimitive || f.FieldType == typeof (string)))
					l.Add (t.Name + "." + f.Name + "=" + f.GetValue (null));
		return l;
	}

	[Fact]
	public void Scratch ()
	{
		GameHost.Start ();
		var a = Dump ();
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("resetBtn");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_yes");
		Engine.RunSeconds (6);
		var b = Dump ();
		File.WriteAllLines ("/tmp/zlscratch.txt", a.Zip (b, (x, y) => x == y ? null : x + "   ->   " + y).Where (s => s != null));
	}
}
