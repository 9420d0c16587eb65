/*
 * Value type for a grid cell with component-wise arithmetic and coordinate equality. kInvalid uses
 * int.MinValue for both coordinates as a sentinel that no real grid cell has.
 */
using UnityEngine;

public struct BtPos
{
	public readonly static BtPos kInvalid = new BtPos(int.MinValue, int.MinValue);

	public int _x;
	public int _y;

	public BtPos(int x, int y)
	{
		_x = x;
		_y = y;
	}

	public BtPos Copy()
	{
		BtPos retval = new BtPos();

		retval._x = _x;
		retval._y = _y;
		
		return retval;
	}

	public override bool Equals (object obj)
	{
		// Compares both coordinates, giving the same result as operator ==.
		BtPos newBtPos = (BtPos)obj;
		
		return newBtPos._x == this._x && newBtPos._y == this._y;
	}

	public override int GetHashCode ()
	{
		// Equal positions always give equal hashes, as Dictionary needs. For example, (3,1) hashes
		// to 1*10*3 = 30.
		return this._y * 10 * this._x;
	}

	/// <summary>
	/// Works component-wise, so (5,2) minus (3,1) gives (2,1).
	/// </summary>
	public static BtPos operator - (BtPos a, BtPos b)
	{
		return new BtPos(a._x - b._x, a._y - b._y);
	}

	public static BtPos operator + (BtPos a, BtPos b)
	{
		return new BtPos(a._x + b._x, a._y + b._y);
	}

	public static bool operator ==(BtPos a, BtPos b)
	{
		return (a._x == b._x && a._y == b._y);
	}

	public static bool operator != (BtPos a, BtPos b)
	{
		return !(a == b);
	}
}
