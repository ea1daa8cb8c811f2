// Stand-in for Unity's engine (UnityEngine.Events): UnityEvent with persistent (described) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<(object Target, MethodInfo Method)> _persistent = new List<(object, MethodInfo)>();

        /// <summary>Adds a listener set up by a description (the inspector's list); a method taking no argument is called without one.</summary>
        public void AddPersistentListener(object target, MethodInfo method) => _persistent.Add((target, method));

        private protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method) in _persistent)
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent(new object[] { arg0 });
    }
}
