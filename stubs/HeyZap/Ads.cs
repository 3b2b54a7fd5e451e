// Stand-in for HeyZap's ads SDK: banner and interstitial calls print [ad] lines; no rewarded video is available.
using System;

public static class HZBannerAd {
	public const string POSITION_TOP = "top";
	public const string POSITION_BOTTOM = "bottom";

	public static void show(string position) { Console.WriteLine("[ad] banner shown at " + position); }

	public static void hide() { Console.WriteLine("[ad] banner hidden"); }
}

public static class HZInterstitialAd {
	public static void show(string tag) { Console.WriteLine("[ad] interstitial " + tag); }
}

public static class HZIncentivizedAd {
	public static bool isAvailable(string tag) { return false; }

	public static void show(string tag) { Console.WriteLine("[ad] rewarded video " + tag + " (none available)"); }
}
