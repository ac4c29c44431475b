// Stand-in for Unity's rendering and device parts, plain: Renderer, MeshRenderer, SkinnedMeshRenderer,
// Material, Shader, Texture, Sprite, Mesh, Camera, ParticleSystem, light probes, LightmapSettings, Gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue { get; set; } = 2000;
	}

	public class Texture : Object { public int width { get; set; } public int height { get; set; } }
	public class Texture2D : Texture { }
	public class RenderTexture : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; properties = new Dictionary<string, object>(source.properties); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }
		public bool HasProperty(string name) { return properties.ContainsKey(name); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return properties.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return properties.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
		public void SetInt(string name, int value) { properties[name] = (float)value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; }
		public Texture2D texture { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

	namespace Rendering
	{
		public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
		public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume }
		public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
		public struct SphericalHarmonicsL2
		{
			float[] coefficients;
			public float this[int rgb, int coefficient]
			{
				get { return coefficients == null ? 0 : coefficients[rgb * 9 + coefficient]; }
				set { if (coefficients == null) coefficients = new float[27]; coefficients[rgb * 9 + coefficient] = value; }
			}
		}
	}

	public class Renderer : Component, ITicking
	{
		Material[] _shared = new Material[0];
		bool instanced, seen;
		public bool enabled { get; set; } = true;
		/// <summary>Whether a camera sees it (host-set); OnBecameVisible / OnBecameInvisible follow it.</summary>
		public bool isVisible { get; set; } = true;
		void ITicking.Tick(float dt)
		{
			if (seen == (enabled && isVisible)) return;
			seen = !seen;
			Engine.Send(gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
		}
		public Material sharedMaterial { get { return _shared.FirstOrDefault(); } set { _shared = new[] { value }; instanced = false; } }
		public Material[] sharedMaterials { get { return _shared.ToArray(); } set { _shared = value.ToArray(); instanced = false; } }
		public Material material
		{
			get { Instance(); return _shared.FirstOrDefault(); }
			set { _shared = new[] { value }; instanced = true; }
		}
		public Material[] materials { get { Instance(); return _shared.ToArray(); } set { _shared = value.ToArray(); instanced = true; } }
		void Instance()
		{
			if (instanced) return;
			_shared = _shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
			instanced = true;
		}
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
		public bool useLightProbes { get { return lightProbeUsage != Rendering.LightProbeUsage.Off; } set { lightProbeUsage = value ? Rendering.LightProbeUsage.BlendProbes : Rendering.LightProbeUsage.Off; } }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public Transform probeAnchor { get; set; }
		public int sortingOrder { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public int positionCount { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			var h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Math.Max(l.z, 1e-5f);
			var w = h * Screen.width / Screen.height;
			return new Vector3(0.5f + l.x / w / 2, 0.5f + l.y / h / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			var h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var w = h * Screen.width / Screen.height;
			return new Ray(transform.position, transform.TransformDirection(new Vector3((p.x - 0.5f) * 2 * w, (p.y - 0.5f) * 2 * h, 1)));
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0)); }
	}

	public class Light : Behaviour { public float intensity { get; set; } = 1f; public Color color { get; set; } = Color.white; }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public float duration { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
	}

	public class LightProbeGroup : Behaviour
	{
		public Vector3[] probePositions { get; set; } = new Vector3[0];
	}

	public class LightProbes : Object
	{
		public Vector3[] positions { get; set; } = new Vector3[0];
		public Rendering.SphericalHarmonicsL2[] bakedProbes { get; set; } = new Rendering.SphericalHarmonicsL2[0];
		public int count { get { return positions.Length; } }
	}

	public static class LightmapSettings
	{
		public static LightProbes lightProbes { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
