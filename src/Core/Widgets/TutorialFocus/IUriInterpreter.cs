/*
 * Tutorial focus service: it reads focus data from a URI, returns the requested object, takes
 * registrations and a default object, and toggles buttons and scroll rects.
 */
using MVC;
using UnityEngine;
using ShopWidget;
using XPLevelWidget;
using TournamentWindow;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tutorial 
{
	public interface IUriInterpreter : IService
	{
		FocusData TargetData { get; }
		void SetUpDataFromUri(string fullUri);
		GameObject GetObjectFromRequestedUri();
		void Register(UriInfo info);
		void SetDefaultObject(GameObject go);
		void DisableAllButtons();
		void EnableTargetButton(Button button);
		void RestoreAllButtons();
		void EnableAllScrollRects(bool shouldEnable);
	}
}
