// Stand-in for the game's spawn pool plug-in (PoolManager.Spawn and the PoolObject marker).
// Spawn instantiates Resources/Pool/<name>.prefab and names the instance "<name>(Clone)<n>", where n
// is the lowest number from 0 that no living instance of that name holds: the code looks up the
// one on screen as "0_energy_popup(Clone)0" and "LevelComplete-new Best(Clone)0", and a destroyed
// instance frees its number. Without the prefab (missing art) the instance is a blank GameObject.
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
	private static readonly Dictionary<string, List<GameObject>> spawned = new Dictionary<string, List<GameObject>>();

	public static GameObject Spawn(string name)
	{
		List<GameObject> live;
		if (!spawned.TryGetValue(name, out live))
		{
			live = new List<GameObject>();
			spawned.Add(name, live);
		}
		live.RemoveAll(go => go == null);
		int n = 0;
		while (live.Exists(go => go.name == name + "(Clone)" + n))
		{
			n++;
		}

		string instanceName = name + "(Clone)" + n;
		Object prefab = Resources.Load("Pool/" + name);
		GameObject instance = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject(instanceName);
		instance.name = instanceName;
		instance.SetActive(true);
		live.Add(instance);
		return instance;
	}
}

// Marks an object as belonging to the pool; the game removes it to take an object out of the pool.
public class PoolObject : MonoBehaviour
{
}
