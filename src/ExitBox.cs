/*
 * Exit confirmation popup: Start hides it and fetches the Animator that Show and Close need; those
 * two play a sound, set popupState and play the open or close state, and BtnExit quits.
 */
using UnityEngine;

public class ExitBox : MonoBehaviour
{
	[HideInInspector]
	public bool popupState;
	
	private Animator anim;
	
	private static ExitBox _ins;
	public static ExitBox ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<ExitBox>();
			}
			return _ins;
		}
	}
	
	void Start ()
	{
		anim = GetComponent<Animator>();
		GetChild.Object(gameObject, "Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0;
	}
	
	public void Show()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		anim.Play("PopupClose");
	}
	
	public void BtnExit()
	{
		Application.Quit();
	}
}
