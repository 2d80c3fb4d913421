// Stand-in for the Unity player loop; Host is not Unity API but the host program's side: scene lists, frames, input state, quit/scene requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static Stopwatch clock = Stopwatch.StartNew();

		/// <summary>The scene's root objects in creation order (children are in transform sibling order).</summary>
		public static IReadOnlyList<GameObject> RootObjects => roots;

		// Input the host sets; a frame reads it at its start.
		public static readonly HashSet<string> Buttons = new HashSet<string>();           // held Rewired actions
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>(); // Rewired axes
		public static readonly HashSet<int> MouseButtons = new HashSet<int>();            // held legacy mouse buttons
		public static readonly Dictionary<string, float> InputAxes = new Dictionary<string, float>(); // legacy Input.GetAxis
		public static Vector2 MouseScroll;
		public static void Hold(string action) => Buttons.Add(action);
		public static void Release(string action) => Buttons.Remove(action);
		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
		internal static HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>();

		public static bool QuitRequested { get; private set; }
		public static string SceneRequested { get; private set; }
		public static event Action<string> OnLoadScene;
		internal static void RequestQuit() { QuitRequested = true; }
		internal static void RequestScene(string name) { SceneRequested = name; OnLoadScene?.Invoke(name); }

		/// <summary>Every GameObject of the scene, roots in order, each followed by its children.</summary>
		public static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(Subtree);
		static IEnumerable<GameObject> Subtree(GameObject go) =>
			new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Subtree(t.gameObject)));

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, then the Destroy queue.</summary>
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;

			var before = held;
			held = new HashSet<string>(Buttons);
			down = new HashSet<string>(held.Except(before));
			var mouseBefore = mouseHeld;
			mouseHeld = new HashSet<int>(MouseButtons);
			mouseDown = new HashSet<int>(mouseHeld.Except(mouseBefore));

			for (int i = 0; i < Components.Count; i++)
			{
				Component c = Components[i];
				if (!c.started && Live(c)) { c.started = true; Call(c, "Start"); }
			}
			foreach (Component c in Components.ToArray()) if (c.started && Live(c)) Call(c, "Update");
			Resume(false);
			foreach (Component c in Components.ToArray()) if (c.started && Live(c)) Call(c, "LateUpdate");
			Resume(true);
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			Components.RemoveAll(c => c.destroyed);
		}

		/// <summary>Destroys every object at once and forgets all state (input, requests, PlayerPrefs cache, shader globals, time).</summary>
		public static void Reset()
		{
			// As a scene unloads: every component is disabled before any is destroyed.
			foreach (Component c in AllObjects().SelectMany(g => g.components).ToArray()) if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear(); Components.Clear(); destroyQueue.Clear(); coroutines.Clear();
			Buttons.Clear(); Axes.Clear(); MouseButtons.Clear(); InputAxes.Clear();
			MouseScroll = default;
			held.Clear(); down.Clear(); mouseHeld.Clear(); mouseDown.Clear();
			QuitRequested = false; SceneRequested = null;
			PlayerPrefs.Forget();
			Shader.Forget();
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.frameCount = 0;
			clock = Stopwatch.StartNew();
		}

		static bool Live(Component c) => c.enabledCalled && !c.destroyed;

		// Brings one component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
		internal static void Sync(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken && c.gameObject.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
			bool on = !c.destroyed && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);
			if (on && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
			else if (!on && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
		}

		// Same for a whole subtree after SetActive or SetParent; an inactive object's coroutines stop.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Sync(c);
			if (!go.activeInHierarchy) coroutines.ForEach(co => { if (co.owner.gameObject == go) co.done = true; });
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		static void Call(Component c, string name)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(c, null) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void QueueDestroy(Object o)
		{
			if (o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				GameObject[] all = Subtree(go).ToArray();
				Component[] comps = all.SelectMany(g => g.components).ToArray();
				foreach (Component c in comps) if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
				foreach (Component c in comps) if (c.awoken) Call(c, "OnDestroy");
				foreach (Component c in comps) Forget(c);
				foreach (GameObject g in all) g.destroyed = true;
				if (go.transform.parent is null) roots.Remove(go); else go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component c && c is not Transform)
			{
				if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
				if (c.awoken) Call(c, "OnDestroy");
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else if (o is not Component) o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			coroutines.ForEach(co => { if (co.owner == (object)c) co.done = true; });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine) =>
			coroutines.ForEach(co => { if (co.owner == (object)owner && (routine == null || co.root == routine)) co.done = true; });

		// Resumes the coroutines whose wait is over: after Update (null, WaitForSeconds, another coroutine) or at the end of the frame.
		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				bool due = endOfFrame ? co.wait is WaitForEndOfFrame
					: co.wait is not WaitForEndOfFrame && co.frame < Time.frameCount && Time.time >= co.until && (co.wait is not Coroutine other || other.done);
				if (due) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		// Runs a coroutine up to its next yield; a yielded IEnumerator runs nested.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = top.Current;
				co.frame = Time.frameCount;
				co.until = co.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
				return;
			}
		}
	}
}
