/*
 * Serializable room record whose empty constructor leaves every field at its default value.
 */
using System;

[Serializable]
public class RoomInfo{
	public int id;
	public string name;
	public int stars;
	public int factor;
	public int ball;
	public string product;
	public int prize;
	public int score;
	public int difficulty;
	public int online;
	
	public RoomInfo()
	{
		
	}
}
