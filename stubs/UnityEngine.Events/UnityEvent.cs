// Stands in for the Unity engine's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>).
// Two kinds of listener, as in Unity: runtime listeners (AddListener; not serialized, so Instantiate
// does not copy them) and persistent ("inspector") listeners, a serialized list of target + method
// name + optional argument, which Instantiate copies (targets inside the cloned hierarchy are
// remapped by the engine's clone). Invoke calls the persistent listeners first, then the runtime ones.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>One inspector-style listener: calls target.methodName() or, with an argument,
	/// target.methodName(argument converted to the parameter's type).</summary>
	[Serializable]
	public class PersistentCall
	{
		public UnityEngine.Object target;
		public string methodName;
		public string argument;

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>dynamicArgs are the event's own arguments, passed to a method that takes them
		/// when the call has no fixed argument.</summary>
		internal void Invoke(object[] dynamicArgs)
		{
			if (target == null || string.IsNullOrEmpty(methodName)) return;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (argument != null)
					{
						if (ps.Length != 1) continue;
						m.Invoke(target, new[] { Convert(argument, ps[0].ParameterType) });
						return;
					}
					if (ps.Length == 0) { m.Invoke(target, null); return; }
					if (ps.Length == dynamicArgs.Length && Matches(ps, dynamicArgs)) { m.Invoke(target, dynamicArgs); return; }
				}
			}
			Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name);
		}

		static bool Matches(ParameterInfo[] ps, object[] args)
		{
			for (int i = 0; i < ps.Length; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}

		static object Convert(string s, Type type)
		{
			if (type == typeof(string)) return s;
			if (type.IsEnum) return Enum.Parse(type, s, true);
			return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>Persistent listeners (public so the engine's clone copies it from any subclass).</summary>
		public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>For the host's scene builders: the inspector's "On Click ()" list.</summary>
		public void AddPersistentListener(UnityEngine.Object target, string methodName, string arg = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = arg });
		}

		protected void InvokePersistent(object[] args)
		{
			foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke(args);
		}

		/// <summary>Removes the runtime listeners (persistent ones stay, as in Unity).</summary>
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
		List<UnityAction> Calls => m_Calls ?? (m_Calls = new List<UnityAction>());

		public void AddListener(UnityAction call) => Calls.Add(call);
		public void RemoveListener(UnityAction call) => Calls.Remove(call);
		public override void RemoveAllListeners() => Calls.Clear();

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction a in Calls.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		List<UnityAction<T0>> Calls => m_Calls ?? (m_Calls = new List<UnityAction<T0>>());

		public void AddListener(UnityAction<T0> call) => Calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);
		public override void RemoveAllListeners() => Calls.Clear();

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> a in Calls.ToArray()) a(arg0);
		}
	}
}
