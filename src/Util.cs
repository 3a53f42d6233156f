using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using DG.Tweening;

/// <summary>
/// Small helpers shared by the whole game.
/// </summary>
public static class Util
{
	private const string kAppVersion = "1.0.0";
	private const string kBuildVersion = "1";
	private const string kPreviewModelSetupPath = "Prefab/Common/PreviewModelSetup";

	#region Vector and rotation

	/// <summary>
	/// The vector on the ground plane: y set to 0.
	/// </summary>
	public static Vector3 GetHPosition(this Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	/// <summary>
	/// True when any component of the rotation is NaN.
	/// </summary>
	public static bool IsNaN(Quaternion q)
	{
		return float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w);
	}

	#endregion

	#region Objects

	/// <summary>
	/// The nearest T on go or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}

		Transform t = go.transform;
		while (t != null)
		{
			T[] components = t.GetComponents<T>();
			if (components != null && components.Length > 0)
			{
				return components[0];
			}
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// Puts t and everything under it on the named layer.
	/// </summary>
	public static void ChangeLayersRecursively(Transform t, string layerName)
	{
		t.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in t)
		{
			ChangeLayersRecursively(child, layerName);
		}
	}

	/// <summary>
	/// Makes a 3D preview rig on the "Preview" layer showing footballerData. The caller destroys
	/// its gameObject when done. fadeInOnStart slides the model in as it appears;
	/// keepAcrossScenes keeps the rig when a new scene loads.
	/// </summary>
	public static PreviewModelSetup SetupPreviewModel(FootballerData footballerData, bool keepAcrossScenes = false, bool fadeInOnStart = true)
	{
		GameObject rig = UnityEngine.Object.Instantiate(Resources.Load(kPreviewModelSetupPath)) as GameObject;
		if (keepAcrossScenes)
		{
			UnityEngine.Object.DontDestroyOnLoad(rig);
		}
		ChangeLayersRecursively(rig.transform, "Preview");

		PreviewModelSetup previewModelSetup = rig.GetComponent<PreviewModelSetup>();
		previewModelSetup.fadeInOnStart = fadeInOnStart;
		previewModelSetup.footballerData = footballerData;
		return previewModelSetup;
	}

	#endregion

	#region Scrolling

	/// <summary>
	/// Scrolls content over duration seconds until target is at the start of the view.
	/// </summary>
	public static void ScrollTo(RectTransform content, RectTransform target, float duration)
	{
		ScrollTo(content, target, null, null, duration);
	}

	/// <summary>
	/// Scrolls content over duration seconds until target is at the start of the view, then calls
	/// onDone with unlockTarget.
	/// </summary>
	public static void ScrollTo(RectTransform content, RectTransform target, RectTransform unlockTarget, Action<RectTransform> onDone, float duration)
	{
		// The target's offset inside content, summed up the parent chain.
		Vector3 offset = Vector3.zero;
		Transform t = target;
		while (t != null && t != content)
		{
			offset += t.localPosition;
			t = t.parent;
		}

		Vector2 position = content.anchoredPosition;
		ScrollRect scrollRect = FindInParents<ScrollRect>(content.gameObject);
		if (scrollRect != null && scrollRect.horizontal && !scrollRect.vertical)
		{
			position.x = -offset.x;
		}
		else
		{
			position.y = -offset.y;
		}

		content.DOAnchorPos(position, duration).OnComplete(() =>
		{
			if (onDone != null)
			{
				onDone(unlockTarget);
			}
		});
	}

	#endregion

	#region Time texts

	/// <summary>
	/// A length of time in its largest whole unit: "N minutes" under an hour, "N hours" under a
	/// day, else "N days". The unit names are localization keys.
	/// </summary>
	public static string GetTimeBetweenLastLogin(double seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		if (seconds < 3600)
		{
			return Math.Floor(seconds / 60) + " " + K_Localization.Get("minutes");
		}
		if (seconds < 86400)
		{
			return Math.Floor(seconds / 3600) + " " + K_Localization.Get("hours");
		}
		return Math.Floor(seconds / 86400) + " " + K_Localization.Get("days");
	}

	/// <summary>
	/// A countdown as hours, minutes and seconds, e.g. 3725 gives "01:02:05". Hours go past 24.
	/// </summary>
	public static string GetPvpEventReaminTime(float seconds)
	{
		int total = seconds > 0 ? (int)seconds : 0;
		return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total % 3600 / 60, total % 60);
	}

	/// <summary>
	/// A countdown as minutes and seconds, e.g. 125 gives "02:05". Minutes go past 60.
	/// </summary>
	public static string GetStaminaRemainTime(int seconds)
	{
		int total = seconds > 0 ? seconds : 0;
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	/// <summary>
	/// A length of time as "N days N hours N minutes N seconds": days when there is at least one,
	/// then each of the smaller units that is asked for. The unit names are localization keys.
	/// </summary>
	public static string GetTimeToString(double seconds, bool showSeconds, bool showMinutes, bool showHours)
	{
		long total = seconds > 0 ? (long)seconds : 0;
		long days = total / 86400;
		long hours = total % 86400 / 3600;
		long minutes = total % 3600 / 60;
		long secs = total % 60;

		StringBuilder text = new StringBuilder();
		if (days > 0)
		{
			AppendUnit(text, days, "days");
		}
		if (showHours)
		{
			AppendUnit(text, hours, "hours");
		}
		if (showMinutes)
		{
			AppendUnit(text, minutes, "minutes");
		}
		if (showSeconds)
		{
			AppendUnit(text, secs, "seconds");
		}
		return text.ToString();
	}

	private static void AppendUnit(StringBuilder text, long value, string unitKey)
	{
		if (text.Length > 0)
		{
			text.Append(" ");
		}
		text.Append(value).Append(" ").Append(K_Localization.Get(unitKey));
	}

	#endregion

	#region Text and bytes

	/// <summary>
	/// The MD5 digest of the UTF-8 bytes of text, as 32 lowercase hex digits.
	/// </summary>
	public static string MD5(string text)
	{
		using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder hex = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}

	public static string UTF8ByteArrayToString(byte[] characters)
	{
		return new UTF8Encoding().GetString(characters);
	}

	public static byte[] StringToUTF8ByteArray(string pXmlString)
	{
		return new UTF8Encoding().GetBytes(pXmlString);
	}

	#endregion

	#region Device and build

	public static string GetAppVersion()
	{
		return kAppVersion;
	}

	public static string GetBuildVersion()
	{
		return kBuildVersion;
	}

	/// <summary>
	/// Whether the Facebook app is installed on the device; there is none here.
	/// </summary>
	public static bool checkFacebookInstalled()
	{
		return false;
	}

	public static void CopyToClipboard(string text)
	{
		ClipboardHelper.clipBoard = text;
	}

	#endregion
}
