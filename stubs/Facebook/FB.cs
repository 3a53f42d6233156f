// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service: plain. Init completes at once, nobody
// is ever logged in (no access token), a login or a share answers "cancelled". EngineHost.Reset makes it
// uninitialised again.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	/// <summary>The answer every login and share gets here: cancelled, no error.</summary>
	internal sealed class CancelledResult : ILoginResult, IShareResult
	{
		public string Error
		{
			get { return null; }
		}

		public bool Cancelled
		{
			get { return true; }
		}

		public string RawResult
		{
			get { return "{\"cancelled\":true}"; }
		}

		public AccessToken AccessToken
		{
			get { return null; }
		}

		public string PostId
		{
			get { return null; }
		}

		public override string ToString()
		{
			return RawResult;
		}
	}

	public class AccessToken
	{
		/// <summary>Always null: nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}

		public string TokenString { get; private set; }

		public string UserId { get; private set; }
	}

	public static class FB
	{
		static bool s_initialized;

		public static bool IsInitialized
		{
			get { return s_initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		/// <summary>Completes at once: IsInitialized becomes true and onInitComplete is called.</summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			s_initialized = true;
			// A fresh "process" (EngineHost.Reset) starts uninitialised again.
			UnityEngine.EngineHost.onReset -= OnReset;
			UnityEngine.EngineHost.onReset += OnReset;
			if (onInitComplete != null)
				onInitComplete();
		}

		static void OnReset()
		{
			s_initialized = false;
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new CancelledResult());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new CancelledResult());
		}

		public static void LogOut()
		{
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
			string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
				callback(new CancelledResult());
		}
	}
}
