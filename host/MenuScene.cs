using UnityEngine;
using static Build;

public static partial class Scenes
{
	public static void Menu()
	{
	}
}
