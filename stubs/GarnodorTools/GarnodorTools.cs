// Stand-in for the maker's GarnodorTools (analytics, sharing, local notifications): calls print tagged lines;
// installed apps are the packages listed in the file named by INSTALLED_APPS.
using System;
using System.IO;
using System.Linq;

namespace GarnodorTools {
	public enum SharingMethod { Email }

	public static class Analytics {
		public static string AdvertisingID {
			get { return string.Empty; }
		}

		public static void LogEvent(string category, string action, string label = null) {
			Console.WriteLine("[analytics] event " + category + " / " + action + (string.IsNullOrEmpty(label) ? "" : " / " + label));
		}

		public static void LogScreen(string screen) {
			Console.WriteLine("[analytics] screen " + screen);
		}

		public static void LogItem(string transactionId, string affiliation, double price, string currency, string name, string sku) {
			Console.WriteLine("[analytics] item " + sku + " " + price + " " + currency + " (" + affiliation + " " + transactionId + ")");
		}
	}

	public static class Sharing {
		public static bool IsAppInstalled(string package) {
			string file = Environment.GetEnvironmentVariable("INSTALLED_APPS");
			return !string.IsNullOrEmpty(file) && File.Exists(file) && File.ReadAllLines(file).Any(line => line.Trim() == package);
		}

		public static bool isMethodAvailable(SharingMethod method) {
			return method == SharingMethod.Email;
		}

		public static void EmailInvite(string subject, string text) {
			Console.WriteLine("[share] email invite: " + subject + " | " + text.Replace("\n", " "));
		}

		public static void PlusOne(string url) {
			Console.WriteLine("[share] +1 " + url);
		}
	}

	public static class Notifications {
		public static void Schedule(int id, string title, string text, int delaySeconds) {
			Console.WriteLine("[notification] #" + id + " in " + delaySeconds + " s: " + title + " | " + text);
		}

		public static void CancelAll() {
			Console.WriteLine("[notification] all cancelled");
		}
	}
}
