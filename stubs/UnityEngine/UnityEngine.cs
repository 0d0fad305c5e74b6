// Stand-in for the Unity engine, not Unity itself: only the engine calls the game's scripts make.
// Engine.cs holds the player that builds scenes and runs frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		public string name;

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.kept.Add(target);
		}
	}

	public class GameObject : Object
	{
		public bool activeSelf { get; private set; } = true;
		internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.activeSelf && o.name == name);
		}

		/// <summary>
		/// AddComponent runs no Awake in this stub, unlike Unity, which calls Awake at once on an
		/// active object; here Awake waits until the scene is built.
		/// </summary>
		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : MonoBehaviour
		{
			foreach(MonoBehaviour c in components)
			{
				if(c is T found)
				{
					return found;
				}
			}
			return null;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}
	}

	public class MonoBehaviour : Object
	{
		public GameObject gameObject;
		internal bool started;

		public T GetComponent<T>() where T : MonoBehaviour
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Sprite : Object
	{
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		// The top is exclusive, as in Unity's int overload.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("Open URL: " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("Quit");
			Engine.quitting = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Takes effect at the end of the frame, as in Unity.
		public static void LoadScene(string sceneName)
		{
			Engine.sceneToLoad = sceneName;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Sprite sprite;
	}

	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}
}
