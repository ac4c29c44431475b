// Stand-in for Unity's static services: Time, Debug, Application (scene loading, log callback),
// Input, PlayerPrefs (kept in a file), Resources, Screen, SystemInfo, QualitySettings, AudioSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float smoothDeltaTime { get { return deltaTime; } }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
			deltaTime = dt * timeScale; time += deltaTime; timeSinceLevelLoad += deltaTime;
			frameCount++;
			AudioSettings.dspTime += dt;
		}
		internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = timeSinceLevelLoad = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(string message, LogType type)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			Application.RaiseLog(message, Environment.StackTrace, type);
		}
		public static void Log(object message) { Write(message?.ToString() ?? "Null", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(message?.ToString() ?? "Null", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(message?.ToString() ?? "Null", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(args.Length == 0 ? format : string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(exception.ToString(), LogType.Exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }

		static string dataPath;
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath ?? (dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in"))); return dataPath; }
			set { dataPath = value; PlayerPrefs.Unload(); }
		}
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static string version { get { return "1.0"; } }
		public static bool isQuitting { get; private set; }
		public static string lastOpenedURL { get; private set; }

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";
		class Pending { public string name; public int index; public bool additive; public AsyncOperation op; }
		static readonly List<Pending> pending = new List<Pending>();

		public static void LoadLevel(int index) { pending.Add(new Pending { index = index }); }
		public static void LoadLevel(string name) { pending.Add(new Pending { name = name, index = -1 }); }
		public static AsyncOperation LoadLevelAsync(int index) { var p = new Pending { index = index, op = new AsyncOperation() }; pending.Add(p); return p.op; }
		public static AsyncOperation LoadLevelAsync(string name) { var p = new Pending { name = name, index = -1, op = new AsyncOperation() }; pending.Add(p); return p.op; }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { var p = new Pending { index = index, additive = true, op = new AsyncOperation() }; pending.Add(p); return p.op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { var p = new Pending { name = name, index = -1, additive = true, op = new AsyncOperation() }; pending.Add(p); return p.op; }
		public static void LoadLevelAdditive(string name) { LoadLevelAdditiveAsync(name); }

		internal static void LoadPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				var scene = EngineHost.scenes.FirstOrDefault(s => p.name == null ? s.index == p.index : s.name == p.name);
				if (scene == null) { Debug.LogError("Scene '" + (p.name ?? p.index.ToString()) + "' couldn't be loaded because it has not been added to the build settings"); continue; }
				if (!p.additive)
				{
					foreach (var g in Engine.objects.ToList())
						if (g.inScene && g.transform.parent == null && !g.keep) Engine.DestroyNow(g);
					loadedLevel = scene.index;
					loadedLevelName = scene.name;
					Time.timeSinceLevelLoad = 0;
				}
				EngineHost.Build(scene.build);
				if (p.op != null) p.op.isDone = true;
			}
		}
		internal static void Reset() { pending.Clear(); loadedLevel = 0; loadedLevelName = ""; isQuitting = false; lastOpenedURL = null; logMessageReceived = null; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

		public static void Quit()
		{
			isQuitting = true;
			Debug.Log("Application.Quit");
			foreach (var b in Engine.FindAll(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToList()) Engine.Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("Application.OpenURL " + url); }
	}

	public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get; set; }
		internal static void Press(KeyCode key) { next.Add(key); }
		internal static void StartFrame() { down.Clear(); down.UnionWith(next); next.Clear(); }
		internal static void EndFrame() { }
		internal static void Reset() { down.Clear(); next.Clear(); axes.Clear(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var parts = line.Split('\t');
						if (parts.Length != 3) continue;
						var text = Uri.UnescapeDataString(parts[2]);
						values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(text) : parts[0] == "f" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
					}
				return values;
			}
		}
		internal static void Unload() { values = null; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static Object FromFile(string file)
		{
			var path = Path.GetRelativePath(Folder, file).Replace('\\', '/');
			path = path.Substring(0, path.Length - Path.GetExtension(path).Length);
			if (!registered.TryGetValue(path, out var asset))
				registered[path] = asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			return asset;
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
			var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
				if (Directory.Exists(dir))
				{
					var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
					if (file != null) return FromFile(file);
				}
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			var prefix = path.Trim('/');
			var found = registered.Where(kv => (prefix == "" || kv.Key.StartsWith(prefix + "/")) && type.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToList();
			var dir = Path.Combine(Folder, prefix);
			if (Directory.Exists(dir) && type.IsAssignableFrom(typeof(TextAsset)))
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) { var a = FromFile(f); if (!found.Contains(a)) found.Add(a); }
			return found.ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var assets = registered.Values.SelectMany(a => a is GameObject g ? g.Hierarchy(true).Cast<Object>().Concat(g.GetComponentsInChildren<Component>(true)) : new[] { a });
			return assets.OfType<T>().Concat(Engine.FindAll(typeof(T), true).Cast<T>()).Distinct().ToArray();
		}
		public static void UnloadUnusedAssets() { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320;
		public static int sleepTimeout { get; set; }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static int systemMemorySize { get; set; } = 2048;
		public static int graphicsMemorySize { get; set; } = 512;
		public static int processorCount { get; set; } = 4;
		public static string operatingSystem { get; set; } = "Android OS 7.0 / API-24";
		public static bool graphicsMultiThreaded { get; set; } = true;
		public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
		public static string deviceModel { get; set; } = "Stand-in device";
		public static string deviceUniqueIdentifier { get; set; } = "stand-in-device";
		internal static void Reset() { systemMemorySize = 2048; graphicsMemorySize = 512; processorCount = 4; graphicsMultiThreaded = true; }
	}

	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		static int level;
		public static string[] names { get; set; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int particleRaycastBudget { get; set; } = 256;
		public static int masterTextureLimit { get; set; }
		public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static float shadowDistance { get; set; }
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static int pixelLightCount { get; set; }
		internal static void Reset() { level = 0; particleRaycastBudget = 256; masterTextureLimit = 0; blendWeights = BlendWeights.FourBones; anisotropicFiltering = AnisotropicFiltering.Enable; }
	}

	public static class AudioSettings
	{
		public static double dspTime { get; internal set; }
	}
}
