/// <summary>
/// Credential setup call with an empty body.
/// </summary>
public class WebHandler
{
	public static void InitCredentials() {}
}
