/// <summary>
/// The state of the on-screen pedals.
/// </summary>
public class ControlMobileUI
{
	public static bool throttleInputUI, brakeInputUI, ReverseInput;
}
