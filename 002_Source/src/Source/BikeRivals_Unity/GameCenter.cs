/// <summary>
/// Single shared instance whose calls do nothing; it always reports Game Center unavailable.
/// </summary>
public class GameCenter
{
	private static GameCenter instance = new GameCenter();

	public static GameCenter sharedInstance() { return instance; }

	public void showAchievements() {}
	public void authenticateLocalUser() {}
	public bool gameCenterAvailable() { return false; }
}
