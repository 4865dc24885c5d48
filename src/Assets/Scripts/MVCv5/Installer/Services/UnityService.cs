/*
 * Clones a view prefab under the given parent and returns the requested presenter component from
 * the clone's root object.
 */
using System;
using UnityEngine;

namespace MVC
{
    public class UnityService : IUnityService
    {
        public TViewPresenter InstantiateView<TViewPresenter>(GameObject prefab, Transform parent) where TViewPresenter : IBaseViewPresenter
        {
            var gameObject = UnityEngine.Object.Instantiate(prefab, parent);
            return gameObject.GetComponent<TViewPresenter>();
        }
    }
}
