// Stand-in for Unity's UnityEvent (not Unity's code). Persistent listeners are what the Inspector
// wires (target object, method name, optional argument; the host adds them with
// AddPersistentListener); runtime listeners come from AddListener. Invoke calls persistent ones, then
// runtime ones, from a copy of the lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;

        internal void Invoke(object[] eventArgs)
        {
            if (callState == UnityEventCallState.Off || target == null) return;
            object[] args = hasArgument ? new[] { argument } : eventArgs;
            // The method is matched by name and parameter count only, taking the first public or
            // non-public instance method found; Unity also matches the parameter types that the
            // listener's argument mode records.
            MethodInfo method = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            try { method.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        public void SetPersistentListenerState(int index, UnityEventCallState state) => m_PersistentCalls[index].callState = state;

        /// <summary>Inspector wiring: call target's method (with the given argument, if any).</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        public void AddPersistentListener(Object target, string methodName, object argument) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        public void RemoveAllListeners() => runtime.Clear();

        protected void InvokeAll(object[] args)
        {
            var persistent = m_PersistentCalls.ToList();
            var listeners = runtime.ToList();
            foreach (var call in persistent) call.Invoke(args);
            foreach (var listener in listeners)
            {
                try { listener.DynamicInvoke(args.Length == 0 ? null : args); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}
