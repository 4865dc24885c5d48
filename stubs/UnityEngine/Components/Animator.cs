// Stand-in for UnityEngine's Animator (Unity is not available here): remembers its parameters; animations take no time,
// so any state that code waits for is reached at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        // Without a state machine every transition has already happened: the awaited state is the current one.
        public bool IsName(string name) => true;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _parameters[name] = value;

        // Reads a bool or a trigger (a trigger stays set: no transition consumes it here).
        public bool GetBool(string name) => _parameters.TryGetValue(name, out bool b) && b;

        public void SetTrigger(string name) => _parameters[name] = true;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }
}
