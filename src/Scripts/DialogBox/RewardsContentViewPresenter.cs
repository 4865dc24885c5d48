/*
 * Fills the body of a rewards dialog. It sets the description text and creates reward display
 * views from a prefab through IUnityService, passing along the rewards panel transform.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace DialogBox
{
    public class RewardsContentViewPresenter : BaseViewPresenter, IRewardsContentViewPresenter
    {
        [SerializeField]
        private Text Description;
        [SerializeField]
        private Transform RewardsPanel;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RewardsDisplayView;

        private IUnityService _unityService;

        public void SetDescription(string text)
        {
            Description.text = text;
        }

        public IRewardDisplayViewPresenter InstantiateRewardDisplayView()
        {
            // Each call creates a new view and returns it typed as IRewardDisplayViewPresenter, so
            // the caller fills it with SetInfo.
            return UnityService.InstantiateView<IRewardDisplayViewPresenter>(RewardsDisplayView, RewardsPanel);
        }

        /// <summary>
        /// Looks the service up on first use and caches it. IUnityService therefore only has to be
        /// registered before the first reward display is created, not when this component loads.
        /// </summary>
        private IUnityService UnityService
        {
            get
            {
                if (_unityService == null)
                {
                    _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
                }

                return _unityService;
            }
        }
    }
}
