/// <summary>
/// Maps the hero class names onto BattleSetting class types, whose names differ.
/// </summary>
public class BattleDefine
{
	public enum HeroClass
	{
		Knight = BattleSetting.kClassType_Warrior,
		Warrior = BattleSetting.kClassType_Specialist,
		Wizard = BattleSetting.kClassType_Magician,
		Priest = BattleSetting.kClassType_Supporter,
	}
}
