// Stand-in for Unity Ads (UnityEngine.Advertisements), ads: plain. Never initialized, no ad is ever ready, and Show
// answers ShowResult.Failed at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}

	public static class Advertisement
	{
		public enum DebugLevel
		{
			NONE = 0,
			ERROR = 1,
			WARNING = 2,
			INFO = 4,
			DEBUG = 8
		}

		public static DebugLevel debugLevel { get; set; }

		public static bool isInitialized
		{
			get { return false; }
		}

		public static bool isSupported
		{
			get { return false; }
		}

		public static bool IsReady()
		{
			return false;
		}

		public static bool IsReady(string zoneId)
		{
			return false;
		}

		/// <summary>No ad is shown: options.resultCallback gets ShowResult.Failed at once.</summary>
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}
}
