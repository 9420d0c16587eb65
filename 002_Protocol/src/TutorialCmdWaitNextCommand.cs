/// <summary>
/// A tutorial command that holds input until the next command.
/// </summary>
public class TutorialCmdWaitNextCommand
{
}
