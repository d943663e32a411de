/// <summary>
/// Static player count read by MakeLevel and ScoreControl at Start.
/// </summary>
public class GlobalVars {

	public static int numPlayers = 2;
}
