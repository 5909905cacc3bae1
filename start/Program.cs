// The host's part: chooses the data folder, loads the splash scene and runs frames on the
// stand-in engine, reading one command a line from standard input until it ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Boots the game from the command-line options, then turns each line of standard input into one
/// simulated input action followed by half a second of frames.
/// </summary>
static class Program
{
	const string Usage = "commands: tap NAME-or-PATH | drag X1 Y1 X2 Y2 | drag NAME-or-PATH X2 Y2 | back | home | wait SECONDS";

	static int Main (string[] args)
	{
		string data = Path.Combine (Engine.ProjectRoot, "data");
		bool offline = false;
		// An unknown argument, or --data with no value after it, prints the usage and exits with
		// code 2.
		for (int i = 0; i < args.Length; i++) {
			if (args [i] == "--offline")
				offline = true;
			else if (args [i] == "--data" && i + 1 < args.Length)
				data = args [++i];
			else {
				Console.Error.WriteLine ("usage: start.exe [--data FOLDER] [--offline] < commands\n" + Usage);
				return 2;
			}
		}
		Engine.Boot (data, offline);
		Engine.LoadScene ("Splash", false);
		// Five seconds of frames run before the first command is read.
		Engine.RunSeconds (5);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			// Only the first space splits, so "tap Play Button" gives the command "tap" and the
			// name "Play Button".
			string[] w = line.Trim ().Split (new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w [1].Trim () : "";
			switch (w [0]) {
			case "":
				break;
			case "tap":
				Engine.Tap (rest);
				break;
			case "drag":
				string[] a = rest.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				float x1;
				// A first word that is not a number is a name or path: "drag Ball 1.5 2" moves
				// Ball to (1.5, 2).
				if (!float.TryParse (a [0], NumberStyles.Float, CultureInfo.InvariantCulture, out x1)) {
					Engine.Drag (a [0], float.Parse (a [1], CultureInfo.InvariantCulture), float.Parse (a [2], CultureInfo.InvariantCulture));
					break;
				}
				float[] p = Array.ConvertAll (a, s => float.Parse (s, CultureInfo.InvariantCulture));
				Engine.Drag (p [0], p [1], p [2], p [3]);
				break;
			case "back":
				Engine.Back ();
				break;
			case "home":
				Engine.Home ();
				break;
			case "wait":
				Engine.RunSeconds (float.Parse (rest, CultureInfo.InvariantCulture));
				break;
			default:
				Console.Error.WriteLine (Usage);
				break;
			}
			// Blank and unknown lines also get these frames.
			Engine.RunSeconds (0.5f);
		}
		PlayerPrefs.Save ();
		return 0;
	}
}
