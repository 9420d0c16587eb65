/// <summary>
/// Shared enums of the UI.
/// </summary>
public class EnumCollection
{
	/// <summary>
	/// UI layers by panel.
	/// </summary>
	public enum PanelName
	{
		PopUpPanel = Pj1.kPopupUiLayerIdx,
	}
}
