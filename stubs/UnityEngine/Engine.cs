// Stand-in for the Unity engine's player loop: the world of scene objects, lifecycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, deferred
// Destroy, Instantiate copies and scene loading. EngineHost is the host's door to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Component> deferred = new List<Component>();
		internal static int buildingAsset, deferDepth;
		internal static bool deferring { get { return deferDepth > 0; } }

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue((type, name), out var found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		internal static object Call(Component c, string method) { return Invoke(c, method, null, false, out bool found); }
		internal static object Invoke(Component c, string method, object arg, bool hasArg, out bool found)
		{
			var methods = Methods(c.GetType(), method);
			found = methods.Length > 0;
			if (!found) return null;
			var m = methods.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0) && (!hasArg || arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods[0];
			var args = m.GetParameters().Length == 0 ? new object[0] : new[] { hasArg ? arg : null };
			try { return m.Invoke(c, args); }
			catch (ArgumentException)
			{
				Debug.LogError("Failed to call function " + method + " of class " + c.GetType().Name + ": wrong argument type " + arg.GetType().Name);
				return null;
			}
			catch (TargetInvocationException e)
			{
				if (EngineHost.RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (c.destroyed) continue;
				Invoke(c, method, value, value != null, out bool found);
				any |= found;
			}
			return any;
		}

		internal static void Awaken(Component c)
		{
			if (deferring) { deferred.Add(c); return; }
			if (c.awoken || c.destroyed || !c.go.inScene || !c.go.activeInHierarchy) return;
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed && c.go.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			var list = deferred.ToList();
			deferred.Clear();
			foreach (var c in list) Awaken(c);
		}

		internal static void ActivationChanged(GameObject root, bool active)
		{
			foreach (var c in root.components.ToList())
			{
				if (c.destroyed || c is Transform) continue;
				if (active)
				{
					if (!c.awoken) Awaken(c);
					else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
				}
				else
				{
					if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
					if (c is MonoBehaviour m) coroutines.RemoveAll(x => x.owner == m);
				}
			}
			foreach (var child in root.transform.children.ToList())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c, g.activeInHierarchy);
				g.transform._parent?.children.Remove(g.transform);
				g.transform._parent = null;
				g.transform.destroyed = true;
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component comp) { DestroyComponent(comp, comp.go.activeInHierarchy); comp.go.components.Remove(comp); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c.awoken && active && c is Behaviour b && b.enabled) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour m)
			{
				coroutines.RemoveAll(x => x.owner == m);
				invokes.RemoveAll(x => x.owner == m);
			}
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (var g in objects.ToList())
			{
				if (!g.inScene || (!includeInactive && !g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void MakeRect(GameObject g)
		{
			if (g.transform is RectTransform) return;
			var old = g.transform;
			var rect = new RectTransform { go = g, awoken = true, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rect._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rect;
			foreach (var child in old.children) { child._parent = rect; rect.children.Add(child); }
			g.components[g.components.IndexOf(old)] = rect;
			g.transform = rect;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = MethodName(routine) };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static string MethodName(IEnumerator routine)
		{
			var n = routine.GetType().Name;
			return n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frameCount <= c.yieldFrame) return false;
			switch (c.waiting)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					c.done = true;
					coroutines.Remove(c);
					if (EngineHost.RethrowExceptions) throw;
					Debug.LogException(e);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
				if (current is CustomYieldInstruction custom) { c.stack.Push(custom); }
				c.waiting = current;
				c.yieldFrame = Time.frameCount;
				if (current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Transform parent, bool placed = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = original is Material mat ? new Material(mat) : original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			deferDepth++;
			var root = CopyTree(go, map, pairs);
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			root.name = go.name + "(Clone)";
			if (parent != null) { root.transform._parent = parent; parent.children.Add(root.transform); }
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			foreach (var pair in pairs) Awaken(pair.Value);
			EndDefer();
			return map[original];
		}

		static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
			copy.isAsset = false;
			if (!g.activeSelf) copy.SetActive(false);
			if (g.transform is RectTransform) MakeRect(copy);
			CopyFields(g.transform, copy.transform, map);
			map[g] = copy;
			map[g.transform] = copy.transform;
			foreach (var c in g.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = copy;
				copy.components.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var child in g.transform.children)
			{
				var cc = CopyTree(child.gameObject, map, pairs);
				cc.transform._parent = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;
		static bool IsEngineType(Type t) { return t.Assembly == engineAssembly; }

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (t == typeof(Transform) && (f.Name == "_parent" || f.Name == "children")) continue;
					if (IsEngineType(t)) { yield return f; continue; }
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType)) yield return f;
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// Unity's serializer never leaves a serialized string, array, list or serializable class null.
		internal static void InitSerialized(object obj, int depth = 0)
		{
			if (depth > 5 || IsEngineType(obj.GetType())) return;
			foreach (var f in SerializedFields(obj.GetType()))
			{
				if (f.GetValue(obj) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				var t = f.FieldType;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
				f.SetValue(obj, v);
				if (!t.IsArray && t != typeof(string) && !(v is IList)) InitSerialized(v, depth + 1);
			}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is Delegate || depth > 7) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var type = value.GetType();
			if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = CopyValue(e.Value, map, depth + 1);
				return dict;
			}
			if (type.IsValueType || !Serializable(type) || type.IsGenericType) return value;
			var instance = New(type);
			foreach (var f in SerializedFields(type)) f.SetValue(instance, CopyValue(f.GetValue(value), map, depth + 1));
			return instance;
		}

		// ---- frames ----
		internal static void Step(float dt)
		{
			Input.StartFrame();
			Time.Advance(dt);
			foreach (var b in Behaviours()) if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
				}
			Physics.Step(dt);
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (!c.done && coroutines.Contains(c) && Ready(c)) Advance(c);
			foreach (var i in invokes.ToList())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				if (!i.owner.destroyed) Invoke(i.owner, i.method, null, false, out bool found);
			}
			foreach (var g in objects.ToList()) if (g.inScene && g.activeInHierarchy)
					foreach (var c in g.components.ToList()) if (c is ITicking t && !c.destroyed) t.Tick(dt);
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate");
			EndOfFrame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => g.inScene).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void EndOfFrame()
		{
			foreach (var d in destroyQueue.ToList())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			Application.LoadPending();
			Input.EndFrame();
		}

		internal static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); deferred.Clear();
			buildingAsset = deferDepth = 0;
		}
	}

	internal interface ITicking { void Tick(float dt); }
}
