/*
 * Data pair holding a zombie count for one level id.
 */
using UnityEngine;

public class zombie_count {
	
	public int level_id;
	public int zombieCount;
	
	public zombie_count() {
	}
	
	public zombie_count(int _level_id, int _zombieCount) {
		level_id = _level_id;
		zombieCount = _zombieCount;
	}

}
