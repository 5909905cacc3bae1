using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
	[Fact]
	public void Scratch ()
	{
		GameHost.Start ();
		GameHost.Int ("UPDATE levelInfo SET status = 1, totalStar = 3, levelScore = 1000 WHERE id < 20");
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id = 20");
		PlayerPrefs.SetInt ("last_unlocked_level", 20);
		PlayerPrefs.SetInt ("last_played_level", 20);
		for (int i = 1; i <= 6; i++) PlayerPrefs.SetInt ("power_" + i + "_unlocked", 1);
		string data = Engine.DataFolder;
		PlayerPrefs.Save ();
		GameHost.Start (data);
		int n = Engine.Lines.Count;
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_20");
		Engine.RunSeconds (1);
		Engine.Lines.Add("---- play");
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("btnPowSKIP");
		Engine.RunSeconds (1);
		Engine.Lines.Add("---- skip " + scr_CannonMove.skip_power + " " + scr_MC_Play.Pause_active + " " + scr_CannonMove.allowTouch);
		Engine.Tap ("btnPowSKIP");
		Engine.RunSeconds (6);
		Engine.Lines.Add("---- next");
		Engine.Tap ("btn_next");
		Engine.RunSeconds (3);
		Engine.Lines.Add("---- ok");
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (8);
		Engine.Lines.Add("---- " + PlayerPrefs.GetInt("episod_2_status") + " " + GameHost.Int("SELECT status FROM levelInfo WHERE id = 21"));
		System.IO.File.WriteAllLines ("/tmp/h7/scratch.txt", Engine.Lines.Skip (n));
	}
}
