// Stand-in for the Unity engine's player loop: it keeps the scene's objects, calls the scripts' own
// methods by reflection (Awake, Start, FixedUpdate, Update, LateUpdate, physics messages,
// OnApplicationQuit), runs Invoke and coroutines, destroys at the end of the frame and loads scenes
// through the host program's builders. Not part of the engine's API: the host program (example/)
// drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Coroutine { }

	public static class Host
	{
		internal sealed class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		internal sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int steppedFrame;
			public Coroutine handle;
			public string name;
		}

		sealed class Posted
		{
			public Action action;
			public float due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Posted> posted = new List<Posted>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Action> inputFrames = new List<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string[] sceneNames = new string[0];
		static Action<int> sceneBuilder;
		static int? pendingScene;
		static int pendingFrame;
		static float fixedTime;
		static bool quitRequested;

		/// <summary>Where every output line goes.</summary>
		public static TextWriter Out = Console.Out;

		/// <summary>Set once Application.Quit has ended the program.</summary>
		public static bool HasQuit { get; private set; }

		internal static int ActiveScene { get; private set; }

		internal static string SceneName(int index) => sceneNames[index];

		/// <summary>Starts a fresh player: no objects, time at zero, the scripts' static fields cleared as a
		/// new run of the app would have them, and the build's scene list with the builder that fills a
		/// scene's objects when it loads.</summary>
		public static void Start(string[] scenes, Action<int> builder)
		{
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			routines.Clear();
			posted.Clear();
			doomed.Clear();
			inputFrames.Clear();
			Physics.contacts.Clear();
			Physics2D.Reset();
			Input.Reset();
			AndroidDevice.Reset();
			Time.Reset();
			CanvasRenderer.Reset();
			ChartboostSDK.Chartboost.Reset();
			Facebook.Unity.FacebookGraph.Reset();
			Purchasing.UnityPurchasing.Reset();
			Advertisements.Advertisement.NextResult = Advertisements.ShowResult.Finished;
			GoogleMobileAds.Common.AdService.FailLoads = false;
			WWW.Latency.Clear();
			// A fixed seed makes every run draw the same numbers; Unity seeds its generator
			// differently on each launch.
			Random.state = new System.Random(1);
			pendingScene = null;
			fixedTime = 0;
			quitRequested = HasQuit = false;
			sceneNames = scenes;
			sceneBuilder = builder;
			ResetScriptStatics(typeof(Host).Assembly);
		}

		static void ResetScriptStatics(Assembly assembly)
		{
			IEnumerable<Type> types = assembly.GetTypes().Where(t => t.Namespace == null && !t.ContainsGenericParameters);
			// Constructed generic base types are added too, since each closed generic type has its
			// own static fields.
			foreach (Type type in types.Concat(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType)).Distinct())
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Fields get their type's default, not their initializer, so a static written
					// as = 3 reads 0 after Start, unlike a fresh app run; readonly and const
					// fields keep their values.
					if (!f.IsInitOnly && !f.IsLiteral)
					{
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					}
				}
			}
		}

		public static void Print(string line) => Out.WriteLine(line);

		/// <summary>The first object of that name, active or not.</summary>
		public static GameObject FindAny(string name) => objects.FirstOrDefault(g => g.name == name);

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			int index = Array.IndexOf(sceneNames, name);
			if (index < 0)
			{
				Print("[error] Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			}
			return index;
		}

		/// <summary>A load happens at the end of the frame, an asynchronous one at the end of the next.</summary>
		internal static void RequestLoad(int index, bool async = false)
		{
			if (index >= 0 && index < sceneNames.Length)
			{
				pendingScene = index;
				pendingFrame = Time.frameCount + (async ? 1 : 0);
			}
			else if (index >= 0)
			{
				Print("[error] Scene with build index " + index + " couldn't be loaded");
			}
		}

		/// <summary>Loads a scene at once: every object not kept on load is destroyed, then the builder
		/// makes the new scene's objects.</summary>
		public static void LoadNow(int index)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
			{
				DestroyNow(g);
			}
			Physics.contacts.Clear();
			Physics2D.Reset();
			ActiveScene = index;
			Print("[scene] " + index + " " + sceneNames[index]);
			sceneBuilder(index);
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			// Climbs to the root and keeps the whole tree, where Unity keeps nothing and logs a
			// warning for an object that is not a root.
			while (g.transform.parent != null)
			{
				g = g.transform.parent.gameObject;
			}
			g.keep = true;
		}

		/// <summary>Takes an object (and its children) out of the scene so that it serves as a prefab asset:
		/// never found, updated or destroyed with the scene, only copied by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject g)
		{
			g.isAsset = true;
			foreach (GameObject c in Hierarchy(g))
			{
				objects.Remove(c);
				behaviours.RemoveAll(b => b.gameObject == c);
			}
			return g;
		}

		static IEnumerable<GameObject> Hierarchy(GameObject g) =>
			new[] { g }.Concat(g.transform.children.SelectMany(c => Hierarchy(c.gameObject)));

		// ---- life cycle ----

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b && !c.gameObject.isAsset)
			{
				behaviours.Add(b);
				if (c.gameObject.activeInHierarchy)
				{
					Awake(b);
				}
			}
		}

		internal static void Activated(GameObject g)
		{
			if (g.activeInHierarchy)
			{
				foreach (MonoBehaviour b in Hierarchy(g).Where(o => o.active).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
				{
					Awake(b);
				}
			}
		}

		/// <summary>
		/// Unity sends OnEnable right after Awake; this method sends only Awake.
		/// </summary>
		static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject != null && b.gameObject.activeInHierarchy;

		static void RunStarts()
		{
			List<MonoBehaviour> ready;
			while ((ready = behaviours.Where(b => b.awoken && !b.started && b.enabled && Live(b)).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in ready.Where(b => !b.started && Live(b)))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started && b.enabled && Live(b))
				{
					Send(b, method);
				}
			}
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			if (!methods.TryGetValue((type, name, args), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				}
				methods[(type, name, args)] = m;
			}
			return m;
		}

		/// <summary>Calls a script's own method by name; an exception it throws is printed and the frame
		/// goes on, as the engine does.</summary>
		internal static void Send(object target, string method, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), method, args.Length);
			if (m == null)
			{
				return;
			}
			object result = Guard(() => m.Invoke(target, args), target.GetType().Name + "." + method);
			if (result is IEnumerator e && target is MonoBehaviour owner)
			{
				StartRoutine(owner, e);
			}
		}

		internal static object Guard(Func<object> call, string where)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Print("[exception] " + inner.GetType().Name + ": " + inner.Message + " (" + where + ")");
				return null;
			}
		}

		internal static void SendToObject(GameObject g, string method, object arg)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList())
			{
				Send(b, method, arg);
			}
		}

		// ---- Invoke, coroutines and posted callbacks ----

		internal static void Invoke(MonoBehaviour target, string method, float time) =>
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time });

		/// <summary>Starts the owner's coroutine method of that name, with one argument.</summary>
		internal static Coroutine StartRoutine(MonoBehaviour owner, string method, object arg) =>
			StartRoutine(owner, (IEnumerator)Method(owner.GetType(), method, 1).Invoke(owner, new[] { arg }), method);

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name = null)
		{
			Routine r = new Routine { owner = owner, body = body, handle = new Coroutine(), name = name };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			r.steppedFrame = Time.frameCount;
			bool more = (bool)(Guard(() => r.body.MoveNext(), r.owner.GetType().Name + " coroutine") ?? false);
			if (!more)
			{
				routines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			if (r.wait is WaitForSeconds w)
			{
				r.until = Time.time + w.seconds;
			}
		}

		static void ResumeRoutines(bool fixedStep)
		{
			foreach (Routine r in routines.ToList())
			{
				if (!routines.Contains(r))
				{
					continue;
				}
				if (!Live(r.owner))
				{
					routines.Remove(r);
					continue;
				}
				// A routine waiting on anything other than null, WaitForSeconds, a finished WWW or
				// (on fixed steps) WaitForFixedUpdate never resumes here, so yielding a started
				// Coroutine waits forever, while Unity resumes it when that coroutine ends.
				bool ready = fixedStep
					? r.wait is WaitForFixedUpdate
					: r.steppedFrame < Time.frameCount && (r.wait == null || (r.wait is WaitForSeconds && Time.time >= r.until) || (r.wait is WWW www && www.isDone));
				if (ready)
				{
					Step(r);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
			{
				if (invokes.Remove(i) && !i.target.destroyed)
				{
					Send(i.target, i.method);
				}
			}
		}

		/// <summary>Queues a callback that an outside service answers on a later frame, on the main thread.</summary>
		public static void Post(Action action, float delay = 0) => posted.Add(new Posted { action = action, due = Time.unscaledTime + delay });

		static void RunPosted()
		{
			foreach (Posted p in posted.Where(p => p.due <= Time.unscaledTime).ToList())
			{
				posted.Remove(p);
				Guard(() => { p.action(); return null; }, "callback");
			}
		}

		// ---- destroy and instantiate ----

		internal static void Destroy(Object obj)
		{
			if (obj is object)
			{
				doomed.Add(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj is GameObject g)
			{
				foreach (GameObject c in Hierarchy(g).ToList())
				{
					c.destroyed = true;
					objects.Remove(c);
					foreach (Component comp in c.components.ToList())
					{
						DestroyNow(comp);
					}
				}
				g.transform.parentTransform?.children.Remove(g.transform);
			}
			else if (obj is Component comp)
			{
				// No OnDisable or OnDestroy message is sent here, unlike Unity.
				comp.destroyed = true;
				if (comp is MonoBehaviour b)
				{
					behaviours.Remove(b);
					invokes.RemoveAll(i => i.target == b);
					routines.RemoveAll(r => r.owner == b);
				}
				if (!(comp is Transform))
				{
					comp.gameObject.components.Remove(comp);
				}
			}
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			foreach (GameObject g in Hierarchy(copy))
			{
				foreach (Component c in g.components.ToList())
				{
					Added(c);
				}
			}
			return original is GameObject ? copy : map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			g.tag = source.tag;
			g.active = source.active;
			map[source] = g;
			map[source.transform] = g.transform;
			CopyFields(source.transform, g.transform, map);
			g.transform.SetParent(parent, false);
			foreach (Component c in source.components.Skip(1))
			{
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				Copy(child.gameObject, g.transform, map);
			}
			return g;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field not NonSerialized or readonly is copied, private ones
					// included, where Unity copies only public or SerializeField ones; lists and
					// non-Object arrays stay shared with the original instead of being deep-copied
					// as Unity does.
					if (f.IsNotSerialized || f.IsInitOnly)
					{
						continue;
					}
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
					{
						value = mapped;
					}
					else if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (copy.GetValue(i) is Object item && map.TryGetValue(item, out Object m))
							{
								copy.SetValue(m, i);
							}
						}
						value = copy;
					}
					f.SetValue(to, value);
				}
			}
		}

		// ---- the frame ----

		/// <summary>Queues the input state of coming frames, one action a frame.</summary>
		public static void QueueInput(params Action[] frames) => inputFrames.AddRange(frames);

		public static bool InputPending => inputFrames.Count > 0;

		/// <summary>Runs one frame of 1/60 s of game time, scaled by Time.timeScale.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			// Each frame advances exactly 1/60 s unscaled, where Unity measures the real time
			// between frames.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.unscaledTime += Time.unscaledDeltaTime;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			float frameDelta = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Physics2D.Step();
				ResumeRoutines(true);
			}
			Time.deltaTime = frameDelta;
			Input.NextFrame();
			if (inputFrames.Count > 0)
			{
				Action input = inputFrames[0];
				inputFrames.RemoveAt(0);
				input();
			}
			RunStarts();
			CallAll("Update");
			RunInvokes();
			ResumeRoutines(false);
			RunPosted();
			CallAll("LateUpdate");
			CanvasRenderer.Advance();
			foreach (Object o in doomed.ToList())
			{
				DestroyNow(o);
			}
			doomed.Clear();
			if (quitRequested)
			{
				Print("[quit]");
				foreach (MonoBehaviour b in behaviours.ToList())
				{
					Send(b, "OnApplicationQuit");
				}
				HasQuit = true;
			}
			else if (pendingScene.HasValue && pendingFrame <= Time.frameCount)
			{
				int index = pendingScene.Value;
				pendingScene = null;
				LoadNow(index);
			}
		}

		internal static void Quit() => quitRequested = true;

		// ---- pointer events, as the event system sends them ----

		static PointerEventData Pointer(GameObject target, Vector2 position) =>
			new PointerEventData(EventSystem.current) { pointerPress = target, position = position };

		static void Handlers<T>(GameObject target, Action<T> call)
		{
			// Handlers are looked up only on the target's own components; Unity's event system
			// also climbs to parents to find one.
			foreach (T handler in target.components.OfType<T>().ToList())
			{
				Guard(() => { call(handler); return null; }, typeof(T).Name);
			}
		}

		/// <summary>Pointer down, up and click on an active object: its pointer handlers and its Button.</summary>
		public static void Click(GameObject target) => QueueInput(() =>
		{
			Vector2 at = ScreenPoint(target);
			Input.mousePosition = at;
			PointerEventData e = Pointer(target, at);
			Handlers<IPointerDownHandler>(target, h => h.OnPointerDown(e));
			Handlers<IPointerUpHandler>(target, h => h.OnPointerUp(e));
			Handlers<IPointerClickHandler>(target, h => h.OnPointerClick(e));
		});

		/// <summary>Pointer down at one screen point, a drag over several frames to the other, then up.</summary>
		public static void Drag(GameObject target, Vector2 from, Vector2 to)
		{
			const int steps = 6;
			PointerEventData e = Pointer(target, from);
			QueueInput(() =>
			{
				Input.mousePosition = from;
				Handlers<IPointerDownHandler>(target, h => h.OnPointerDown(e));
			});
			for (int i = 1; i <= steps; i++)
			{
				Vector2 at = Vector2.Lerp(from, to, i / (float)steps);
				bool last = i == steps;
				QueueInput(() =>
				{
					Input.mousePosition = at;
					e.position = at;
					int threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
					if (!e.dragging && (at - from).magnitude >= threshold)
					{
						e.dragging = true;
						Handlers<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
					}
					if (e.dragging)
					{
						Handlers<IDragHandler>(target, h => h.OnDrag(e));
					}
					if (last)
					{
						Handlers<IPointerUpHandler>(target, h => h.OnPointerUp(e));
						if (e.dragging)
						{
							Handlers<IEndDragHandler>(target, h => h.OnEndDrag(e));
						}
						else
						{
							Handlers<IPointerClickHandler>(target, h => h.OnPointerClick(e));
						}
					}
				});
			}
		}

		/// <summary>
		/// Anchored position plus half the screen matches a UI element's screen point only when it
		/// is anchored at the centre of an unscaled, root-level canvas.
		/// </summary>
		static Vector2 ScreenPoint(GameObject target) =>
			target.transform is RectTransform rt
				? rt.anchoredPosition + new Vector2(Screen.width / 2f, Screen.height / 2f)
				: Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(target.transform.position) : Vector2.zero;
	}
}
