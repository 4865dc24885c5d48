/*
 * Shows a message box with the configured title and content through the located dialog box
 * controller when the action runs.
 */
using System;
using DialogBox;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/SimpleMessage")]
    class ActionDisplayMessage : QuestAction
    {
        [SerializeField]
        string Title;

        /// <summary>
        /// TextArea lets the inspector edit the content across one to ten visible lines.
        /// </summary>
        [TextArea(1, 10), SerializeField]
        string Content;

        public override void Execute(Quest quest)
        {
            IDialogBoxController dbController = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
            dbController.ShowMessageBox(Title, Content);
        }
    }
}
