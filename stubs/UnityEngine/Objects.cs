// Stand-in for the Unity 4 engine (UnityEngine): objects, game objects, components and the
// Transform hierarchy, with Unity 4's shorthands (audio, rigidbody, renderer, collider, animation,
// active, SetActiveRecursively, FindChild) and Unity's null for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name {
			get { return this is Component ? ((Component)this).gameObject.objectName : objectName; }
			set {
				if (this is Component)
					((Component)this).gameObject.objectName = value;
				else
					objectName = value;
			}
		}

		internal static bool Alive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool la = Alive (a), lb = Alive (b);
			if (!la || !lb)
				return !la && !lb;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return Alive (o); }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && !Alive (this); }
		public override int GetHashCode () { return base.GetHashCode (); }
		public override string ToString () { return objectName + " (" + GetType ().Name + ")"; }

		public static Object Instantiate (Object original)
		{
			return Engine.Instantiate (original);
		}

		public static void Destroy (Object obj)
		{
			Engine.Destroy (obj, 0);
		}

		public static void Destroy (Object obj, float t)
		{
			Engine.Destroy (obj, t);
		}

		public static Object FindObjectOfType (Type type)
		{
			return FindObjectsOfType (type).FirstOrDefault ();
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			var found = new List<Object> ();
			foreach (GameObject go in Engine.SceneObjects ()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType (go))
					found.Add (go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType (c) && !c.destroyed)
						found.Add (c);
			}
			// As in Unity, the array is of the type asked for, so "as GameObject[]" works.
			Object[] typed = (Object[])Array.CreateInstance (type, found.Count);
			found.CopyTo (typed);
			return typed;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public AudioSource audio { get { return owner.audio; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }
		public bool active { get { return owner.active; } set { owner.active = value; } }
		public T GetComponent<T> () where T : Component { return owner.GetComponent<T> (); }
		public Component GetComponent (string type) { return owner.GetComponent (type); }
		public T[] GetComponents<T> () where T : Component { return owner.GetComponents<T> (); }
		public T[] GetComponentsInChildren<T> () where T : Component { return owner.GetComponentsInChildren<T> (); }
		public void SendMessage (string methodName) { owner.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }
		public void SendMessage (string methodName, SendMessageOptions options) { owner.SendMessage (methodName, options); }

		// Called on a copy made by Instantiate, before it is attached to its new object.
		internal virtual void OnCloned ()
		{
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				Engine.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print (object message)
		{
			Debug.Log (message);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return Engine.StartCoroutine (this, methodName, null, false);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			return Engine.StartCoroutine (this, methodName, value, true);
		}

		public void StopCoroutine (string methodName)
		{
			Engine.StopCoroutines (this, methodName);
		}

		public void StopAllCoroutines ()
		{
			Engine.StopCoroutines (this, null);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfFlag = true;
		// False for prefab templates that Resources.Load hands out: they get no messages.
		internal bool inScene;
		// Set by the "complete" token: the file lists every child of this tree.
		internal bool complete;
		Transform trans;

		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) : this (name, true) { }

		internal GameObject (string name, bool addToScene)
		{
			this.name = name;
			trans = new Transform ();
			trans.owner = this;
			components.Add (trans);
			if (addToScene) {
				inScene = true;
				Engine.AddRoot (this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return trans; } }
		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfFlag)
					return false;
				Transform p = trans.parent;
				return ReferenceEquals (p, null) || p.gameObject.activeInHierarchy;
			}
		}

		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }

		public void SetActive (bool value)
		{
			if (activeSelfFlag != value)
				Engine.ChangeActive (this, () => activeSelfFlag = value);
		}

		public void SetActiveRecursively (bool state)
		{
			Engine.ChangeActive (this, () => SetFlagRecursively (this, state));
		}

		static void SetFlagRecursively (GameObject go, bool state)
		{
			go.activeSelfFlag = state;
			foreach (Transform t in go.trans.children.ToArray ())
				SetFlagRecursively (t.gameObject, state);
		}

		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public Rigidbody rigidbody { get { return Engine.Existing<Rigidbody> (this); } }
		public Collider collider { get { return Engine.Existing<Collider> (this); } }

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.owner = this;
			c.name = name;
			components.Add (c);
			Engine.ComponentAdded (c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return (T)GetComponent (typeof(T));
		}

		// Art components an object lacks are added blank; game scripts, colliders and bodies never are.
		public Component GetComponent (Type type)
		{
			Component c = Engine.ExistingComponent (this, type);
			// Where the missing type counts as art, this stub adds a blank component and returns
			// it. Unity's GetComponent never adds a component and gives null instead. The generic
			// GetComponent and the audio, renderer and animation shorthands all come through here,
			// so they behave the same way.
			if (c == null && Engine.IsArt (type) && !destroyed)
				c = AddComponent (type);
			return c;
		}

		public Component GetComponent (string type)
		{
			Type t = Engine.TypeByName (type);
			return t == null ? null : Engine.ExistingComponent (this, t);
		}

		public T[] GetComponents<T> () where T : Component
		{
			return components.Where (c => c is T && !c.destroyed).Cast<T> ().ToArray ();
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			var list = new List<T> ();
			Collect (trans, list);
			return list.ToArray ();
		}

		static void Collect<T> (Transform t, List<T> list) where T : Component
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			list.AddRange (t.gameObject.GetComponents<T> ());
			foreach (Transform c in t.children)
				Collect (c, list);
		}

		public void SendMessage (string methodName) { Engine.SendMessage (this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { Engine.SendMessage (this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { Engine.SendMessage (this, methodName, null, false, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { Engine.SendMessage (this, methodName, value, true, options); }

		public static GameObject Find (string name)
		{
			return Engine.FindActive (name);
		}

		public static GameObject FindWithTag (string tag)
		{
			// Tags are compared as plain strings, with no list of defined tags. An unknown tag
			// gives null here, while Unity throws an exception for a tag that is not defined.
			return Engine.SceneObjects ().FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FindWithTag (tag);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentT;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Transform parent {
			get { return parentT; }
			set { SetParent (value); }
		}

		public void SetParent (Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Reparent (p);
			position = pos;
			rotation = rot;
		}

		// Links a child while a tree is being built, before it is in the scene.
		internal void Attach0 (Transform p)
		{
			parentT = p;
			p.children.Add (this);
		}

		internal void Reparent (Transform p)
		{
			Engine.ChangeActive (gameObject, () => Attach (p));
		}

		void Attach (Transform p)
		{
			if (!ReferenceEquals (parentT, null))
				parentT.children.Remove (this);
			else
				Engine.RemoveRoot (gameObject);
			parentT = p;
			if (!ReferenceEquals (p, null))
				p.children.Add (this);
			else if (gameObject.inScene)
				Engine.AddRoot (gameObject);
			if (!ReferenceEquals (p, null) && p.gameObject.inScene != gameObject.inScene)
				Engine.SetInScene (gameObject, p.gameObject.inScene);
		}

		public Transform root {
			get {
				Transform t = this;
				while (!ReferenceEquals (t.parentT, null))
					t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount () { return children.Count; }

		public Transform GetChild (int index)
		{
			if (index < 0 || index >= children.Count)
				throw new UnityException ("Transform child out of bounds: " + Engine.PathOf (gameObject) + " child " + index);
			return children [index];
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}

		// Finds a child by name or by a path of names; what the scene does not list is missing art
		// and is made blank on first lookup, except names the code instantiates itself.
		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				Transform next = t.children.FirstOrDefault (c => c.name == part && !c.destroyed);
				if (next == null) {
					if (!Engine.MayInvent (part) || Engine.Complete (t))
						return null;
					// Unity's Transform.Find returns null when any name on the path has no
					// matching child. Here a missing part becomes a new placeholder child under t,
					// and the walk goes on from it. This does not happen when Engine.MayInvent
					// rejects the name or the tree is marked complete.
					next = Engine.MakePlaceholder (part, t);
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild (string name) { return Find (name); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.Normalized (); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler (value); } }

		public Vector3 lossyScale {
			get { return ReferenceEquals (parentT, null) ? localScl : Vector3.Scale (parentT.lossyScale, localScl); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals (parentT, null) ? localRot : parentT.rotation * localRot; }
			set { localRot = ReferenceEquals (parentT, null) ? value.Normalized () : Quaternion.Inverse (parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		public Vector3 position {
			get { return ReferenceEquals (parentT, null) ? localPos : parentT.TransformPoint (localPos); }
			set { localPos = ReferenceEquals (parentT, null) ? value : parentT.InverseTransformPoint (value); }
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			return position + rotation * Vector3.Scale (lossyScale, p);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse (rotation) * (p - position);
			return new Vector3 (s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Rotate (float x, float y, float z)
		{
			localRot = localRot * Quaternion.Euler (x, y, z);
		}
	}
}
