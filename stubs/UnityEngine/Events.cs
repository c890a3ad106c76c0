// Engine stand-in: UnityEvent with persistent calls (set in a view) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in a view: a method on the target object's components, with an object argument or none.
    public class PersistentCall
    {
        public Object target;
        public string method;
        public Object argObject;

        internal void Invoke()
        {
            // Unity calls the method on the target object itself; here the first method of that
            // name on any component of its GameObject, or the GameObject, runs.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var receivers = new List<object>(go.components) { go };
            foreach (object receiver in receivers)
            {
                foreach (MethodInfo m in receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || ps.Length > 1) continue;
                    object[] args = ps.Length == 0 ? null : new[] { Argument(ps[0].ParameterType) };
                    try { m.Invoke(receiver, args); }
                    catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
                    return;
                }
            }
            Debug.LogError("no method " + method + " on " + go.name);
        }

        object Argument(Type type)
        {
            var go = argObject as GameObject;
            if (go == null || type.IsInstanceOfType(go)) return argObject;
            return go.GetComponent(type);
        }
    }

    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray()) call.Invoke();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall call in persistentCalls.ToArray()) call.Invoke();
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
