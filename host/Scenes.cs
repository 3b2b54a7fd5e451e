// The scenes that the host registers: Splash and the main scene (Menu, also loaded as Game).
using UnityEngine;
using static Build;

public static partial class Scenes
{
	public static void Splash()
	{
		Add<SplashScreen>("SplashScreen").mainSceneName = "Menu";
	}
}
