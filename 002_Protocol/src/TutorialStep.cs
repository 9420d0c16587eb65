/// <summary>
/// The out-game tutorial steps the server keeps (tutorial_info state); CompleteGame and later mean
/// the tutorial is over.
/// </summary>
public enum TutorialStep
{
	Start,
	Camp,
	Hero,
	Dungeon,
	Picture,
	CompleteGame,
}
