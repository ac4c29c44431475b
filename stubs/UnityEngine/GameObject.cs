// Stand-in for Unity's GameObject: components, activation with OnEnable / OnDisable, tags, layers,
// Find by name or path, SendMessage and BroadcastMessage by reflection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keep;
		bool _active = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.buildingAsset > 0;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.go = this;
			transform.awoken = true;
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !destroyed && !isAsset; } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool before = activeInHierarchy;
			_active = value;
			if (before != activeInHierarchy && inScene && !Engine.deferring) Engine.ActivationChanged(this, value);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) Engine.MakeRect(this);
				return transform;
			}
			if (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type)) Engine.MakeRect(this);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in r.types) if (GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.InitSerialized(c);
			c.go = this;
			components.Add(c);
			if (inScene) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (var g in child.gameObject.Hierarchy(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Hierarchy(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in Hierarchy(false).ToList()) any |= Engine.Send(g, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static IEnumerable<GameObject> Active { get { return Engine.objects.Where(g => g.inScene && g.activeInHierarchy).ToList(); } }
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				foreach (var root in Active.Where(g => g.transform.parent == null && g.name == path.Substring(0, slash)))
				{
					var t = root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Active.FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return Active.FirstOrDefault(g => g.tag == tag); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Active.Where(g => g.tag == tag).ToArray(); }
	}
}
