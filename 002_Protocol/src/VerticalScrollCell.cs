using UnityEngine;

/// <summary>
/// A cell of a VerticalScroll list: its size and gap place it, Pos is where the list put it.
/// </summary>
public abstract class VerticalScrollCell
{
	public float width = 0.0f;
	public float height = 0.0f;
	public Vector3 Gap = Vector3.zero;

	/// <summary>
	/// Set by a cell that is to be taken out on the list's next AutoDelete.
	/// </summary>
	public bool _isDelete = false;

	private bool _isActive = false;
	private int _index = -1;
	private object _data = null;

	public virtual int Index
	{
		get { return _index; }
		set { _index = value; }
	}

	public virtual object Data
	{
		get { return _data; }
		set { _data = value; }
	}

	public Vector3 Pos { get; set; }

	public abstract GameObject GetGameObject();

	public bool IsActive()
	{
		return _isActive;
	}

	public virtual void Active()
	{
		_isActive = true;
	}

	public virtual void Deactive()
	{
		_isActive = false;
	}

	public virtual void Uninit()
	{
		_isActive = false;
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
	}

	/// <summary>
	/// Redraws the cell from its data.
	/// </summary>
	public virtual void ReflashData()
	{
	}

	// Cells destroy their objects as the engine's components do.
	protected static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}
}
