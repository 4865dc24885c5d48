/// <summary>
/// Converts a decoration limitation into the matching medal.
/// </summary>
public static class DecorationLimitationExtensions
{
	public static Medal ToMedal(this DecorationLimitation limitation)
	{
		switch (limitation)
		{
		case DecorationLimitation.BronzeMedal:
			return Medal.Bronze;
		case DecorationLimitation.SilverMedal:
			return Medal.Silver;
		case DecorationLimitation.GoldMedal:
			return Medal.Gold;
		// Any limitation without a medal tier maps to Medal.None.
		default:
			return Medal.None;
		}
	}
}
