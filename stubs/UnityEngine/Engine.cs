// Stand-in for Unity's player loop: scenes, lifecycle messages, frames, Invoke, coroutines, deferred Destroy.
// The host and the tests drive it with Engine.Frame(); there is no rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		internal class Pending { public MonoBehaviour owner; public string method; public float due; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Action> nextFrame = new List<Action>();
		internal static bool loading;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingLevel;
		static AsyncOperation pendingOperation;

		public static bool quit { get; internal set; }
		public static IEnumerable<GameObject> roots { get { return objects.FindAll(g => g && g.transform.parent == null); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Destroys every object (OnDisable runs, as when a player quits) and forgets the timers and settings of a run, so that a test starts afresh.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); nextFrame.Clear();
			pendingLevel = null; pendingOperation = null; quit = false; frames = 0;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0; Time.timeScale = 1;
			Application.loadedLevelName = null; Input.Clear();
			PlayerPrefs.Reload();
		}

		public static void LoadLevel(string name) { LoadNow(name); }

		/// <summary>Runs an outside service's answer at the start of the next frame, as a plugin's callback comes after the call.</summary>
		internal static void NextFrame(Action answer) { nextFrame.Add(answer); }

		public static void Frame()
		{
			frames++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time also moves one fixed step a frame, not by the clock; like Unity's, it
			// ignores timeScale.
			Time.realtimeSinceStartup += step;
			List<Action> answers = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action answer in answers)
				try { answer(); } catch (Exception e) { Report(e); }
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.started && Live(mb))
				{
					mb.started = true;
					if (mb.Send("Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			// FixedUpdate runs exactly once per frame here; Unity runs it as often as its fixed
			// timestep needs, which may be zero or several times a frame.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			foreach (Pending p in invokes.FindAll(p => p.due <= Time.time))
				if (invokes.Remove(p) && p.owner) p.owner.Send(p.method);
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && !c.endOfFrame && (c.ready == null || c.ready())) Step(c);
			Broadcast("LateUpdate");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.endOfFrame) Step(c);
			coroutines.RemoveAll(c => c.done);
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
				if (pendingOperation != null) pendingOperation.isDone = true;
				pendingOperation = null;
			}
			Input.Clear();
		}

		public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds / step); i < n && !quit; i++) Frame(); }

		public static void Send(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && Live(mb)) mb.Send(message, args);
		}

		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Live(mb)) mb.Send(message, args);
		}

		internal static bool Live(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), x => x.Name == name);
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static void Report(Exception e) { Console.WriteLine("[error] " + e); }

		internal static void LevelRequested(string name, AsyncOperation op) { pendingLevel = name; pendingOperation = op; }

		static void LoadNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			int first = objects.Count;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			foreach (GameObject go in objects.GetRange(first, objects.Count - first))
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
			if (mb.enabled && mb.gameObject.activeInHierarchy) mb.Send("OnEnable");
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.children.ToArray())
				foreach (GameObject g in Tree(t.gameObject)) yield return g;
		}

		internal static void Activate(GameObject go)
		{
			if (loading) return;
			foreach (GameObject g in Tree(go))
				if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Wake(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Tree(go))
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken)
						{
							if (mb.enabled) mb.Send("OnDisable");
							StopCoroutines(mb);
						}
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true; }

		static void DestroyNow(Object o)
		{
			// Neither path sends OnDestroy; Unity sends it to each destroyed behaviour that had
			// been awoken.
			if (!o) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				foreach (GameObject g in Tree(go))
				{
					foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.parent = null;
				behaviours.RemoveAll(b => b.destroyed);
				invokes.RemoveAll(p => !p.owner);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb) { if (mb.awoken && Live(mb)) mb.Send("OnDisable"); StopCoroutines(mb); behaviours.Remove(mb); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static void Step(Coroutine co)
		{
			co.ready = null;
			co.endOfFrame = false;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || !co.owner) { co.done = true; return; }
			object y = co.routine.Current;
			if (y is WaitForSeconds w) { float due = Time.time + w.seconds; co.ready = () => Time.time >= due; }
			else if (y is WaitForEndOfFrame) co.endOfFrame = true;
			else if (y is Coroutine inner) co.ready = () => inner.done;
			else if (y is IEnumerator nested) { Coroutine n = co.owner.StartCoroutine(nested); co.ready = () => n.done; }
			else if (y is AsyncOperation op) co.ready = () => op.isDone;
			else { int frame = frames; co.ready = () => frames > frame; }
		}

		static int frames;

		internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			bool was = loading;
			loading = true;
			var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer, selfActive = src.selfActive };
			loading = was;
			map[src] = copy;
			map[src.transform] = copy.transform;
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.localScale = src.transform.localScale;
			copy.transform.parent = parent;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				if (n is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) CloneTree(t.gameObject, copy.transform, map);
			return copy;
		}

		internal static void RemapTree(GameObject copy, Dictionary<object, object> map)
		{
			foreach (var pair in map)
			{
				if (!(pair.Key is Component src) || src is Transform) continue;
				// Copies every instance field, private and unserialized ones included; Unity's
				// Instantiate copies only serialized fields and leaves the rest of the clone at
				// its defaults.
				for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(src), map));
				if (src is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
			}
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object && map.TryGetValue(v, out object n)) return n;
			// Only arrays of objects are remapped; a List of objects, or a plain class holding
			// them, keeps pointing at the originals and is shared by both copies, whereas Unity
			// copies serialized lists and classes and remaps the references inside them.
			if (v is Object[] arr)
			{
				var a = (Array)arr.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			return v;
		}
	}
}
