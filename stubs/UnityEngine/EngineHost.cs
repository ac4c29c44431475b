// Not a Unity API: the door through which the host (the example host or a test) does Unity's part:
// runs frames, registers scenes and resources, passes input and starts a fresh world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Scene { public int index; public string name; public Action build; }
		internal static readonly List<Scene> scenes = new List<Scene>();

		/// <summary>When set, an exception thrown by a script stops the frame instead of being logged.</summary>
		public static bool RethrowExceptions { get; set; }

		public static void Step(float deltaTime) { Engine.Step(deltaTime); }
		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Step(deltaTime);
		}
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.index == index || s.name == name);
			scenes.Add(new Scene { index = index, name = name, build = build });
		}
		/// <summary>Builds scene objects as a scene load does: Awake and OnEnable run once all of them stand, with their fields set.</summary>
		public static void Build(Action build)
		{
			Engine.deferDepth++;
			try { build(); }
			finally { Engine.EndDefer(); }
		}
		/// <summary>Builds an asset (a prefab): objects made inside are not in the scene and get no lifecycle calls.</summary>
		public static T Asset<T>(string path, Func<T> build) where T : Object
		{
			Engine.buildingAsset++;
			try { var asset = build(); if (path != null) AddResource(path, asset); return asset; }
			finally { Engine.buildingAsset--; }
		}
		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject g) foreach (var o in g.Hierarchy(true)) { o.isAsset = true; Engine.objects.Remove(o); }
			Resources.registered[path] = asset;
		}
		public static void PressKey(KeyCode key) { Input.Press(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Unload();
			Physics.Reset();
			Resources.registered.Clear();
			scenes.Clear();
			AudioSettings.dspTime = 0;
			SystemInfo.Reset();
			QualitySettings.Reset();
			Screen.width = 1280; Screen.height = 720;
			LightmapSettings.lightProbes = null;
			AI.NavMesh.triangulation = new AI.NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };
		}
	}
}
