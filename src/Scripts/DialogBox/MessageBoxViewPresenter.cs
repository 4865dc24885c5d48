/*
 * Shows a plain message by setting the dialog box's description text directly from the given
 * string.
 */
using MVC;
using UnityEngine.UI;
using UnityEngine;

namespace DialogBox
{
    public class MessageBoxViewPresenter : BaseViewPresenter, IMessageBoxViewPresenter
    {
        [SerializeField]
        private Text Description;

        public void SetDescription(string text)
        {
            Description.text = text;
        }
    }
}
