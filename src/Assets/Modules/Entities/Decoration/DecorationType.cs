/// <summary>
/// Decoration kinds, plus the medal level limiting a decoration, if any.
/// </summary>
public enum DecorationType
{
	View,
	Aroma,
	Sound
}

public enum DecorationLimitation
{
	None,
	BronzeMedal,
	SilverMedal,
	GoldMedal
}
