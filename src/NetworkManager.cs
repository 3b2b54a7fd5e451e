/*
 * Shows a promotional popup once, with its banner image and link taken from the online settings,
 * and puts a second downloaded image on two billboard renderers. CheckNetwork runs each time
 * OnlineSettings reports its settings ready or changed, and it starts the downloads. A successful
 * banner download opens the popup unless the game page is showing.
 */
using UnityEngine;
using System.Collections;

public class NetworkManager : MonoBehaviour {

    static NetworkManager _ins;
    /// <summary>
    /// Finds the scene instance on first access and keeps it.
    /// </summary>
    public static NetworkManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<NetworkManager>();
            }
            return _ins;
        }
    }

    public UITexture banner;

    public Renderer billboard1;
    public Renderer billboard2;

    [HideInInspector]
    public bool popupState = false;
    bool showed = false;

    Animator anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();

        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;
    }

    void OnEnable()
    {
        OnlineSettings.settingsReady += CheckNetwork;
        OnlineSettings.settingsChanged += CheckNetwork;
    }

    void OnDisable()
    {
        OnlineSettings.settingsReady -= CheckNetwork;
        OnlineSettings.settingsChanged -= CheckNetwork;
    }

    /// <summary>
    /// The banner popup needs all of these: the promoted app is not installed, the popup has not
    /// been shown in this session, a banner address is set, and the stored flag under networkKey is
    /// not yet true.
    /// </summary>
    public void CheckNetwork()
    {
        if (!GarnodorTools.Sharing.IsAppInstalled(OnlineSettings.ins.settings.networkPackage) && !showed && OnlineSettings.ins.settings.networkBanner != string.Empty && !UserPrefs.GetBool(OnlineSettings.ins.settings.networkKey, false))
            StartCoroutine(DownloadBanner());

        if (OnlineSettings.ins.settings.billboardBanner != string.Empty)
            StartCoroutine(DownloadBillboard());
    }

    public void Show()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

        // Storing the flag under networkKey stops CheckNetwork from offering the same banner again
        // in later sessions.
        UserPrefs.SetBool(OnlineSettings.ins.settings.networkKey, true);
        popupState = true;
        showed = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnBanner()
    {
        Close();
        Application.OpenURL(OnlineSettings.ins.settings.networkUrl);
    }

    IEnumerator DownloadBanner()
    {
        WWW photo = new WWW(OnlineSettings.ins.settings.networkBanner);
        yield return photo;
        if (photo.error == null)
        {
            banner.mainTexture = photo.texture;
            banner.MakePixelPerfect();

            // During gameplay the banner is loaded but the popup is not opened.
            if (MenuManager.ins.currentPage != Pages.Game)
                Show();
        }
    }

    IEnumerator DownloadBillboard()
    {
        WWW billboard = new WWW(OnlineSettings.ins.settings.billboardBanner);
        yield return billboard;
        if (billboard.error == null)
        {
            // Both billboards get the same downloaded texture; after a failed download they keep
            // the one they already had.
            billboard1.material.SetTexture("_MainTex", billboard.texture);
            billboard2.material.SetTexture("_MainTex", billboard.texture);
        }
    }
}
