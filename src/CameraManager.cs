/*
 * Eases the camera's field of view toward 20 in game mode or 15 otherwise, taking one Lerp step
 * per frame while a change is pending.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	private Camera cam;
	private bool changing = false;

	private static CameraManager _ins;
	public static CameraManager ins
	{
		get 
		{
			if(_ins == null)
			_ins = GameObject.FindObjectOfType<CameraManager>(); 
			return _ins;
		}
	}

	float targetFieldOfView = 15;

	void Start()
	{
		cam = camera;
	}

	void Update()
	{
		if(changing)
			{
			   cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetFieldOfView, Time.deltaTime * 5.0f);
				// Lerp only approaches the target and never lands on it exactly, so the flag is
				// cleared within 0.1 to stop the per-frame update.
				if(Mathf.Abs(cam.fieldOfView - targetFieldOfView) < 0.1f)
					changing = false;
				
			}
	}

	public void ChangeView(bool gameMode)
	{
		if(gameMode)
		{
			targetFieldOfView = 20;
		}
		else
		{
			targetFieldOfView = 15;
		}
		changing = true;
	}
}
