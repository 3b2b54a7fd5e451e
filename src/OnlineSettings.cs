/*
 * Keeps the game's server-driven settings in a singleton that lasts across scene loads. It
 * restores the last saved copy from UserPrefs, asks the sync server for a new one when the saved
 * copy is stale, and downloads the icon textures the settings refer to. Listeners get
 * settingsReady once from Start and settingsChanged whenever new settings are saved or new
 * textures arrive. After each load, PresetSettings puts the stored prices and the collected or
 * started flags back onto the pack and offer objects, and the static lookups find packs and offers
 * by id.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class OnlineSettings : MonoBehaviour
{
    public delegate void settingsReadyHandler();
    public static event settingsReadyHandler settingsReady;
    public delegate void settingsChangedHandler();
    public static event settingsChangedHandler settingsChanged;

    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static OnlineSettings ins = null;

    /// <summary>
    /// Static guard so that only one sync request runs at a time across every instance.
    /// </summary>
    public static bool isUpdating = false;
    /// <summary>
    /// Becomes true after any valid server response, whether or not the settings changed.
    /// </summary>
    public static bool onlineUpdate = false;

    public string[] skus;

    /// <summary>
    /// Shop packs set on the component rather than in SettingsData; only their prices are filled in
    /// from UserPrefs.
    /// </summary>
    public List<CoinPackData> coinPacks;
    public List<TicketPackData> ticketPacks;
    public List<RoomPackData> roomPacks;
    public List<BallPackData> ballPacks;

    public SettingsData settings;

    void Awake()
    {
        if (!ins)
            ins = this;
        else
        {
            DestroyObject(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        name = "OnlineSettings";

        // kaydedilmiş bir veri var mı?
        string SettingsString = UserPrefs.GetString("Settings");
        // A cached string that fails to parse is only logged, and settings keep the value they had
        // before the load.
        if (SettingsString != string.Empty)
        {
            try
            {
                settings = JsonConvert.DeserializeObject<SettingsData>(SettingsString);
                PresetSettings();
            }
            catch
            {
                Debug.Log("Settings deserilization error");
            }
        }

        // Seconds since the Unix epoch on the local clock, cut to an int. The refresh runs when
        // the saved stamp is more than 10 seconds behind: with a stamp of 1000, time 1011 updates
        // and time 1010 does not.
        int currentTimeStamp = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        if (settings.localTimeStamp + 10 < currentTimeStamp)
            UpdateSettings();
    }

    void Start()
    {
        // Fired in Start, after Awake has loaded the cached settings.
        if (settingsReady != null)
            settingsReady();

        StartCoroutine(DownloadTextures());
    }

    public void UpdateSettings()
    {
        StartCoroutine(UpdateSettingsFromWeb());
    }

    /// <summary>
    /// Each lookup returns the first entry with a matching id, or null when the instance, the list
    /// or a match is missing.
    /// </summary>
    public static CoinPackData GetCoinPackWithID(string id)
    {
        if (ins != null && ins.coinPacks != null && ins.coinPacks.Exists(i => i.id == id))
            return ins.coinPacks.Find(i => i.id == id);
        else
            return null;
    }

    public static TicketPackData GetTicketPackWithID(string id)
    {
        if (ins != null && ins.ticketPacks != null && ins.ticketPacks.Exists(i => i.id == id))
            return ins.ticketPacks.Find(i => i.id == id);
        else
            return null;
    }

    public static RoomPackData GetRoomPackWithID(string id)
    {
        if (ins != null && ins.roomPacks != null && ins.roomPacks.Exists(i => i.id == id))
            return ins.roomPacks.Find(i => i.id == id);
        else
            return null;
    }

    public static BallPackData GetBallPackWithID(string id)
    {
        if (ins != null && ins.ballPacks != null && ins.ballPacks.Exists(i => i.id == id))
            return ins.ballPacks.Find(i => i.id == id);
        else
            return null;
    }

    public static FreePackData GetFreePackWithID(string id)
    {
        if (ins != null && ins.settings != null && ins.settings.freePacks != null && ins.settings.freePacks.Exists(i => i.id == id))
            return ins.settings.freePacks.Find(i => i.id == id);
        else
            return null;
    }

    public static GameOfferData GetGameOfferWithID(string id)
    {
        if (ins != null && ins.settings != null && ins.settings.gameOffers != null && ins.settings.gameOffers.Exists(i => i.id == id))
            return ins.settings.gameOffers.Find(i => i.id == id);
        else
            return null;
    }

    IEnumerator UpdateSettingsFromWeb()
    {
        // A call made while a request is running does nothing, and it is not retried when that
        // request ends.
        if (!isUpdating)
        {
            isUpdating = true;

            WWWForm form = new WWWForm();

            form.AddField("platform", "android");
            // The user id comes from the current settings, so the id delivered by the server is
            // sent back on later syncs.
            form.AddField("user_id", settings.user_id);
            form.AddField("device_id", MainManager.deviceId);
            form.AddField("name", MainManager.playerName);
            form.AddField("level", MainManager.playerLevel);
            form.AddField("language", Localization.language);
            form.AddField("game_version", 12);
            form.AddField("advertising_id", GarnodorTools.Analytics.AdvertisingID);
            form.AddField("token", MainManager.pushToken);
            form.AddField("referrer", MainManager.referrer);

            form.AddField("sync_type", "ALL");

            if (PlayCenter.IsSignedIn())
            {
                form.AddField("gpgs_id", Prime31.PlayGameServices.getLocalPlayerInfo().playerId);
                form.AddField("photo_url", Prime31.PlayGameServices.getLocalPlayerInfo().avatarUrl);
            }

            WWW www = new WWW("https://sync.example/bouncysoccer/sync.php", form);
            yield return www;

            // Cleared before the response is parsed, so a parse failure does not block later
            // updates.
            isUpdating = false;

            if (www.error == null)
            {
                try
                {
                    int currentTimeStamp = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

                    SettingsData newSettings = JsonConvert.DeserializeObject<SettingsData>(www.text);
                    if (newSettings != null)
                    {
                        // The hash is the MD5 of the raw response text, so any difference in the
                        // response counts as a change. An identical response leaves the current
                        // settings, and their downloaded textures, in place.
                        newSettings.hash = Security.Md5Sum(www.text);
                        newSettings.localTimeStamp = currentTimeStamp;

                        onlineUpdate = true;

                        if (settings.hash != newSettings.hash)
                        {
                            settings = newSettings;

                            // Json.NET leaves out fields marked NonSerialized, so the hash, the
                            // timestamp, the flags and the textures are not part of the stored
                            // string.
                            UserPrefs.SetString("Settings", JsonConvert.SerializeObject(settings));
                            // settingsChanged fires before PresetSettings and the texture
                            // downloads, so at that moment listeners see the new offers with
                            // default flags and no textures; a second settingsChanged follows if
                            // textures arrive.
                            if (settingsChanged != null)
                                settingsChanged();

                            PresetSettings();
                            StartCoroutine(DownloadTextures());
                        }
                    }
                    else
                        Debug.Log("gecersiz onlinesettings datasi");
                }
                catch (Exception ex)
                {
                    Debug.Log("gecersiz onlinesettings datasi");
                    Debug.Log(ex.Message);
                    Debug.Log(ex.StackTrace);
                    Debug.Log(www.text);
                }
            }
            else
                Debug.Log("OnlineSettings : " + www.error);
        }
    }

    /// <summary>
    /// Puts locally kept state back onto newly loaded objects. Each coin, ticket and room pack gets
    /// the price stored under its id plus _Price, or the localized Buy text if none is stored. Free
    /// packs and game offers get their collected flag from their id, and offers get their started
    /// flag from their id plus _Started.
    /// </summary>
    public void PresetSettings()
    {
        if (coinPacks != null)
            foreach (var pack in coinPacks)
                pack.price = UserPrefs.GetString(pack.id + "_Price", Localization.Get("Buy"));

        if (ticketPacks != null)
            foreach (var pack in ticketPacks)
                pack.price = UserPrefs.GetString(pack.id + "_Price", Localization.Get("Buy"));

        if (roomPacks != null)
            foreach (var pack in roomPacks)
                pack.price = UserPrefs.GetString(pack.id + "_Price", Localization.Get("Buy"));

        if (settings.freePacks != null)
            foreach (var freePack in settings.freePacks)
                freePack.collected = UserPrefs.GetBool(freePack.id, false);

        if (settings.gameOffers != null)
            foreach (var gameOffer in settings.gameOffers)
            {
                gameOffer.started = UserPrefs.GetBool(gameOffer.id + "_Started", false);
                gameOffer.collected = UserPrefs.GetBool(gameOffer.id, false);
            }
    }

    /// <summary>
    /// Downloads icons one at a time and skips entries that already have a texture or have an empty
    /// icon address; a failed download leaves the entry empty, so the next run tries it again.
    /// settingsChanged fires once at the end, and only if at least one texture arrived.
    /// </summary>
    IEnumerator DownloadTextures()
    {
        bool changed = false;

        if (settings.gameOffers != null)
            foreach (var gameOffer in settings.gameOffers)
            {
                if (gameOffer.texture == null && gameOffer.icon != string.Empty)
                {
                    WWW photo = new WWW(gameOffer.icon);
                    yield return photo;
                    if (photo.error == null)
                    {
                        gameOffer.texture = photo.texture;
                        changed = true;
                    }
                }
            }

        if (settings.exitApps != null)
            foreach (var exitApp in settings.exitApps)
            {
                if (exitApp.iconTexture == null && exitApp.icon != string.Empty)
                {
                    WWW photo = new WWW(exitApp.icon);
                    yield return photo;
                    if (photo.error == null)
                    {
                        exitApp.iconTexture = photo.texture;
                        changed = true;
                    }
                }
            }

        if (changed)
        {
            if (settingsChanged != null)
                settingsChanged();
        }
    }
}
