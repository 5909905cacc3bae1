using System;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Boots the game as the start does: a data folder, the splash scene, frames until the map is up.
static class GameHost
{
	public static string NewDataFolder ()
	{
		string dir = Path.Combine (Path.GetTempPath (), "zl-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		return dir;
	}

	// The map opens the daily spin wheel when a spin is waiting (a first start has one); unless the
	// test is about the wheel, its close button closes it, leaving the map as it was. A test that
	// needs a known random draw gives the seed.
	public static string Start (string data = null, bool offline = false, bool keepWheel = false, int? seed = null)
	{
		data = data ?? NewDataFolder ();
		Engine.Output = null;
		Engine.Boot (data, offline, seed);
		Engine.LoadScene ("Splash", false);
		Engine.RunSeconds (5);
		if (!keepWheel && Engine.Find ("DailySpin_Root(Clone)") != null) {
			Engine.Tap ("DailySpin_Root(Clone)/btn_Close");
			Engine.RunSeconds (1.5f);
		}
		return data;
	}

	// Level 1 from the map, its aim-and-shoot step tapped away.
	public static void StartLevel1 ()
	{
		GameHost.Start ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
	}

	// A drag from the cannon's side toward the upper middle: the zombie lands on level 1's mine.
	public static void ShootAtTheMine ()
	{
		Engine.Drag (300, 300, 497, 505);
		Engine.RunSeconds (4);
	}

	public static object Scalar (string sql)
	{
		using (var con = new SqliteConnection ("URI=file:" + Application.persistentDataPath + "/newData.db")) {
			con.Open ();
			using (var cmd = con.CreateCommand ()) {
				cmd.CommandText = sql;
				return cmd.ExecuteScalar ();
			}
		}
	}

	public static int Int (string sql)
	{
		return Convert.ToInt32 (Scalar (sql));
	}

	public static T Script<T> (string path) where T : Component
	{
		GameObject go = Engine.Find (path);
		Assert.True (go != null, path + " not found");
		return go.GetComponent<T> ();
	}
}
