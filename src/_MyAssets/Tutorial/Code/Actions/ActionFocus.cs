/*
 * A quest action asset that sends a focus request to the tutorial focus service. It passes the
 * target and text set in the inspector, along with the next-button, UI-button and open-window
 * flags.
 */
using System;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/Focus")]
    public class ActionFocus : QuestAction
    {
        [SerializeField]
        string Uri;
        [Multiline(2)]
        [SerializeField]
        string Text;
        [Tooltip("You must have a 'FocusSessionEnded' every time this is true or else the button will do nothing")]
        [SerializeField]
        bool ShowButtonNext;

        [Space(10)]
        [SerializeField]
        TextAdjustment UriAdjustment;
        [SerializeField]
        TextAdjustment TextAdjustment;

        [SerializeField]
        bool EnableTargetUiButtonIfItExists = true;

        [Space(10)]
        [SerializeField]
        bool OpenTargetWindow = true;

        public override void Execute(Quest quest)
        {
            // Each adjustment is optional. When it is null, the raw serialized string is passed as
            // is; otherwise its AdjustText result is used.
            string text = this.TextAdjustment == null ? Text : this.TextAdjustment.AdjustText(Text);
            string uri = UriAdjustment == null ? Uri : UriAdjustment.AdjustText(Uri);

            Singleton<ServiceLocator>.Instance
                .GetService<Tutorial.IFocusService>()
                .FocusObject(uri, text, ShowButtonNext, EnableTargetUiButtonIfItExists, OpenTargetWindow);
        }
    }
}
