/// <summary>
/// One stage of the expedition and the monster team (ExpeditionEnemy members) that holds it.
/// </summary>
public class ExpeditionStage
{
	public int Id { get; set; }
	public TeamData.Team Team { get; set; }

	public ExpeditionStage()
	{
		Team = new TeamData.Team();
	}
}
