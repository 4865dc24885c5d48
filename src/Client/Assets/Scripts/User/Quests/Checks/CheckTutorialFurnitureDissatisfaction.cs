/*
 * Reports whether the tutorial's want-furniture bubble has appeared; the identity Select passes
 * the service's values through unchanged.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/TutorialFurnitureDissatisfaction")]
    class CheckTutorialFurnitureDissatisfaction : QuestCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var progressService = ServiceLocator.Instance.GetService<Tutorial.ITutorialProgressService>();
            return
                progressService.WantFurnitureBubbleAppeared
                .Select(appeared => appeared);
        }
    }
}
