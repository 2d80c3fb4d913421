// Stand-in for Unity's UnityEngine.Events.UnityEvent: runtime listeners, and persistent ones (target + method name) as a scene stores them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	// One persistent listener: a public method of target, by name, called with no argument or with the event's argument.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		// Serialized: Instantiate copies these and points their targets into the clone.
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		// Not serialized: a clone starts without them.
		[NonSerialized] List<Delegate> m_Calls;

		List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void AddCall(Delegate call) { Calls.Add(call); }

		// Removes the runtime listeners only, as Unity does.
		public void RemoveAllListeners() { Calls.Clear(); }

		// Calls the persistent listeners, then returns the runtime ones to call (a copy: listeners may change the list).
		protected List<Delegate> PrepareInvoke(object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null) continue;
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args);
				if (method == null)
					throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
			}
			return Calls.FindAll(call => !(call.Target is Object owner && owner == null));
		}

		static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			MethodInfo noArg = null;
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (m.Name != name) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) noArg = m;
				else if (ps.Length == args.Length && args.Length == 1 && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0]))) return m;
			}
			return noArg;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void Invoke()
		{
			foreach (UnityAction call in PrepareInvoke(new object[0])) call();
		}
	}
}
