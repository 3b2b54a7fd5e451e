/*
 * Builds and drives a settings popup. On Awake it fills a language list from
 * Localization.knownLanguages, picks the stored or system language, and restores the sound, music
 * and notification toggles from UserPrefs. Show and Close play a UI sound, set popupState and play
 * the PopupOpen or PopupClose animator state, so they need Start to have run first and set anim.
 * The toggle callbacks keep sounds and music consistent and forward each change to SoundManager,
 * which persists it. Choosing a language stores it, applies it to Localization, updates the label
 * and notifies MenuManager.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour
{
	
	public UILabel langLabel;
	public GameObject langList;
	public GameObject langListBg;
	public GameObject langItem;
	
	public UIToggle sounds;
	public UIToggle music;
	public UIToggle notifications;
	
	[HideInInspector]
	public bool popupState;
	
	private Animator anim;
	
	// singleton instance
	private static SettingManager _ins;
	/// <summary>
	/// Lazily finds the scene instance on first access. If none exists it returns null, and the
	/// next access searches again.
	/// </summary>
	public static SettingManager ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<SettingManager>();
			}
			return _ins;
		}
	}
	
	void Awake()
	{
		InitSettings();
	}
	
	void Start ()
	{
		anim = GetComponent<Animator>();
		
		// first hide popup
		GetChild.Object(gameObject, "Popup").SetActive(false);
		// second set PopupOpen clip, when no popup, to ignore first frame flicker
		GetComponent<UIPanel>().alpha = 0;
	}
	
	private void InitSettings()
	{
		ListLanguages();
		
		// detect system language to select in game, if not set prev lang
		string systemLanguage = "English";
		foreach(string lang in Localization.knownLanguages) {
			// Compares against the SystemLanguage enum name, so a known language is matched only
			// when spelled exactly like it, e.g. "English".
			if (lang == Application.systemLanguage.ToString())
				systemLanguage = lang;
		}
		
		// "-" marks that no language has been saved yet. Only then is the system language written
		// and applied, so a user's earlier choice survives restarts.
		if (UserPrefs.GetString("Language", "-") == "-") {
			UserPrefs.SetString("Language", systemLanguage);
			Localization.language = systemLanguage;
		}
		
		// Finds the toggle by the stored language name, which works because ListLanguages names
		// each item after its language; it must therefore run after ListLanguages.
		GetChild.Toggle(langList, UserPrefs.GetString("Language", "English")).Set(true, true);
		ShowLangList();
	
		sounds.Set(UserPrefs.GetBool("Sounds", true), false);
		music.Set(UserPrefs.GetBool("Music", true), false);
		notifications.Set(UserPrefs.GetBool("Notifications", true), true);
	}
	
	private void ListLanguages()
	{
		int i = 0;
		foreach(string lang in Localization.knownLanguages)
		{
			GameObject item = Instantiate(langItem) as GameObject;
			item.name = lang;
			item.transform.parent = langList.transform;
			// Items are stacked 55 units apart from y = 94 downward: index 0 at 94, 1 at 39, 2 at
			// -16.
			item.transform.localPosition = new Vector3(0, i*-55+94, 0);
			item.transform.localScale = Vector3.one;
			GetChild.Label(item, "Label").text = lang;
			item.SetActive(true);
			
			++i;
		}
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
	
	/// <summary>
	/// Turning music on first switches sounds on and informs SoundManager, because StartMusic
	/// inside MusicChanged does nothing while sounds is off.
	/// </summary>
	public void MusiceOnChange(bool val)
	{
		// if music is on sounds must be on
		if(val) {
			sounds.Set(val, true);
			SoundManager.ins.SoundsChanged(val);
		}
	
		SoundManager.ins.MusicChanged(val);
		
		// dont play sound if musicOff
		if(!val)
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
	}
	
	/// <summary>
	/// Turning sounds off forces music off as well, so music can never play while sounds are off.
	/// </summary>
	public void SoundsOnChange(bool val)
	{
		// it sounds off, music off too.
		if(!val) {
			music.Set(val, true);
			SoundManager.ins.MusicChanged(val);
		}
	
		SoundManager.ins.SoundsChanged(val);
		
		// play sound only when sounds on
		if(val)
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
	}
	
	public void NotificationsOnChange(bool val)
	{
		// Notifications are persisted here, while sounds and music are persisted by SoundManager.
		UserPrefs.SetBool("Notifications", val);
		
		if(val) {
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.SetupAllNotifications();
		}
		else
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			MainManager.CancelAllNotifications();
		}
	}
	
	private void ShowLangList()
	{
		langList.SetActive(true);
		langListBg.SetActive(true);
	}
	
	public void HideLangList()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		langList.SetActive(false);
		langListBg.SetActive(false);
	}

	public void BtnLanguageSelect()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		ShowLangList();
	}
	
	/// <summary>
	/// Called with the language item and its new toggle state; false values are ignored, so only a
	/// selection acts. The language is read back from UserPrefs after being stored.
	/// </summary>
	public void BtnLanguageItem(GameObject obj, bool value)
	{
		if(value) {
			UserPrefs.SetString("Language", obj.name);
			Localization.language = UserPrefs.GetString("Language", "English");
			langLabel.text = GetChild.Label(obj, "Label").text;
			HideLangList();
			MenuManager.ins.LanguageChanged();
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		}
	}

}
