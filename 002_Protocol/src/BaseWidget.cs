/// <summary>
/// Abstract base whose virtual Uninit lets widgets release held references.
/// </summary>
public abstract class BaseWidget
{
	protected BaseWidget()
	{
	}

	public virtual void Uninit()
	{
	}
}
