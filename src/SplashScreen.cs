/*
 * Loads the scene named mainSceneName on Start and quits the application if Escape is pressed.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	public string mainSceneName;

	void Start ()
	{
		Application.LoadLevel(mainSceneName);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}
}
