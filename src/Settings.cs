/// <summary>
/// Build settings: whether the scripts write their debug lines.
/// </summary>
public class Settings
{
	public static bool log = true;
}
