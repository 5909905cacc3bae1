using UnityEngine;
using System.Collections;

/// <summary>
/// The cannon of a level: a drag turns it toward the touch and sets the power from the drag's
/// length; the release fires a zombie. Also holds the touch gates, the zombies left and the state
/// of the powers.
/// </summary>
public class scr_CannonMove : MonoBehaviour {
	
	public static int allowTouch = 1;
	public static int allowCannonMove = 1;
	public static int TotalZombies = 0;
	public static int ZPUSED = -1;					// zombie-pack zombies left; -1 pack not in use
	public static int TOTALKILLEDZOMBIE = 0;
	public static float levelStartTime = 0f;
	
	// Powers: -1 not offered, 0 offered, -2 bought, -3 free, 1 ready (ghost, ttr, skip).
	public static int magnet_power = -1;
	public static int sticky_power = 10;
	public static int trj_power = -1;
	public static int ttr_power = -1;
	public static int ghost_power = -1;
	public static int skip_power = -1;
	public static int flurry_Ghost = 0;
	public static int flurry_TTR = 0;
	
	// The next shot is a ghost zombie (set by the HUD's ghost button).
	public static bool fireGhost = false;
	
	private bool aiming = false;
	private float power = 0;
	private bool zombieFired = false;
	
	void Start () {
		TOTALKILLEDZOMBIE = PlayerPrefs.GetInt("TotalKilledZombie", 0);
	}
	
	void Update () {
		if (scr_MC_Play.game_mode != 1) {
			return;
		}
		if (zombieFired) {
			checkOutOfZombies();
		}
		if (allowTouch != 1 || scr_MC_Play.Pause_active != 0 || Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		// A touch on a HUD button is the button's, not the cannon's.
		RaycastHit hit;
		if (touch.phase == TouchPhase.Began && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit) && hit.transform.tag == "GUI_Button") {
			return;
		}
		Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
		if (touch.phase == TouchPhase.Began) {
			aiming = true;
			// The finger's drag effect, gone when the touch ends.
			GameObject hand = new GameObject("ZombieHand");
			hand.transform.position = new Vector3(point.x, point.y, -2);
			hand.AddComponent<scr_ZombieHand>();
		}
		if (!aiming) {
			return;
		}
		if (allowCannonMove == 1) {
			// Turns toward the touch; the farther the drag, the stronger the shot.
			float angle = Mathf.Atan2(point.y - transform.position.y, point.x - transform.position.x) * Mathf.Rad2Deg;
			transform.localEulerAngles = new Vector3(0, 0, angle);
			power = Mathf.Clamp(Vector3.Distance(new Vector3(point.x, point.y, 0), new Vector3(transform.position.x, transform.position.y, 0)) * 1.2f, 4f, 16f);
			GameObject aim = GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("p_aim").gameObject;
			aim.transform.position = new Vector3(point.x, point.y, aim.transform.position.z);
			if (trj_power <= -2) {
				showTrajectory();
			}
		}
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			aiming = false;
			if (power > 0) {
				fire();
			}
		}
	}
	
	/// <summary>
	/// Fires one zombie of an unlocked type (or the ghost) from the muzzle; it takes one of the
	/// cannon's zombies, or of the zombie pack once those are gone.
	/// </summary>
	void fire () {
		if (TotalZombies > 0) {
			TotalZombies--;
		} else if (ZPUSED > 0) {
			ZPUSED--;
		} else {
			return;
		}
		GameObject zombie = (GameObject) Instantiate(Resources.Load("Zombies/Zombie"));
		if (fireGhost) {
			fireGhost = false;
			zombie.name = "ZombieGhost";
			zombie.AddComponent<scr_ZombieGhost>();
			flurry_Ghost = -2;
		} else {
			zombie.name = "Zombie" + Random.Range(1, PlayerPrefs.GetInt("zombie_unlocked", 0) + 2);
		}
		zombie.transform.position = transform.position + transform.right * 1.2f;
		zombie.transform.eulerAngles = transform.eulerAngles;
		foreach (Rigidbody body in zombie.GetComponentsInChildren<Rigidbody>()) {
			body.AddRelativeForce(new Vector3(power, 0, 0), ForceMode.Impulse);
		}
		zombie.SendMessage("startZombieCoroutine");
		zombieFired = true;
		power = 0;
		scr_MC_Play.playCommonSounds(1, 1);
		updateZombieCount();
	}
	
	void updateZombieCount () {
		tk2dTextMesh txtMZombiCount = GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
		txtMZombiCount.text = TotalZombies.ToString();
		txtMZombiCount.Commit();
		if (TotalZombies == 0) {
			GameObject.Find("p_HeadAlone").renderer.enabled = false;
		}
		if (ZPUSED >= 0) {
			tk2dTextMesh txtZP = GameObject.Find("btnzombiePack").transform.FindChild("txtZPZombies").GetComponent<tk2dTextMesh>();
			txtZP.text = ZPUSED.ToString();
			txtZP.Commit();
		}
	}
	
	/// <summary>
	/// With no zombie left to fire and targets left, the level fails once the last zombie in
	/// flight is gone.
	/// </summary>
	void checkOutOfZombies () {
		if (TotalZombies > 0 || ZPUSED > 0 || scr_MC_Play.zombiTarget <= 0 || skip_power == -2 || scr_MC_Play.Pause_active != 0) {
			return;
		}
		if (GameObject.FindWithTag("Zombie") != null) {
			return;
		}
		zombieFired = false;
		allowTouch = 0;
		PlayerPrefs.SetInt("TotalKilledZombie", TOTALKILLEDZOMBIE);
		scr_MC_Play.zombiTarget = -1;
		Instantiate(Resources.Load("prefab/level_failed"));
	}
	
	/// <summary>
	/// The trajectory boost: the path a zombie fired now would take, as dots.
	/// </summary>
	void showTrajectory () {
		Vector3 velocity = transform.right * power;
		Vector3 position = transform.position + transform.right * 1.2f;
		GameObject path = GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("p_trajectory").gameObject;
		foreach (Transform dot in path.transform) {
			velocity += Physics.gravity * 0.1f;
			position += velocity * 0.1f;
			dot.position = new Vector3(position.x, position.y, dot.position.z);
		}
	}
}
