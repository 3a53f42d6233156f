/// <summary>
/// Ratings of a charged shot, with the numbers ChargePowBarEffect gives for them.
/// </summary>
public class RatingData
{
	/// <summary>
	/// Constants rather than an enum, because they label the cases of a switch on an int.
	/// </summary>
	public static class RatingType
	{
		public const int kGood = 1;
		public const int kExcellent = 2;
	}
}
