// Stand-in for the Unity engine, the host of the library: only the members that src/ calls, and
// Frame.Run, which stands for one engine frame. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		/// <summary>
		/// Runs the routine to its first yield, as Unity does; Frame.Run resumes it.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Frame.Resume (routine);
		}
	}

	public class GameObject
	{
		private static List<GameObject> _all = new List<GameObject> ();
		private List<MonoBehaviour> _components = new List<MonoBehaviour> ();
		private readonly string _name;

		public GameObject(string name)
		{
			_name = name;
			_all.Add (this);
		}

		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T component = new T ();
			_components.Add (component);
			return component;
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on each component of the first
		/// GameObject of that name.
		/// </summary>
		internal static void SendMessage(string objectName, string methodName, string message)
		{
			GameObject target = _all.Find (delegate (GameObject go) { return go._name == objectName; });
			if (target == null)
				return;
			foreach (MonoBehaviour component in target._components)
			{
				MethodInfo method = component.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
					method.Invoke (component, new object[] { message });
			}
		}
	}

	/// <summary>
	/// The engine's frame: delivers the messages queued by UnityPlayer.UnitySendMessage and
	/// resumes the coroutines whose wait has elapsed.
	/// </summary>
	public static class Frame
	{
		private static Queue<string[]> _messages = new Queue<string[]> ();
		private static List<KeyValuePair<DateTime, IEnumerator>> _waiting = new List<KeyValuePair<DateTime, IEnumerator>> ();

		internal static void Queue(string objectName, string methodName, string message)
		{
			_messages.Enqueue (new string[] { objectName, methodName, message });
		}

		internal static void Resume(IEnumerator routine)
		{
			if (!routine.MoveNext ())
				return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			_waiting.Add (new KeyValuePair<DateTime, IEnumerator> (DateTime.UtcNow.AddSeconds (wait != null ? wait.Seconds : 0f), routine));
		}

		/// <summary>
		/// What is queued while this runs waits for the next frame.
		/// </summary>
		public static void Run()
		{
			string[][] messages = _messages.ToArray ();
			_messages.Clear ();
			foreach (string[] m in messages)
				GameObject.SendMessage (m [0], m [1], m [2]);
			List<KeyValuePair<DateTime, IEnumerator>> due = _waiting.FindAll (delegate (KeyValuePair<DateTime, IEnumerator> w) { return w.Key <= DateTime.UtcNow; });
			foreach (KeyValuePair<DateTime, IEnumerator> w in due)
			{
				_waiting.Remove (w);
				Resume (w.Value);
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine (message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine (exception);
		}
	}

	public static class Random
	{
		private static System.Random _random = new System.Random ();

		public static float Range(float min, float max)
		{
			return min + (float)_random.NextDouble () * (max - min);
		}
	}
}
