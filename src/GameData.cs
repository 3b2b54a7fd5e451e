/*
 * Holds one timed ball sample: the x and y of position and velocity, dropping z, plus an integer
 * event code.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
public class GameData{

	public float 	time;
	public float	posX;
	public float	posY;
	public float	velX;
	public float	velY;
	public int		evnt;
	
	public GameData(float inTime, Vector3 inPos, Vector3 inVel, int inEvnt)
	{
		time		= inTime;
		posX 		= inPos.x;
		posY 		= inPos.y;
		velX		= inVel.x;
		velY		= inVel.y;
		evnt		= inEvnt;
	}
}
