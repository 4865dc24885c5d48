using UnityEngine;

namespace GymWorld{
    
    /// <summary>
    /// Base asset for all settings; Init does nothing unless overridden.
    /// </summary>
    public class Settings : ScriptableObject
    {
        public virtual void Init (ISettingsService service) { }
    }
}
