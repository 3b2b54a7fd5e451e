/// <summary>
/// Names two gift kinds, GIFT and WISH, with values 0 and 1.
/// </summary>
public enum GiftTypes
{
	GIFT,
	WISH
}
