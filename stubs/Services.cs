// Stand-ins of the store (billing) and of Twitter behind InAppPurchase and TwitterPlugin: no real payment or tweet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	/// <summary>Every purchase answers unpaid and a restore finds nothing; only a test may make it answer paid.</summary>
	public static class Store
	{
		internal static bool answersPaid;
		static readonly List<string> owned = new List<string>();

		internal static void Reset() { answersPaid = false; owned.Clear(); }

		public static void Purchase(string product, Action<string> paid)
		{
			if (!answersPaid)
			{
				Host.Print("[Store] purchase of " + product + " refused: not paid");
				return;
			}
			Host.Print("[Store] purchase of " + product + " paid");
			owned.Add(product);
			paid(product);
		}

		public static void Restore(Action<string> restored)
		{
			Host.Print("[Store] restore: " + (owned.Count == 0 ? "nothing owned" : string.Join(", ", owned)));
			foreach (string product in owned.ToArray()) restored(product);
		}
	}

	/// <summary>Sign-in succeeds; a tweet is printed.</summary>
	public static class Twitter
	{
		public static bool loggedIn { get; private set; }

		internal static void Reset() { loggedIn = false; }

		public static void Login()
		{
			loggedIn = true;
			Host.Print("[Twitter] signed in");
		}

		public static void Compose(string text) { Host.Print("[Twitter] tweet: " + text); }
	}
}
