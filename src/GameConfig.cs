/// <summary>
/// Settings fixed for this build of the game.
/// </summary>
public static class GameConfig
{
	/// <summary>
	/// The language used when neither the player nor the server names one the game maps.
	/// </summary>
	public static string GetDefaultLanguage()
	{
		return "English";
	}
}
