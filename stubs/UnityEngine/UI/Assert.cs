// Stand-in for Unity's engine (UnityEngine.Assertions): Assert. src/ only imports the namespace.
// In a release player build Unity compiles assertions out (they are conditional on UNITY_ASSERTIONS), and so
// do these: the calls vanish unless that symbol is defined, and then a failed one throws AssertionException.
using System;
using System.Diagnostics;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage)
			: base(userMessage == null ? message : message + "\n" + userMessage)
		{
		}
	}

	public static class Assert
	{
		[Conditional("UNITY_ASSERTIONS")]
		public static void IsTrue(bool condition, string message = null)
		{
			if (!condition)
			{
				throw new AssertionException("Value was False", message);
			}
		}

		[Conditional("UNITY_ASSERTIONS")]
		public static void IsFalse(bool condition, string message = null)
		{
			if (condition)
			{
				throw new AssertionException("Value was True", message);
			}
		}

		[Conditional("UNITY_ASSERTIONS")]
		public static void IsNull(object value, string message = null)
		{
			if (!IsNullLike(value))
			{
				throw new AssertionException("Value was not Null", message);
			}
		}

		[Conditional("UNITY_ASSERTIONS")]
		public static void IsNotNull(object value, string message = null)
		{
			if (IsNullLike(value))
			{
				throw new AssertionException("Value was Null", message);
			}
		}

		[Conditional("UNITY_ASSERTIONS")]
		public static void AreEqual<T>(T expected, T actual, string message = null)
		{
			if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(expected, actual))
			{
				throw new AssertionException("Values are not equal. Expected: " + expected + " == " + actual, message);
			}
		}

		[Conditional("UNITY_ASSERTIONS")]
		public static void AreNotEqual<T>(T expected, T actual, string message = null)
		{
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(expected, actual))
			{
				throw new AssertionException("Values are equal. Expected: " + expected + " != " + actual, message);
			}
		}

		// A destroyed engine object counts as null, as Unity's == does.
		private static bool IsNullLike(object value)
		{
			UnityEngine.Object obj = value as UnityEngine.Object;
			if (obj is object)
			{
				return obj == null;
			}
			return value == null;
		}
	}
}
