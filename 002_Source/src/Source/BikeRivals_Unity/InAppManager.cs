/// <summary>
/// Holds one shared instance, created at load, with no behaviour.
/// </summary>
public class InAppManager
{
	private static InAppManager instance = new InAppManager();

	public static InAppManager sharedInAppManager() { return instance; }
}
