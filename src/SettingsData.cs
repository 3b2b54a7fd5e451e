/*
 * Data classes for the server settings that OnlineSettings reads from JSON and writes to
 * UserPrefs, plus the shop pack entries it keeps. Fields marked NonSerialized are local only: they
 * are left out of the JSON and filled in on the device, such as prices, collected flags and
 * downloaded textures.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SettingsData
{
    [System.NonSerialized]
    public string hash;

    /// <summary>
    /// Sent back to the server as user_id in every sync request.
    /// </summary>
    public int user_id;

    public List<FreePackData> freePacks;
    public List<GameOfferData> gameOffers;

    public List<ExitApp> exitApps;

    // reklam agi araya girisi gun limiti
    public int interstitialsDailyLimit;

    // reklam agi surec araliklari
    public int interstitialsMinInterval;

    [System.NonSerialized]
    public int localTimeStamp;

    // reklam agi network bilgileri
    public string networkKey = string.Empty;
    /// <summary>
    /// networkKey is the UserPrefs key that marks the banner as shown, networkPackage is the app
    /// whose installation suppresses the banner, and networkUrl is the page opened from it; an
    /// empty networkBanner means no popup.
    /// </summary>
    public string networkBanner = string.Empty;
    public string networkPackage = string.Empty;
    public string networkUrl = string.Empty;

    /// <summary>
    /// An empty value skips the billboard download.
    /// </summary>
    public string billboardBanner = string.Empty;

    public string countryCode = string.Empty;
}

[System.Serializable]
public class CoinPackData
{
    public string id;
    public int coins;

    /// <summary>
    /// Placeholder until PresetSettings sets the stored or localized price.
    /// </summary>
    [System.NonSerialized]
    public string price = "BUY";
}

[System.Serializable]
public class RoomPackData
{
    public string id;
    
    [System.NonSerialized]
    public string price = "BUY";
}

[System.Serializable]
public class TicketPackData
{
    public string id;
    public int tickets;

    [System.NonSerialized]
    public string price = "BUY";
}

[System.Serializable]
public class BallPackData
{
    public string id;
    public string name;

    [System.NonSerialized]
    public string price = "BUY";
}

[System.Serializable]
public class FreePackData
{
    public string id;
    public int coins;
    public bool show;

    /// <summary>
    /// Restored from UserPrefs by PresetSettings, using the pack id as the key.
    /// </summary>
    [System.NonSerialized]
    public bool collected;
}

[System.Serializable]
public class GameOfferData
{
    public string id;
    public string name;
    public string package;
    public string url;
    public string icon;
    public int coins;

    [System.NonSerialized]
    public Texture2D texture;
    [System.NonSerialized]
    public bool started;
    [System.NonSerialized]
    public bool collected;
}

[System.Serializable]
public class ExitApp
{
    public string name;
    public string icon;
    public string image;
    public float rating;
    public string url;

    /// <summary>
    /// Filled from icon by OnlineSettings.DownloadTextures and left null until that download
    /// succeeds.
    /// </summary>
    [System.NonSerialized]
    public Texture2D iconTexture;
}
