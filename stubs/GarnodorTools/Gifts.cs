// Stand-in for the maker's GameguruTools gift service: the requests addressed to the player are the JSON list in
// the file named by GIFT_REQUESTS; handled requests are removed from it. Waiting requests are announced when the player
// signs in to Play Games.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameguruTools {
	public enum GiftRequestType { GIFT, WISH }

	public class GiftRequest {
		public string ID;
		public string PayLoad;
		public string SenderName;
		public string SenderIconURI;
		public GiftRequestType Type;
	}

	public static class GameguruManager {
		public static event Action<List<GiftRequest>> giftsLoadedEvent;
		public static event Action requestReceivedEvent;

		static GameguruManager() {
			Prime31.GPGManager.authenticationSucceededEvent += id => { if (requestReceivedEvent != null) requestReceivedEvent(); };
		}

		internal static void GiftsLoaded(List<GiftRequest> gifts) { if (giftsLoadedEvent != null) giftsLoadedEvent(gifts); }
	}

	public static class PGS {
		static string file {
			get { return Environment.GetEnvironmentVariable("GIFT_REQUESTS"); }
		}

		static JArray Read() {
			return string.IsNullOrEmpty(file) || !File.Exists(file) ? new JArray() : JArray.Parse(File.ReadAllText(file));
		}

		static List<GiftRequest> Requests(IEnumerable<JToken> items) {
			return items.Select(item => item.ToObject<GiftRequest>()).ToList();
		}

		public static void LoadGifts() {
			GameguruManager.GiftsLoaded(Requests(Read()));
		}

		public static List<GiftRequest> GetLaunchGifts() {
			return Requests(Read().Where(item => (bool?)item["launch"] == true));
		}

		public static void HandleGift(string id, bool accept) {
			JArray items = Read();
			foreach (JToken item in items.Where(item => (string)item["ID"] == id).ToList())
				item.Remove();
			if (File.Exists(file))
				File.WriteAllText(file, items.ToString());
			Console.WriteLine("[gift] " + (accept ? "accepted " : "rejected ") + id);
		}

		public static void SendGift(string payLoad, string description, Texture2D icon) {
			Console.WriteLine("[gift] gift sent: " + payLoad + " (" + description + ")");
		}

		public static void SendWish(string payLoad, string description, Texture2D icon) {
			Console.WriteLine("[gift] wish sent: " + payLoad + " (" + description + ")");
		}
	}
}
