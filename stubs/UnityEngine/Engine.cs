// Stand-in for the Unity engine's player loop. This is the host-facing side of the engine: the
// host builds scenes inside BeginBuild/EndBuild, runs Frame once per simulated frame, and posts
// work from other threads with Post. Lifecycle messages (Awake, OnEnable, Start, Update, OnGUI,
// OnDisable, OnApplicationPause) are private methods found by name, as in Unity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FRAME_TIME = 1f / 30f;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		private static readonly List<KeyValuePair<double, Action>> delayed = new List<KeyValuePair<double, Action>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static readonly Assembly engineAssembly = typeof(Engine).Assembly;
		private static int building;
		private static int buildScene;
		private static int inFlight;

		internal static bool IsBuilding { get { return building > 0; } }

		/// <summary>
		/// The scene new objects belong to: the one being built, else the first scene, which is the
		/// active scene for the whole run.
		/// </summary>
		internal static int CurrentScene { get { return building > 0 ? buildScene : 0; } }

		/// <summary>
		/// Requests and downloads started and not yet answered.
		/// </summary>
		public static int InFlight { get { return Volatile.Read(ref inFlight); } }

		//--------------------------------------------------------------------------
		// Building

		/// <summary>
		/// Objects made until EndBuild belong to that scene and get no lifecycle call yet.
		/// </summary>
		public static void BeginBuild(int scene)
		{
			building++;
			buildScene = scene;
		}

		/// <summary>
		/// Makes everything built live and runs Awake and OnEnable on what is active, as a scene
		/// load does.
		/// </summary>
		public static void EndBuild()
		{
			building--;
			if (building > 0)
			{
				return;
			}
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (!gameObject.live && !gameObject.isAsset && !gameObject.destroyed)
				{
					gameObject.live = true;
					if (gameObject.transform.parent == null)
					{
						roots.Add(gameObject);
					}
				}
			}
			foreach (GameObject root in roots)
			{
				if (root.activeInHierarchy)
				{
					Activate(root);
				}
			}
		}

		/// <summary>
		/// Turns an object tree into an asset such as a prefab: it is never live, Find and frames
		/// pass it by, and Instantiate copies it.
		/// </summary>
		public static T MakeAsset<T>(T asset) where T : Object
		{
			GameObject root = asset as GameObject ?? ((Component)(Object)asset).gameObject;
			foreach (GameObject gameObject in Subtree(root))
			{
				gameObject.isAsset = true;
				gameObject.live = false;
				objects.Remove(gameObject);
			}
			return asset;
		}

		internal static void Register(GameObject gameObject)
		{
			objects.Add(gameObject);
		}

		/// <summary>
		/// Every live object, in the order of creation.
		/// </summary>
		public static GameObject[] LiveObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject gameObject in objects)
			{
				if (gameObject.live && !gameObject.destroyed)
				{
					result.Add(gameObject);
				}
			}
			return result.ToArray();
		}

		//--------------------------------------------------------------------------
		// Frames

		public static void Frame()
		{
			RunPosted();
			foreach (KeyValuePair<double, Action> due in delayed.FindAll(pair => pair.Key <= Time.timeAsDouble + 1e-6))
			{
				delayed.Remove(due);
				Guard(due.Value);
			}
			SceneManagement.SceneManager.LoadPending();

			GameObject[] snapshot = LiveObjects();
			foreach (MonoBehaviour behaviour in Behaviours(snapshot))
			{
				if (!behaviour.started && behaviour.awoken)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours(snapshot))
			{
				if (behaviour.started && behaviour.isActiveAndEnabled)
				{
					Send(behaviour, "Update");
				}
			}

			ResumeCoroutines(false);

			foreach (GameObject gameObject in snapshot)
			{
				if (gameObject.activeInHierarchy)
				{
					foreach (Component component in gameObject.components.ToArray())
					{
						ClipPlayer player = component as ClipPlayer;
						if (player != null && player.enabled && !player.destroyed)
						{
							player.Advance(Time.deltaTime);
						}
					}
				}
			}

			GUI.BeginFrame();
			foreach (MonoBehaviour behaviour in Behaviours(snapshot))
			{
				if (behaviour.started && behaviour.isActiveAndEnabled)
				{
					Send(behaviour, "OnGUI");
				}
			}
			GUI.EndFrame();

			ResumeCoroutines(true);

			Input.EndFrame();
			Time.Advance(FRAME_TIME);
		}

		private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] snapshot)
		{
			foreach (GameObject gameObject in snapshot)
			{
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null && !behaviour.destroyed && behaviour.isActiveAndEnabled)
					{
						yield return behaviour;
					}
				}
			}
		}

		/// <summary>
		/// Sends OnApplicationPause to every active behaviour, as when the application goes to the
		/// background or comes back.
		/// </summary>
		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour behaviour in Behaviours(LiveObjects()))
			{
				Send(behaviour, "OnApplicationPause", pause);
			}
		}

		//--------------------------------------------------------------------------
		// Other threads

		/// <summary>
		/// Runs the action on the frame thread at the start of the next frame, or at the next
		/// RunPosted.
		/// </summary>
		public static void Post(Action action)
		{
			posted.Enqueue(action);
		}

		/// <summary>
		/// Runs the action on the frame thread once that much game time has passed.
		/// </summary>
		internal static void PostAfter(float seconds, Action action)
		{
			delayed.Add(new KeyValuePair<double, Action>(Time.timeAsDouble + seconds, action));
		}

		internal static void BeginRequest()
		{
			Interlocked.Increment(ref inFlight);
		}

		/// <summary>
		/// Ends a request started with BeginRequest and posts its answer to the frame thread.
		/// </summary>
		internal static void EndRequest(Action answer)
		{
			posted.Enqueue(answer);
			Interlocked.Decrement(ref inFlight);
		}

		public static void RunPosted()
		{
			Action action;
			while (posted.TryDequeue(out action))
			{
				Guard(action);
			}
		}

		/// <summary>
		/// Waits up to the given real time for the requests in flight, running their answers as
		/// they come, until none is left.
		/// </summary>
		public static void SettleRequests(double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			do
			{
				while (InFlight > 0 && DateTime.UtcNow < end)
				{
					Thread.Sleep(5);
				}
				RunPosted();
			}
			while (InFlight > 0 && DateTime.UtcNow < end);
		}

		/// <summary>
		/// The address a request goes to: with GAME_SERVER_URL set, its scheme, host and port
		/// replace those of the address the code names, path and query kept.
		/// </summary>
		public static string ServerUrl(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			Uri uri;
			Uri serverUri;
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || !Uri.TryCreate(server, UriKind.Absolute, out serverUri))
			{
				return url;
			}
			return serverUri.GetLeftPart(UriPartial.Authority) + uri.PathAndQuery;
		}

		//--------------------------------------------------------------------------
		// Messages

		internal static void Send(Component target, string method, params object[] args)
		{
			MethodInfo info = FindMethod(target.GetType(), method, args.Length);
			if (info != null)
			{
				Guard(() => info.Invoke(target, args));
			}
		}

		internal static bool HasMethod(Component target, string method)
		{
			return FindMethod(target.GetType(), method, 0) != null;
		}

		/// <summary>
		/// The most derived method of that name and parameter count, public or not.
		/// </summary>
		private static MethodInfo FindMethod(Type type, string method, int parameterCount)
		{
			string key = type.FullName + ":" + method + ":" + parameterCount;
			MethodInfo result;
			if (methods.TryGetValue(key, out result))
			{
				return result;
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo info in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (info.Name == method && info.GetParameters().Length == parameterCount)
					{
						result = info;
						break;
					}
				}
				if (result != null)
				{
					break;
				}
			}
			methods[key] = result;
			return result;
		}

		/// <summary>
		/// As in Unity, an exception in a script is logged and the frame goes on.
		/// </summary>
		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
			}
		}

		//--------------------------------------------------------------------------
		// Activation

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
			{
				foreach (GameObject gameObject in Subtree(child.gameObject))
				{
					yield return gameObject;
				}
			}
		}

		internal static List<GameObject> ActiveSubtree(GameObject root)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject gameObject in Subtree(root))
			{
				if (gameObject.activeInHierarchy)
				{
					result.Add(gameObject);
				}
			}
			return result;
		}

		/// <summary>
		/// Awake (first time only) and OnEnable for every component of the tree that is active now.
		/// </summary>
		internal static void Activate(GameObject root)
		{
			foreach (GameObject gameObject in Subtree(root))
			{
				if (!gameObject.live)
				{
					continue;
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					if (gameObject.activeInHierarchy)
					{
						AwakeAndEnable(component);
					}
				}
			}
		}

		internal static void AwakeAndEnable(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
			{
				component.OnActivation(true);
				return;
			}
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
			{
				behaviour.enableCalled = true;
				Send(behaviour, "OnEnable");
			}
		}

		/// <summary>
		/// OnDisable for the objects that were active; their coroutines stop and animators reset.
		/// </summary>
		internal static void Deactivate(List<GameObject> wasActive)
		{
			foreach (GameObject gameObject in wasActive)
			{
				if (gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour == null)
					{
						component.OnActivation(false);
						continue;
					}
					StopCoroutines(behaviour, null);
					if (behaviour.enableCalled)
					{
						behaviour.enableCalled = false;
						Send(behaviour, "OnDisable");
					}
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour behaviour)
		{
			if (behaviour.gameObject == null || !behaviour.gameObject.live || !behaviour.gameObject.activeInHierarchy)
			{
				return;
			}
			// Other behaviours, such as an animator, keep their state when they are enabled again.
			MonoBehaviour monoBehaviour = behaviour as MonoBehaviour;
			if (monoBehaviour == null)
			{
				return;
			}
			if (behaviour.enabled)
			{
				AwakeAndEnable(monoBehaviour);
			}
			else if (monoBehaviour.enableCalled)
			{
				monoBehaviour.enableCalled = false;
				Send(monoBehaviour, "OnDisable");
			}
		}

		internal static void Reparent(GameObject gameObject, Transform newParent)
		{
			Transform transform = gameObject.transform;
			if (transform.parentTransform == newParent)
			{
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			List<GameObject> activeBefore = wasActive ? ActiveSubtree(gameObject) : null;
			if (transform.parentTransform != null)
			{
				transform.parentTransform.children.Remove(transform);
			}
			transform.parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(transform);
			}
			if (!gameObject.live)
			{
				return;
			}
			if (wasActive && !gameObject.activeInHierarchy)
			{
				Deactivate(activeBefore);
			}
			else if (!wasActive && gameObject.activeInHierarchy)
			{
				Activate(gameObject);
			}
		}

		//--------------------------------------------------------------------------
		// Destroy

		internal static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				DestroyTree(gameObject);
				return;
			}
			Component component = obj as Component;
			if (component != null && !(component is Transform))
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					StopCoroutines(behaviour, null);
					if (behaviour.enableCalled)
					{
						behaviour.enableCalled = false;
						Send(behaviour, "OnDisable");
					}
				}
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
		}

		private static void DestroyTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>(Subtree(root));
			if (root.live && root.activeInHierarchy)
			{
				List<GameObject> wasActive = ActiveSubtree(root);
				root.activeSelfFlag = false;
				Deactivate(wasActive);
			}
			foreach (GameObject gameObject in tree)
			{
				foreach (Component component in gameObject.components)
				{
					component.destroyed = true;
				}
				gameObject.destroyed = true;
				objects.Remove(gameObject);
			}
			if (root.transform.parentTransform != null)
			{
				root.transform.parentTransform.children.Remove(root.transform);
				root.transform.parentTransform = null;
			}
		}

		/// <summary>
		/// Destroys the root objects of that scene that are not kept with DontDestroyOnLoad.
		/// </summary>
		internal static void DestroyScene(int scene)
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (gameObject.transform.parent == null && gameObject.scene == scene && !gameObject.dontDestroyOnLoad && !gameObject.destroyed)
				{
					DestroyTree(gameObject);
				}
			}
		}

		//--------------------------------------------------------------------------
		// Instantiate

		/// <summary>
		/// Copies the whole object tree. Serialized fields are copied, and references into the
		/// copied tree point at the copies; fields that are not serialized keep their initial
		/// values.
		/// </summary>
		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			if (building == 0)
			{
				foreach (GameObject gameObject in Subtree(copy))
				{
					gameObject.live = true;
				}
				if (copy.activeInHierarchy)
				{
					Activate(copy);
				}
			}
			return (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			building++;
			GameObject copy = new GameObject(source.name);
			building--;
			copy.live = false;
			copy.scene = building > 0 ? buildScene : 0;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					map[component] = copy.transform;
					continue;
				}
				Component componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(componentCopy);
				map[component] = componentCopy;
			}
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				bool engineType = type.Assembly == engineAssembly;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					field.SetValue(target, MapValue(field.GetValue(source), map));
				}
			}
		}

		private static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(MapValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			Events.UnityEventBase unityEvent = value as Events.UnityEventBase;
			if (unityEvent != null)
			{
				return unityEvent.Copy(map);
			}
			return value;
		}

		//--------------------------------------------------------------------------
		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine);
			Step(coroutine);
			if (!coroutine.done)
			{
				coroutines.Add(coroutine);
			}
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.owner == owner && (routine == null || coroutine.routine == routine))
				{
					StopCoroutine(coroutine);
				}
			}
		}

		internal static void StopCoroutine(Coroutine coroutine)
		{
			if (coroutine != null)
			{
				coroutine.done = true;
				coroutines.Remove(coroutine);
			}
		}

		/// <summary>
		/// Runs the coroutine up to its next yield and records what it waits for.
		/// </summary>
		private static void Step(Coroutine coroutine)
		{
			coroutine.stepFrame = Time.frameCount;
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool moved = false;
				Guard(() => moved = top.MoveNext());
				if (!moved)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
					{
						coroutine.done = true;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null && !(current is CustomYieldInstruction))
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitFor = current;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null)
				{
					coroutine.resumeTime = Time.timeAsDouble + wait.seconds;
				}
				return;
			}
			coroutines.Remove(coroutine);
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done)
				{
					continue;
				}
				if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
				{
					StopCoroutine(coroutine);
					continue;
				}
				if ((coroutine.waitFor is WaitForEndOfFrame) != endOfFrame)
				{
					continue;
				}
				if (IsReady(coroutine))
				{
					Step(coroutine);
				}
			}
		}

		private static bool IsReady(Coroutine coroutine)
		{
			object waitFor = coroutine.waitFor;
			if (waitFor is WaitForEndOfFrame)
			{
				return true;
			}
			if (waitFor is WaitForSeconds)
			{
				return Time.timeAsDouble >= coroutine.resumeTime - 1e-6;
			}
			CustomYieldInstruction custom = waitFor as CustomYieldInstruction;
			if (custom != null)
			{
				return !custom.keepWaiting;
			}
			AsyncOperation operation = waitFor as AsyncOperation;
			if (operation != null)
			{
				return operation.isDone;
			}
			Coroutine other = waitFor as Coroutine;
			if (other != null)
			{
				return other.done;
			}
			// null and anything else: the next frame.
			return coroutine.stepFrame < Time.frameCount;
		}

		//--------------------------------------------------------------------------
		// Tests and repeated runs in one process

		/// <summary>
		/// Destroys every object and drops coroutines, posted work and cached assets, so a new run
		/// starts from an empty world.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				if (gameObject.transform.parent == null && !gameObject.destroyed)
				{
					DestroyTree(gameObject);
				}
			}
			objects.Clear();
			coroutines.Clear();
			delayed.Clear();
			Action action;
			while (posted.TryDequeue(out action))
			{
			}
			building = 0;
			Time.Reset();
			Input.EndFrame();
			SceneManagement.SceneManager.Reset();
		}
	}
}
