// Stand-in for Unity's scene management: scenes are built by the builders the host registers per
// build index. Loads happen at the start of the next frame, as in Unity; unloading destroys the
// scene's objects except those kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		private sealed class PendingLoad
		{
			public int index;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		private static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
		private static readonly List<int> loaded = new List<int>();
		private static readonly List<PendingLoad> pending = new List<PendingLoad>();

		/// <summary>
		/// Called by the host for each scene of the build.
		/// </summary>
		public static void Register(int buildIndex, string name, Action build)
		{
			builders[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		/// <summary>
		/// Names of the loaded scenes, in the order they were loaded.
		/// </summary>
		public static string[] LoadedSceneNames
		{
			get { return loaded.ConvertAll(index => builders[index].Key).ToArray(); }
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadSceneAsync(sceneBuildIndex, mode);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation operation = new AsyncOperation();
			pending.Add(new PendingLoad() { index = sceneBuildIndex, mode = mode, operation = operation });
			return operation;
		}

		public static bool UnloadScene(int sceneBuildIndex)
		{
			if (!loaded.Remove(sceneBuildIndex))
			{
				return false;
			}
			Engine.DestroyScene(sceneBuildIndex);
			return true;
		}

		internal static void LoadPending()
		{
			PendingLoad[] loads = pending.ToArray();
			pending.Clear();
			foreach (PendingLoad load in loads)
			{
				KeyValuePair<string, Action> builder;
				if (!builders.TryGetValue(load.index, out builder))
				{
					Debug.LogError("Scene with build index " + load.index + " is not in the build");
					continue;
				}
				if (load.mode == LoadSceneMode.Single)
				{
					foreach (int index in loaded.ToArray())
					{
						UnloadScene(index);
					}
				}
				Engine.BeginBuild(load.index);
				Engine.Guard(builder.Value);
				Engine.EndBuild();
				loaded.Add(load.index);
				load.operation.isDone = true;
			}
		}

		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
		}
	}
}
