/*
 * An experience-level widget view that takes preformatted experience and level text, a bar fill
 * amount and a portrait. Its controller exposes only a portrait setter.
 */
using MVC;
using GameSparks.Core;
using UnityEngine;

namespace XPLevelWidget
{
	public interface IXPLevelWidgetViewPresenter : IBaseViewPresenter
	{
		void SetExperience(string text);
		void SetExperienceBarFill(float amount);
		void SetLevel(string text);
		void SetPortrait(Sprite sprite);
	}

	public interface IXPLevelWidgetController : IService
	{
		void SetPortrait(Sprite sprite);
	}
}
