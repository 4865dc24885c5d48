/*
 * Builds the room editor's entity picker from the entities the settings service returns, with one
 * filter toggle per distinct runtime type and one selectable view per entity. A view's Selected
 * event goes to OnEntitySelected, which clears the previous highlight and forwards the entity
 * through SelectedEntityEvent; a right mouse click forwards null instead. Filter uses the enabled
 * type list and the search text together to decide which entity views stay active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace RoomEditor
{
    [Serializable]
    public class EntitySelectionEvent : UnityEvent<Entity>
    {
    }

    public class EntityPanel : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField]
        private EntitySelectionEvent SelectedEntityEvent;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject EntitySelectorEntityViewPrefab;
        [SerializeField]
        private GameObject EntityFilterTogglePrefab;

        [Header("References")]
        [SerializeField]
        private Transform EntityList;
        [SerializeField]
        private Transform EntityFilters;

        private EntitySelectorEntityView _selectedEntityView;
        /// <summary>
        /// Types currently shown. It starts with every loaded type, so all entities are visible
        /// until a toggle is turned off.
        /// </summary>
        private List<Type> _typeFilter;
        private CultureInfo _culture;
        /// <summary>
        /// Starts empty, which matches every name, so an empty search hides nothing.
        /// </summary>
        private string _stringFilter = string.Empty;

        
        public void OnSearchFieldChanged(string filter)
        {
            _stringFilter = filter;
            Filter();
        }

        private void Start()
        {
            _typeFilter = new List<Type>();
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            var entities = settingsService.GetAllGameEntities();
            
            LoadEntities(entities);
            _culture = CultureInfo.CurrentCulture;
        }

        private void Update()
        {
            // The right mouse button clears the highlight and sends null, which listeners receive
            // as no selection.
            if (Input.GetMouseButtonDown(1))
            {
                if (_selectedEntityView != null)
                {
                    _selectedEntityView.IsSelected = false;
                }
                SelectedEntityEvent.Invoke(null);
            }
        }

        private void LoadEntities(IEnumerable<Entity> entities)
        {
            // Distinct runtime types: for example, entities of types A, A and B give two toggles,
            // A and B.
            var types = entities.Select(e => e.GetType()).Distinct();
            _typeFilter.AddRange(types);

            
            foreach (var type in types)
            {
                GameObject go = Instantiate(EntityFilterTogglePrefab, EntityFilters);
                EntityFilterToggle widget = go.GetComponent<EntityFilterToggle>();
                widget.EntityType = type;
                widget.Toggled += OnFilterToggled;
            }

            foreach (var entity in entities)
            {
                GameObject go = Instantiate(EntitySelectorEntityViewPrefab, EntityList);
                go.transform.localScale = Vector3.one;
                EntitySelectorEntityView view = go.GetComponent<EntitySelectorEntityView>();
                view.SetEntity(entity);
                view.Selected += OnEntitySelected;
            }
        }

        private void OnEntitySelected(EntitySelectorEntityView entityView)
        {
            // Clicking the view that is already selected keeps its highlight and sends the same
            // entity again.
            if (_selectedEntityView != null && _selectedEntityView != entityView)
            {
                _selectedEntityView.IsSelected = false;
            }
            _selectedEntityView = entityView;
            SelectedEntityEvent.Invoke(entityView.Entity);
        }

        private void OnFilterToggled(Type entityType, bool show)
        {
            if (show)
            {
                _typeFilter.Add(entityType);
            }
            else
            {
                // Remove drops one occurrence, and each type starts in the list once.
                _typeFilter.Remove(entityType);
            }
            Filter();
        }

        private void Filter()
        {
            for (int i = 0; i < EntityList.childCount; i++)
            {
                Transform child = EntityList.GetChild(i);
                EntitySelectorEntityView entityView = child.GetComponent<EntitySelectorEntityView>();

                // An entity stays visible only if its type is enabled and its name contains the
                // search text, compared case-insensitively under the current culture. For example,
                // the filter "ch" matches "Chair".
                bool satisfies = _typeFilter.Contains(entityView.Entity.GetType()) && _culture.CompareInfo.IndexOf(entityView.Entity.Name, _stringFilter, CompareOptions.IgnoreCase) >= 0;
                child.gameObject.SetActive(satisfies);
            }
        }
    }
}
