using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzScratch8
{
	readonly ITestOutputHelper o;
	public ZzScratch8 (ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch ()
	{
		GameHost.StartLevel1 ();
		Engine.Drag (300, 300, 497, 505);
		Engine.Tap ("pause");
		Engine.RunSeconds (0.5f);
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1);
		GameObject z = GameObject.FindWithTag ("Zombie");
		o.WriteLine ("zombie " + (z == null ? "none" : z.name + " " + z.transform.position + " v " + z.GetComponent<scr_Zombi> ().SleepVelocity + " sleeping " + z.rigidbody.IsSleeping ()));
		o.WriteLine ("pause " + (GameObject.Find ("pause(Clone)") != null) + " PA " + scr_MC_Play.Pause_active + " at " + scr_CannonMove.allowTouch);
		Engine.Tap ("btn_resume");
		Engine.RunSeconds (1);
		o.WriteLine ("pause " + (GameObject.Find ("pause(Clone)") != null) + " PA " + scr_MC_Play.Pause_active + " at " + scr_CannonMove.allowTouch);
		z = GameObject.FindWithTag ("Zombie");
		o.WriteLine ("zombie " + (z == null ? "none" : z.name + " " + z.transform.position + " v " + z.rigidbody.velocity));
		for (int i = 0; i < 12; i++) { Engine.RunSeconds (0.25f); z = GameObject.FindWithTag ("Zombie"); o.WriteLine (Time.time + " zombie " + (z == null ? "none" : z.name + " " + z.transform.position + " v " + (z.rigidbody == null ? "-" : z.rigidbody.velocity.ToString())) + " target " + scr_MC_Play.zombiTarget); }
		foreach (string l in Engine.Lines.GetRange (Engine.Lines.Count - 10, 10)) o.WriteLine (l);
	}
}
