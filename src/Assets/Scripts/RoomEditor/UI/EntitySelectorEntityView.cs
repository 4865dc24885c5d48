/*
 * One entry in the entity picker. SetEntity shows the entity's name and, for purchasable entities,
 * its sprite. A pointer click highlights the background red and raises Selected with this view, so
 * the owning panel can clear the previous entry.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RoomEditor
{
    public class EntitySelectorEntityView : MonoBehaviour, IPointerClickHandler
    {
        public event Action<EntitySelectorEntityView> Selected;

        [SerializeField]
        private Text DisplayNameText;

        [SerializeField]
        private Image Image;

        private readonly Color SELECTION_COLOR = Color.red;

        public Entity Entity
        {
            get
            {
                return _entity;
            }
        }

        public bool IsSelected
        {
            set
            {
                if (value)
                {
                    _background.color = SELECTION_COLOR;
                }
                else
                {
                    _background.color = Color.white;
                }
            }
            // Selection is not stored separately; it is read back from the background color, so
            // anything else that paints the background changes this result.
            get
            {
                return _background.color == SELECTION_COLOR;
            }
        }

        private Image _background;
        private Entity _entity;

        private void Start()
        {
            _background = GetComponent<Image>();
        }

        public void SetEntity(Entity entity)
        {
            _entity = entity;
            DisplayNameText.text = entity.Name;

            // Entities that are not purchasable keep whatever sprite the prefab had.
            if (entity is IPurchasable purchasable)
            {
                var data = purchasable.GetPurchasable();
                Image.sprite = data.Image;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            IsSelected = true;
            Selected(this);
        }
    }
}
