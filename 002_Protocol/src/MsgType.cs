/// <summary>
/// Kinds of mail message.
/// </summary>
public enum MsgType
{
	Normal,
}
