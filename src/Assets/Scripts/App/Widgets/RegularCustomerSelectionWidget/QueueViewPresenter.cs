/*
 * Gives the controller indexed access to a fixed set of command slots, where each child of Panel
 * is one slot; Open and Close toggle the whole panel.
 */
using MVC;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class QueueViewPresenter : BaseViewPresenter, IQueueViewPresenter
    {
        [SerializeField]
        private Transform Panel;

        private CommandViewPresenter[] _commandViewPresenters;

        /// <summary>
        /// Slots are looked up once, on first access, in child order. Children added later are not
        /// seen, and a child without a CommandViewPresenter leaves a null entry.
        /// </summary>
        private CommandViewPresenter[] CommandViewPresenters
        {
            get
            {
                if (_commandViewPresenters == null)
                {
                    _commandViewPresenters = new CommandViewPresenter[Panel.childCount];
                    for (int i = 0; i < Panel.childCount; i++)
                    {
                        _commandViewPresenters[i] = Panel.GetChild(i).GetComponent<CommandViewPresenter>();
                    }
                }
                return _commandViewPresenters;
            }
        }

        public int Count => CommandViewPresenters.Length;

        public void Open()
        {
            Panel.gameObject.SetActive(true);
        }

        public void Close()
        {
            Panel.gameObject.SetActive(false);
        }

        public ICommandViewPresenter GetCommandViewPresenterAt(int index)
        {
            return CommandViewPresenters[index];
        }
    }
}
