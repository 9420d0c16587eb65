/// <summary>
/// Hero class codes of the db_hero "class" column: 1 and 2 fight with sp, 3 and 4 with mp.
/// </summary>
public class McrData
{
	public const int kClassType_Warrior = BattleSetting.kClassType_Warrior;
	public const int kClassType_Thief = BattleSetting.kClassType_Specialist;
	public const int kClassType_Wizard = BattleSetting.kClassType_Magician;
	public const int kClassType_Supporter = BattleSetting.kClassType_Supporter;
}
