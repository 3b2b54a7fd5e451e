/*
 * A serializable special pack definition. price, ballIndex and startTimeStamp are excluded from
 * serialization and hold runtime values only.
 */
using System;

[Serializable]
public class SpecialPackData
{
	public string		id;
	public int			duration;
	public int			coins;
	public int			tickets;
    public int[]		balls;
	public int			gainPercent;
	public bool			show;
	[NonSerialized]
	public string		price		= "BUY";
	[NonSerialized]
	public int			ballIndex	= -1;
	[NonSerialized]
	public int			startTimeStamp;
}
