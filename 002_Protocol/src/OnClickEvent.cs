/// <summary>
/// Called with an event icon's index when the icon is clicked.
/// </summary>
public delegate void OnClickEvent(int index);
