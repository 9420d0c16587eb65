using UnityEngine;

/// <summary>
/// An icon of a result prize: Init gives it its object, Draw shows the prize in it.
/// </summary>
public abstract class ResultPrizeIcon
{
	protected GameObject _go;

	public void Init(GameObject go)
	{
		_go = go;
	}

	public abstract void Draw(CommonPrize prize);
}
