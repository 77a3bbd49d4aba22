// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent. Listeners added in the scene
// (AddPersistentListener, Unity's persistent calls) are copied by Instantiate and point at the
// clone's objects; listeners added at run time are not copied, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> _persistent = new List<Delegate>();
        readonly List<Delegate> _runtime = new List<Delegate>();

        /// <summary>A call set up in the scene, to a method of a scene object.</summary>
        public void AddPersistentListener(UnityAction call) { _persistent.Add(call); }

        protected void Add(Delegate call) { _runtime.Add(call); }

        protected void Remove(Delegate call) { _runtime.Remove(call); }

        protected void Call(params object[] args)
        {
            foreach (var d in _persistent.Concat(_runtime).ToList())
            {
                try { d.Method.Invoke(d.Target, d.Method.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in _persistent)
            {
                object target = d.Target is Object o && map.TryGetValue(o, out Object m) ? m : d.Target;
                copy._persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { Call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Call(arg0, arg1, arg2); }
    }
}
