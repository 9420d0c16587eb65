/// <summary>
/// Effect ids: FxID is the key FxMgr.PlayFx returns, as kept in the tutorial's emphasis table.
/// </summary>
public class Fx
{
	public struct FxID
	{
		private int _key;

		public static explicit operator FxID(int key)
		{
			FxID fxId;
			fxId._key = key;
			return fxId;
		}

		public static implicit operator int(FxID fxId)
		{
			return fxId._key;
		}
	}
}
