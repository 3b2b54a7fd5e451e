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

	float currentSize = 15;

	void Start()
	{
		cam = camera;
	}

	void Update()
	{
		if(changing)
			{
			   // Eases the field of view toward 20 (play) or 15 (menu), stopping within 0.1 so
			   // easing doesn't continue indefinitely.
			   cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, currentSize, Time.deltaTime * 5.0f);
				if(Mathf.Abs(cam.fieldOfView - currentSize) < 0.1f)
					changing = false;
				
			}
	}

	public void ChangeView(bool gameMode)
	{
		if(gameMode)
		{
			currentSize = 20;
		}
		else
		{
			currentSize = 15;
		}
		changing = true;
	}
}
