/*
 * A tutorial focus service highlights an object found by a string uri, with optional text, a next
 * button and control over the target's button, and can continue or end the focus. Focusers hold
 * the highlight's size and offset.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Tutorial
{
	public interface IFocusService : IService
	{
        void FocusObject(string uri, string text = "", bool showButtonNext = false, bool enableTargetButton = true, bool changeOpenWindow = true);
		void Unfocus();
	    GameObject GetFocusTarget();
		void ContinueFocus(string text = "", bool showButtonNext = false, bool enableTargetButton = true);
        void RegisterQuestCheck(ReactiveProperty<bool> questCheck);

        Vector3? TutorialTargetPosition { get; set; }

        void HideDragArrow();
	}

	public interface IFocuser
	{
		int FocusWidth { get; set; }
		int FocusHeight { get; set; }
		int OffsetX { get; set; }
		int OffsetY { get; set; }
	}
}
