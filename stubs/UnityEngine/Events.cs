// Stand-in for the Unity API (UnityEngine.Events: UnityEvent, UnityAction), not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners, and the persistent calls a scene or prefab binds in the inspector
    // (Engine.Bind). Instantiate copies only the persistent calls, each pointed at the copy's own
    // component.
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        internal readonly List<UnityAction> persistent = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in persistent.Concat(listeners).ToArray()) listener();
        }

        internal void CopyPersistent(UnityEvent original, Func<Object, Object> remap)
        {
            foreach (var call in original.persistent)
                persistent.Add(call.Target is Object target ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(target), call.Method) : call);
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray()) listener(arg0);
        }
    }
}
