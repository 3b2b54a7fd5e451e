/*
 * Runs the bonus-games menu popup, which leads to the wheel, find and word bonus popups. Each
 * button closes this popup, then opens the chosen game's popup through WheelManager, FindManager
 * or WordManager 0.1 s later. popupState tracks whether the popup is open.
 */
using UnityEngine;

public class BonusGamesManager : MonoBehaviour {

	#region Singleton

	private static BonusGamesManager _ins;
	
	public static BonusGamesManager ins
	{
		get
		{
			if(_ins == null)
				_ins = GameObject.FindObjectOfType<BonusGamesManager>();
			
			return _ins;
		}
	}

	#endregion

	[HideInInspector] public bool popupState;

	private Animator anim;

	void Start () 
	{
        // Start hides the "Popup" child and sets the panel alpha to 0, so the popup begins hidden
        // until Show plays the open animation.
        anim = GetComponent<Animator>();

        GetChild.Object (gameObject, "Popup").SetActive (false);
		GetComponent<UIPanel>().alpha = 0;

    }

	public void Show()
	{
		SoundManager.ins.PlayFromPool (AudioType.UI_BUTTON);
		popupState = true;
		anim.Play ("PopupOpen");
	}

	public void Close()
	{
		SoundManager.ins.PlayFromPool (AudioType.UI_BACK);
		popupState = false;
		anim.Play ("PopupClose");
	}
    public void BtnBonusWeel()
    {
        Close();
        // Invoke looks up the method by its string name, so renaming OpenBonusWheel, OpenBonusFind
        // or OpenBonusWord silently stops these buttons from working.
        Invoke("OpenBonusWheel",.1f);
    }
    public void BtnBonusFind()
    {
        Close();
        Invoke("OpenBonusFind", .1f);
    }
    public void BtnBonusWord()
    {
        Close();

        Invoke("OpenBonusWord", .1f);
    }
    private void OpenBonusWheel()
	{
        WheelManager.ins.Show();
    }

    private void OpenBonusFind()
    {
        FindManager.ins.Show();
    }

    private void OpenBonusWord()
    {
        WordManager.ins.Show();
    }
}
