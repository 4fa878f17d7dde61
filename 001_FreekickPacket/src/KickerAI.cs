/// <summary>
/// The main athlete's AI. The kicker is moved by the game states and the player's input, so it
/// only idles.
/// </summary>
public class KickerAI : AI
{
	public KickerAI()
	{
	}
}
