using UnityEngine;

/// <summary>
/// One row of levelPowers: a power offered on the power screen of a level.
/// </summary>
public class Power {
	
	public int power_id;
	public float power_price;
	public int power_unit;			// 1 coins, 2 gems
	
	/// <summary>
	/// Takes the columns powerId, qty, price, unit, gamePrice, gameUnit in that order.
	/// </summary>
	public Power(int _power_id, int _power_qty, float _power_price, int _power_unit, int _power_gamePrice, int _power_gameUnit) {
		power_id = _power_id;
		power_price = _power_price;
		power_unit = _power_unit;
	}

}
