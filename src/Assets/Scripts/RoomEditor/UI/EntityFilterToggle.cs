/*
 * Turns a Toggle into a per-type filter switch. Setting EntityType also writes the type's short
 * name to the label. OnToggleChanged raises Toggled with that type and the toggle's current state,
 * and OnButtonClicked flips the toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RoomEditor
{
    public class EntityFilterToggle : MonoBehaviour
    {
        public event Action<Type, bool> Toggled;

        public Type EntityType
        {
            get
            {
                return _entityType;
            }
            set
            {
                _entityType = value;
                Label.text = value.Name;
            }
        }

        [SerializeField]
        private Text Label;
        [SerializeField]
        private Toggle Toggle;

        private Type _entityType;

        public void OnToggleChanged()
        {
            Toggled(EntityType, Toggle.isOn);
        }

        public void OnButtonClicked()
        {
            Toggle.isOn = !Toggle.isOn;
        }
    }
}
