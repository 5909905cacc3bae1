// Stand-in for the Unity 4 engine (UnityEngine): the engine components and assets the game
// touches. Nothing is drawn or heard: art components keep their state, the camera maps screen
// points to the world, colliders and bodies take part in the stand-in physics (Engine.Physics).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		int playFrame = -1;
		bool playing;

		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		/// <summary>
		/// A clip without loop counts as playing only during the frame in which Play was called,
		/// since playFrame must equal Time.frameCount, whereas Unity reports it as playing for the
		/// clip's length.
		/// </summary>
		public bool isPlaying { get { return playing && (loop || playFrame == Time.frameCount); } }

		public void Play ()
		{
			playing = true;
			playFrame = Time.frameCount;
		}

		public void Stop () { playing = false; }

		/// <summary>
		/// Both PlayOneShot overloads ignore their arguments and change nothing, not even
		/// isPlaying, where Unity plays the clip once.
		/// </summary>
		public void PlayOneShot (AudioClip clip) { }
		public void PlayOneShot (AudioClip clip, float volumeScale) { }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class TextAsset : Object
	{
		internal byte[] data;

		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString (data).TrimStart ('\uFEFF'); } }
		public override string ToString () { return text; }
	}

	public class Material : Object
	{
		Texture texture;
		internal Renderer owner;

		public Color color = Color.white;

		// A picture the player sees change is printed: "image <path>: <texture>".
		public Texture mainTexture {
			get { return texture; }
			set {
				if (owner != null && owner.gameObject.inScene && !ReferenceEquals (texture, value))
					Engine.Print ("image " + Engine.PathOf (owner.gameObject) + ": " + (ReferenceEquals (value, null) ? "none" : value.name));
				texture = value;
			}
		}

		/// <summary>
		/// SetColor and SetTextureOffset ignore their arguments and change nothing, not even the
		/// color field, where Unity sets the named shader property.
		/// </summary>
		public void SetColor (string propertyName, Color c) { }
		public void SetTextureOffset (string propertyName, Vector2 offset) { }
		internal Material Copy () { return (Material)MemberwiseClone (); }
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled = true;
		public Material material { get { return mat ?? (mat = new Material { owner = this }); } }
		public bool isVisible { get; internal set; }

		internal override void OnCloned ()
		{
			if (mat != null) {
				mat = mat.Copy ();
				mat.owner = this;
			}
		}
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Always gives true and plays nothing, whereas Unity's Animation.Play gives false when
		/// there is no clip to play.
		/// </summary>
		public bool Play () { return true; }
		public void Stop () { }
	}

	public class GUISkin : Object
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return Engine.BodyOf (this); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class CharacterJoint : Component
	{
	}

	public enum ForceMode
	{
		Impulse
	}

	public class Rigidbody : Component
	{
		internal bool sleeping;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		public Vector3 centerOfMass;

		// The game pushes only with ForceMode.Impulse.
		public void AddForce (Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			sleeping = false;
			// Every ForceMode is applied as an impulse: a force of (0,10,0) on a mass of 2 adds
			// (0,5,0) to velocity at once, where Unity's other modes scale by time or ignore mass.
			velocity += force / mass;
		}

		public void AddRelativeForce (Vector3 force, ForceMode mode) { AddForce (transform.rotation * force, mode); }
		// A continuous torque, the unit inertia taken as the mass.
		public void AddTorque (float x, float y, float z) { if (!isKinematic) angularVelocity += new Vector3 (x, y, z) * (Time.fixedDeltaTime / mass); }
		public void Sleep () { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp () { sleeping = false; }
		public bool IsSleeping () { return sleeping; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impactForceSum { get; internal set; }
	}

	// An orthographic camera over a fixed screen: world (0,0) at the screen's centre for a camera
	// at the origin, orthographicSize world units from the centre to the top edge.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main { get { return Engine.MainCamera (); } }
		public static Camera mainCamera { get { return main; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// The camera's rotation is ignored and p.z is simply added to the camera's z, unlike
		/// Unity. For example, on an 800 by 480 screen with size 5 and the camera at the origin,
		/// (800,240) gives x = (1*2-1)*5*800/480 ≈ 8.33 and y = 0.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3 (c.x + (p.x / Screen.width * 2 - 1) * halfW, c.y + (p.y / Screen.height * 2 - 1) * halfH, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 w)
		{
			Vector3 c = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3 (((w.x - c.x) / halfW + 1) / 2 * Screen.width, ((w.y - c.y) / halfH + 1) / 2 * Screen.height, w.z - c.z);
		}

		public Ray ScreenPointToRay (Vector3 p)
		{
			// The ray always points along +z and carries a target taken from Input.TargetAt, a
			// field that Unity's Ray does not have.
			Ray r = new Ray (ScreenToWorldPoint (p), Vector3.forward);
			r.target = Input.TargetAt (p);
			return r;
		}

		internal bool Sees (Vector3 w)
		{
			Vector3 s = WorldToScreenPoint (w);
			return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
		}
	}
}
