/*
 * Service that instantiates a prefab under a parent transform and returns it as a view presenter
 * type.
 */
using UnityEngine;

namespace MVC
{
    public interface IUnityService : IService
    {
        TViewPresenter InstantiateView<TViewPresenter>(GameObject prefab, Transform parent) where TViewPresenter : IBaseViewPresenter;
    }
}
