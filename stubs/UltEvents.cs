// Stand-in for the UltEvents package: an event whose calls an inspector would hold. The scene adds
// them with AddPersistentCall; Invoke calls them in order.
using System;
using System.Collections.Generic;

namespace UltEvents
{
    public class UltEvent
    {
        private readonly List<Action> _calls = new List<Action>();

        public UltEvent AddPersistentCall(Action call)
        {
            _calls.Add(call);
            return this;
        }

        public void Invoke()
        {
            foreach (Action call in _calls.ToArray()) call();
        }
    }

    public class UltEvent<T0>
    {
        private readonly List<Action<T0>> _calls = new List<Action<T0>>();

        public UltEvent<T0> AddPersistentCall(Action<T0> call)
        {
            _calls.Add(call);
            return this;
        }

        public void Invoke(T0 parameter0)
        {
            foreach (Action<T0> call in _calls.ToArray()) call(parameter0);
        }
    }
}
