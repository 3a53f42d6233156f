using System.Collections.Generic;

/// <summary>
/// The story lines that StoryPage falls back on when the asset bundle has no story table. Each
/// line reads "name:text:sprite". The lines themselves are not part of this code, so the list
/// is empty and the story page closes at once.
/// </summary>
public static class StoryLocalization
{
	private static string _language = "English";

	public static string language
	{
		get { return _language; }
		set { _language = value; }
	}

	/// <summary>
	/// The lines of the current language whose keys contain keyPart, in key order.
	/// </summary>
	public static List<string> GetStoryListString(string keyPart)
	{
		return new List<string>();
	}
}
