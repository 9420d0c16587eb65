/// <summary>
/// The battle sequence of a dungeon node; _seqIdx is the index of the battle being fought in it.
/// </summary>
public class NeBattleSeq
{
	public static int _seqIdx;
}
