// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes, its encoding in
// CodeStage.AntiCheat.Prefs): values go to
// PlayerPrefs under the same key, tagged with their type, XOR-ed with the crypto key and
// base64-encoded; a value that does not decode reads as the default.
using System;
using System.Globalization;
using UnityEngine;
using CodeStage.AntiCheat.Prefs;

namespace CodeStage.AntiCheat.Prefs
{
	internal static class Encoding
	{
		internal static string cryptoKey = "prefs";

		static byte[] Xor(byte[] data)
		{
			byte[] key = System.Text.Encoding.UTF8.GetBytes(cryptoKey);
			for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
			return data;
		}

		internal static void Set(string key, char type, string value)
		{
			PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(System.Text.Encoding.UTF8.GetBytes(type + value))));
		}

		internal static string Get(string key, char type)
		{
			try
			{
				string v = System.Text.Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(key))));
				return v.Length > 0 && v[0] == type ? v.Substring(1) : null;
			}
			catch (FormatException) { return null; }
		}
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static void SetNewCryptoKey(string newKey) { Encoding.cryptoKey = newKey; }

		public static void SetInt(string key, int value) { Encoding.Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Encoding.Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Encoding.Set(key, 's', value); }
		public static string GetString(string key, string defaultValue = "") { return Encoding.Get(key, 's') ?? defaultValue; }
		public static void SetBool(string key, bool value) { Encoding.Set(key, 'b', value ? "1" : "0"); }
		public static bool GetBool(string key, bool defaultValue = false) { string v = Encoding.Get(key, 'b'); return v == null ? defaultValue : v == "1"; }
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
	}
}
