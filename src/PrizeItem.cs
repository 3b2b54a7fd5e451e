/*
 * A serializable prize record: its type, amount, ball and percent fields.
 */
using System;

[Serializable]
public class PrizeItem
{
	public PrizeTypes prizeType;
	public int prize;
	public int ball;
	public int percent;
}
