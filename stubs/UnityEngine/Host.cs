// Stand-in for the Unity engine: the host's side of the engine (the player loop, scene loading,
// the world's objects). The example and the tests register scene builders, run frames and reset it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		internal static long nextOrder, frame;
		internal static double time;
		internal static bool loading;
		internal static int pendingScene = -1;
		static Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The build index of the scene loaded last.</summary>
		public static int scene { get; private set; } = -1;
		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested { get; internal set; }

		public static void RegisterScene(int buildIndex, Action build) { builders[buildIndex] = build; }

		/// <summary>Everything destroyed, DontDestroyOnLoad objects too; input and time cleared.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) DestroyNow(g);
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingOps.Clear();
			pendingScene = -1;
			scene = -1;
			time = 0;
			frame = 0;
			quitRequested = false;
			Time.deltaTime = 0;
			Input.Clear();
			Physics.touching.Clear();
		}

		/// <summary>Runs one frame of the player loop with the given delta time.</summary>
		public static void Frame(float dt)
		{
			Time.deltaTime = dt;
			if (pendingScene >= 0) Load();
			// Unlike Unity, each frame here runs only Start, Update, trigger handling and
			// coroutines; no FixedUpdate or LateUpdate is ever called.
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awoken && !mb.started && Live(mb) && mb.enabled)
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			foreach (MonoBehaviour mb in Scripts())
				if (mb.started && Live(mb) && mb.enabled) Call(mb, "Update", null);
			Physics.RunTriggers();
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!Live(co.owner)) co.done = true;
				else if (co.lastFrame < frame && time >= co.resumeAt - 1e-6) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Input.EndFrame();
			time += dt;
			frame++;
		}

		static MonoBehaviour[] Scripts() => components.OfType<MonoBehaviour>().ToArray();
		static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

		static void Load()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.keep) DestroyNow(g);
			coroutines.RemoveAll(c => c.owner.destroyed);
			scene = index;
			loading = true;
			try { builders[index](); }
			finally { loading = false; }
			foreach (MonoBehaviour mb in Scripts())
				if (!mb.awoken && Live(mb)) Awake(mb);
			// Unlike Unity, which loads asynchronously over several frames, every pending
			// AsyncOperation is marked done as soon as the scene builder has run.
			foreach (AsyncOperation op in pendingOps) op.isDone = true;
			pendingOps.Clear();
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
		}

		internal static void AwakeBelow(GameObject g)
		{
			foreach (MonoBehaviour mb in g.transform.GetComponentsInChildren<MonoBehaviour>().OrderBy(m => m.order))
				if (Live(mb)) Awake(mb);
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine co in coroutines)
				if (!co.owner.gameObject.activeInHierarchy) co.done = true;
		}

		internal static void Step(Coroutine co)
		{
			co.lastFrame = frame;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
				return;
			}
			// Only WaitForSeconds delays a coroutine here. Any other yielded value, such as a
			// nested coroutine or a WaitUntil, resumes it on the next frame, whereas Unity waits
			// for those.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
		}

		internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy)
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed) continue;
					received |= Call(mb, name, value);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>Calls a message of any visibility; one without a parameter is called even when a value is given.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Method(mb.GetType(), name, true);
			if (m == null || value == null && Method(mb.GetType(), name, false) != null) m = Method(mb.GetType(), name, false);
			if (m == null) return false;
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name, bool withParameter)
		{
			if (methods.TryGetValue((type, name, withParameter), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (withParameter ? 1 : 0));
			return methods[(type, name, withParameter)] = found;
		}

		/// <summary>
		/// Destroying here never sends OnDisable or OnDestroy, which Unity calls on a destroyed
		/// object's scripts.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform) DestroyNow(child.gameObject);
				g.transform.Detach();
				foreach (Component c in g.components) { c.destroyed = true; components.Remove(c); }
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				c.go.components.Remove(c);
				components.Remove(c);
			}
			o.destroyed = true;
		}

		/// <summary>Public fields left null get what Unity's serializer leaves in a scene.</summary>
		internal static void SetSerializedDefaults(object target, int depth = 0)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (t == typeof(AnimationCurve)) value = new AnimationCurve();
				else if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !typeof(Object).IsAssignableFrom(t) && depth < 4 && t.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(t);
					SetSerializedDefaults(value, depth + 1);
				}
				if (value != null) f.SetValue(target, value);
			}
		}
	}
}
