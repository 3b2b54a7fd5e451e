/*
 * A serializable ball entry; Unlock makes it available and stores true under its name in
 * UserPrefs.
 */
using UnityEngine;
using System;

[Serializable]
public class Ball
{
	public string name;
	public bool locked;
	public bool available;
	public Material material;
	public TrailTypes trail;
	public int price;
	public string product = string.Empty;
	
	public void Unlock()
	{
		available = true;
		UserPrefs.SetBool(name, true);
	}
}
