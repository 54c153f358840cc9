// Stand-in for Unity's bridge to the Android (Java) side: a Java class name resolves to the C#
// class of that full name in this project, and its methods are called by name. Not a JVM.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly Type _type;
		private readonly object _instance;

		internal AndroidJavaObject(Type type, object instance)
		{
			_type = type;
			_instance = instance;
		}

		private object Invoke(object target, string methodName, object[] args)
		{
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			return _type.GetMethod (methodName, flags).Invoke (target, args);
		}

		private static T Wrap<T>(object result)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject (result.GetType (), result);
			return (T)result;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke (_instance, methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Wrap<T> (Invoke (_instance, methodName, args));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Wrap<T> (Invoke (null, methodName, args));
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base (typeof(AndroidJavaClass).Assembly.GetType (className, true), null)
		{
		}
	}
}
