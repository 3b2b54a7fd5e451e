// The scenes that the host registers: Splash and the main scene (Menu, also loaded as Game).
// The scene loader is made once, with the splash, and keeps itself across the loads it does.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	public static void Splash()
	{
		A<SplashScreen>("SplashScreen").mainSceneName = "Menu";
		SceneTransition st = A<SceneTransition>("SceneTransition");
		st.blackScreen = Obj("SceneTransition/BlackScreen", typeof(UIPanel));
		st.blackScreenPanel = st.blackScreen.GetComponent<UIPanel>();
		st.blackScreenPanel.alpha = 0;
		st.loadingGui = Obj("SceneTransition/Loading");
		st.loadingGui.SetActive(false);
	}
}
