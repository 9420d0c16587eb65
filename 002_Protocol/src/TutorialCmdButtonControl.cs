/// <summary>
/// A tutorial command that leaves only the tutorial's own buttons working.
/// </summary>
public class TutorialCmdButtonControl
{
}
