/// <summary>
/// Hero class codes of the db_hero "class" column: 1 and 2 fight with sp, 3 and 4 with mp.
/// </summary>
public class McrData
{
	public const int kClassType_Warrior = 1;
	public const int kClassType_Thief = 2;
	public const int kClassType_Wizard = 3;
	public const int kClassType_Supporter = 4;
}
