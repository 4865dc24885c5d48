/*
 * Base class for minigame screens, found by MinigamesService through their interfaces. Awake
 * registers each instance in the service locator. StartMinigame records the competition.
 * Subclasses build the score, show point popups, then call SendResults and OnMinigameEnd to report
 * the outcome and hand control back.
 */
using DG.Tweening;
using DialogBox;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minigames
{
    public abstract class Minigame : MonoBehaviour
    {
        [SerializeField] protected Text PointsPopUp;
        [SerializeField] private Text HintText;

        protected int _score;
        protected Competition _currentCompetition;
        protected readonly ReactiveProperty<int> _attemptsLeft = new ReactiveProperty<int>();

        public virtual void StartMinigame(Competition competition)
        {
            _currentCompetition = competition;
            HidePointsPopup();
        }

        public abstract InputReceiverSettings GetInputModules();

        protected void SetHint(MinigameSettings settings)
        {
            HintText.text = settings.Hint;
        }

        protected void HidePointsPopup()
        {
            PointsPopUp.gameObject.SetActive(false);
        }

        protected void MakePointPopUp(int points, Vector2 anchoredPos)
        {
            PointsPopUp.text = "+" + points;
            PointsPopUp.rectTransform.anchoredPosition = anchoredPos;
            PointsPopUp.rectTransform.localScale = Vector3.zero;
            PointsPopUp.gameObject.SetActive(true);
            // SetUpdate(true) runs the tween independent of Time.timeScale. The popup grows from
            // zero to full size over one second, then hides itself.
            PointsPopUp.rectTransform.DOScale(Vector3.one, 1f).SetUpdate(true).OnComplete(HidePointsPopup);
        }

        protected void SendResults(string title, string contents)
        {
            // Records the competition result for the score, then formats the message with {0} as
            // the regular's name, {1} as the score and {2} as the result.
            int result = ServiceLocator.Instance.GetService<ICompetitionsService>().CalculateResultAndAddHistoryLog(_currentCompetition, _score);
            ServiceLocator.Instance.GetService<IDialogBoxController>().ShowMessageBox(title, string.Format(contents, _currentCompetition.RegularCustomerName, _score, result));
        }

        /// <summary>
        /// Deactivates this screen first, then lets the service restore input and close the
        /// minigame window.
        /// </summary>
        protected void OnMinigameEnd()
        {
            gameObject.SetActive(false);
            ServiceLocator.Instance.GetService<IMinigamesService>().OnMinigameEnd();
        }

        /// <summary>
        /// Runs even on inactive-start prefabs once awakened, so the service can look the minigame
        /// up later.
        /// </summary>
        private void Awake()
        {
            ServiceLocator.Instance.RegisterService(this);
        }
    }
}
