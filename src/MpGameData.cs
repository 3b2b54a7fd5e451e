/*
 * A serializable snapshot of a moment in a multiplayer game, holding its time, its 2D position and
 * velocity, and an event code. The constructor drops the z components.
 */
using System;
using UnityEngine;

[Serializable]
public class MpGameData
{
    public float  time;
    public float  posX;
    public float  posY;
    public float  velX;
    public float  velY;
    public int    evnt;

    public MpGameData(float inTime, Vector3 inPos, Vector3 inVel, int inEvnt)
    {
        time = inTime;
        posX = inPos.x;
        posY = inPos.y;
        velX = inVel.x;
        velY = inVel.y;
        evnt = inEvnt;
    }
}
