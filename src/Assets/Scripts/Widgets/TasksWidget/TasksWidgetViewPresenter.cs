/*
 * Window view for the tasks widget. It shows or hides its base, spawns task item views under the
 * daily quests container through the Unity service, clears them, and displays the dailies reset
 * time text.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;
using DialogBox;

namespace TasksWidget
{
    public class TasksWidgetViewPresenter : BaseWindowViewPresenter, ITasksWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;
        [SerializeField]
        private Transform DailyQuestsBase;
        [SerializeField]
        private Text DailiesResetText;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject QuestItemView;

        /// <summary>
        /// Set in Awake, so GetTaskItemView only works after Awake has run.
        /// </summary>
        private IUnityService _unityService;

        private void Awake()
        {
            _unityService = ServiceLocator.Instance.GetService<IUnityService>();
        }

        public void OpenClose(bool open)
        {
            Base.SetActive(open);
        }

        public ITaskItemViewPresenter GetTaskItemView()
        {
            return _unityService.InstantiateView<ITaskItemViewPresenter>(QuestItemView, DailyQuestsBase);
        }

        public void ClearTaskItemViews()
        {
            // Walks the children from last to first by index; because Destroy is deferred to the
            // end of the frame, childCount stays the same throughout the loop.
            for (int i = DailyQuestsBase.childCount - 1; i >= 0; i--)
            {
                Destroy(DailyQuestsBase.GetChild(i).gameObject);
            }
        }

        public void SetDailiesResetTime(string time)
        {
            DailiesResetText.text = time;
        }
    }
}
