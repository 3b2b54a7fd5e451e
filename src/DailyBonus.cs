/*
 * Daily bonus popup: Start hides the Popup child, zeroes the panel alpha and fetches the Animator
 * that Close needs; ins finds the instance on first use and caches it.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
	[HideInInspector]
	public bool popupState;
	
	private Animator anim;
	
	private static DailyBonus _ins;
	public static DailyBonus ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<DailyBonus>();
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
	
	public void Close()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		popupState = false;
		anim.Play("PopupClose");
	}
}
