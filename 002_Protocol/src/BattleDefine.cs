public class BattleDefine
{
	public enum HeroClass
	{
		Knight = 1,
		Warrior = 2,
		Wizard = 3,
		Priest = 4,
	}
}
