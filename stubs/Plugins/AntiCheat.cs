// Stand-in for the Anti-Cheat Toolkit (obscured types, obscured prefs, obscured cheating detector).
// ObscuredInt and ObscuredFloat keep their value XOR-ed with a random key, next to a plain decoy
// copy: when the decoy no longer matches (memory edited from outside) while the detector runs, the
// detector reports cheating. ObscuredPrefs stores through PlayerPrefs with a check value under a
// second key and raises onAlterationDetected when a stored value no longer matches its check.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class CryptoKeys
	{
		public static int Next()
		{
			return System.Random.Shared.Next(int.MinValue, int.MaxValue);
		}
	}

	[Serializable]
	public struct ObscuredInt
	{
		private int cryptoKey;
		private int hiddenValue;
		private int fakeValue;

		private ObscuredInt(int value)
		{
			cryptoKey = CryptoKeys.Next();
			hiddenValue = value ^ cryptoKey;
			fakeValue = value;
		}

		private int Decrypt()
		{
			int value = hiddenValue ^ cryptoKey;
			if (fakeValue != value)
				Detectors.ObscuredCheatingDetector.Report();
			return value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.Decrypt();
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return new ObscuredInt(value.Decrypt() + 1);
		}

		public static ObscuredInt operator --(ObscuredInt value)
		{
			return new ObscuredInt(value.Decrypt() - 1);
		}

		public override string ToString()
		{
			return Decrypt().ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && ((ObscuredInt)obj).Decrypt() == Decrypt();
		}

		public override int GetHashCode()
		{
			return Decrypt().GetHashCode();
		}
	}

	[Serializable]
	public struct ObscuredFloat
	{
		private int cryptoKey;
		private int hiddenValue;
		private float fakeValue;

		private ObscuredFloat(float value)
		{
			cryptoKey = CryptoKeys.Next();
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ cryptoKey;
			fakeValue = value;
		}

		private float Decrypt()
		{
			int bits = hiddenValue ^ cryptoKey;
			if (BitConverter.SingleToInt32Bits(fakeValue) != bits)
				Detectors.ObscuredCheatingDetector.Report();
			return BitConverter.Int32BitsToSingle(bits);
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.Decrypt();
		}

		public static ObscuredFloat operator ++(ObscuredFloat value)
		{
			return new ObscuredFloat(value.Decrypt() + 1f);
		}

		public static ObscuredFloat operator --(ObscuredFloat value)
		{
			return new ObscuredFloat(value.Decrypt() - 1f);
		}

		public override string ToString()
		{
			return Decrypt().ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredFloat && ((ObscuredFloat)obj).Decrypt().Equals(Decrypt());
		}

		public override int GetHashCode()
		{
			return Decrypt().GetHashCode();
		}
	}

	// Values go to PlayerPrefs under their own key and type; the check value (a hash of type, key
	// and value) goes under key + CheckSuffix. A value read back that no longer matches its check,
	// or has none, raises onAlterationDetected; the stored value is still returned.
	public static class ObscuredPrefs
	{
		private const string CheckSuffix = "#check";
		private const string Salt = "obscured-prefs";

		public static event Action onAlterationDetected;

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			Sign(key, "int", Text(value));
		}

		public static int GetInt(string key)
		{
			if (!PlayerPrefs.HasKey(key))
				return 0;
			int value = PlayerPrefs.GetInt(key);
			Verify(key, "int", Text(value));
			return value;
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
			Sign(key, "float", Text(value));
		}

		public static float GetFloat(string key)
		{
			if (!PlayerPrefs.HasKey(key))
				return 0f;
			float value = PlayerPrefs.GetFloat(key);
			Verify(key, "float", Text(value));
			return value;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			Sign(key, "string", value);
		}

		public static string GetString(string key)
		{
			if (!PlayerPrefs.HasKey(key))
				return string.Empty;
			string value = PlayerPrefs.GetString(key);
			Verify(key, "string", value);
			return value;
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey(key + CheckSuffix);
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		private static string Text(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static string Text(float value)
		{
			return BitConverter.SingleToInt32Bits(value).ToString(CultureInfo.InvariantCulture);
		}

		private static void Sign(string key, string type, string value)
		{
			PlayerPrefs.SetString(key + CheckSuffix, Check(key, type, value));
		}

		private static void Verify(string key, string type, string value)
		{
			string checkKey = key + CheckSuffix;
			if (PlayerPrefs.HasKey(checkKey) && PlayerPrefs.GetString(checkKey) == Check(key, type, value))
				return;
			// the toolkit reports an alteration once: a read made while handling it raises nothing
			if (onAlterationDetected != null && !reporting)
			{
				reporting = true;
				try { onAlterationDetected(); }
				finally { reporting = false; }
			}
		}

		private static bool reporting;

		// 64-bit FNV-1a over salt, type, key and value (stable across runs, unlike GetHashCode).
		private static string Check(string key, string type, string value)
		{
			ulong hash = 14695981039346656037UL;
			string text = Salt + "\n" + type + "\n" + key + "\n" + (value ?? string.Empty);
			foreach (char c in text)
			{
				hash ^= c;
				hash *= 1099511628211UL;
			}
			return hash.ToString("x16", CultureInfo.InvariantCulture);
		}
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	// Watches the obscured values while it runs: the first one read whose decoy copy no longer
	// matches its encrypted value calls the callback once and stops the detection.
	public static class ObscuredCheatingDetector
	{
		private static Action callback;
		private static bool running;

		public static void StartDetection(Action detectionCallback)
		{
			callback = detectionCallback;
			running = true;
		}

		public static void StopDetection()
		{
			callback = null;
			running = false;
		}

		internal static void Report()
		{
			if (!running)
				return;
			Action detected = callback;
			StopDetection();
			Debug.LogWarning("ObscuredCheatingDetector: cheating detected");
			if (detected != null)
				detected();
		}
	}
}
