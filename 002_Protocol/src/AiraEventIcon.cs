/// <summary>
/// The limited sale icon: opens the sale popup, which it keeps up to date while the icon lives.
/// Hidden while the player has chosen not to see the sale again.
/// </summary>
public class AiraEventIcon : EventIcon
{
	private PopupLimitedSale _popupLimitedSale = null;

	/// <summary>
	/// An open popup is drawn again, so a finished purchase shows the new remaining count.
	/// </summary>
	public void Active(PopupLimitedSale popupLimitedSale)
	{
		_popupLimitedSale = popupLimitedSale;
		_go.SetActive(!OptionConfig.GetRejectionLimitedSale());

		if (_popupLimitedSale.IsActive())
		{
			_popupLimitedSale.Active(this);
		}
	}

	public void Deactive()
	{
		_go.SetActive(false);
	}

	public override void Uninit()
	{
		_popupLimitedSale = null;
		base.Uninit();
	}

	public void Update()
	{
		if (_popupLimitedSale != null)
		{
			_popupLimitedSale.Update();
		}
	}
}
