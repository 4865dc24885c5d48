/*
 * Animated entity contract for setting bool parameters and triggers by name, resetting the model
 * position against a physical entity, and waiting on a named state through an IEnumerator of
 * float.
 */
using System.Collections.Generic;

namespace AI
{
    public interface IAnimatorEntity : IEntity
    {
        void SetBool(string name, bool value);
        void SetTrigger(string name);

        void ResetModelPositionAfterAnimations(IPhysical physical);
        IEnumerator<float> WaitForState(string state);
    }
}
