/*
 * Creates a fresh reactive property, false by default, and registers it with the focus service, so
 * the check's result follows whatever value that service writes.
 */
using System;
using Tutorial;
using UniRx;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/FocusNextButtonClicked")]
    public class CheckNextButtonClicked : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            ReactiveProperty<bool> prop = new ReactiveProperty<bool>();
            IFocusService service = Singleton<ServiceLocator>.Instance.GetService<IFocusService>();
            service.RegisterQuestCheck(prop);
            return prop;
        }
    }
}
