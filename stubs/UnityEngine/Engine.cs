// Stand-in for the Unity player's part, for a host: scenes built by builders the host registers,
// Awake, Start and Update called on the scripts, and scene loading.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 1f / 60f;

		// Set by Application.Quit.
		public static bool quitting;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<Object> kept = new HashSet<Object>();
		internal static string sceneToLoad;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Starts afresh at a scene: every object is dropped.
		public static void StartAt(string scene)
		{
			objects.Clear();
			kept.Clear();
			quitting = false;
			Load(scene);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / frameTime);

			for(int i = 0; i < frames && !quitting; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.deltaTime = frameTime;
			List<MonoBehaviour> live = new List<MonoBehaviour>();

			foreach(GameObject o in objects)
			{
				if(o.activeSelf)
				{
					live.AddRange(o.components);
				}
			}

			foreach(MonoBehaviour c in live)
			{
				if(!c.started)
				{
					c.started = true;
					Call(c, "Start");
				}
			}

			foreach(MonoBehaviour c in live)
			{
				if(c.gameObject.activeSelf)
				{
					Call(c, "Update");
				}
			}

			if(sceneToLoad != null)
			{
				Load(sceneToLoad);
			}
		}

		// Drops what was not kept, builds the scene, then runs Awake on its active objects.
		static void Load(string scene)
		{
			sceneToLoad = null;
			objects.RemoveAll(o => !kept.Contains(o));
			int first = objects.Count;
			scenes[scene]();

			foreach(GameObject o in objects.GetRange(first, objects.Count - first))
			{
				if(o.activeSelf)
				{
					o.components.ForEach(c => Call(c, "Awake"));
				}
			}
		}

		// An exception is printed and the frame goes on, as in Unity's player.
		static void Call(MonoBehaviour c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			try
			{
				m?.Invoke(c, null);
			}
			catch(TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}
	}
}
