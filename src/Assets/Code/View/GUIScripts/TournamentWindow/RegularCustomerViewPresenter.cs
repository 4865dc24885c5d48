/*
 * Shows one regular customer row in the tournament window: name, stats, portrait and injury icon,
 * with clicks exposed as an observable. It keeps the selected and grayed-out flags so each setter
 * can work out the Base tint from both. A selected row uses the theme colour; otherwise the row is
 * gray when grayed out and white when not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; 
using MVC;

namespace TournamentWindow
{
	public class RegularCustomerViewPresenter : BaseViewPresenter, IRegularCustomerViewPresenter
	{
		[SerializeField] private Button Button;
		[SerializeField] private Text NameText;
		[SerializeField] private Image Base;
		[SerializeField] private Image Background;
		[SerializeField] private Text Strength;
		[SerializeField] private Text Speed;
		[SerializeField] private Text Beauty;
		[SerializeField] private Image Portrait;
		[SerializeField] private Color GrayColor;
		[SerializeField] private GameObject InjuredIcon;

		/// <summary>
		/// Loaded in Awake; SetSelected and SetGrayedOut read it, so they depend on Awake having
		/// run.
		/// </summary>
		private ThemeSettings _theme;
		private bool _selected;
		private bool _isGrayedOut;

		public void SetSelected(bool selected)
		{
			_selected = selected;
			// On deselection the Base image falls back to GetColor, so a grayed-out row returns to
			// gray rather than white.
			Base.color = selected ? _theme.MainColor1 : GetColor();
		}

		public void SetName(string name)
		{
			NameText.text = name;
		}

		public IObservable<Unit> OnClicked()
		{
			return Button.OnClickAsObservable();
		}

		/// <summary>
		/// The Background always follows the gray flag, but the Base keeps the theme colour while
		/// the row is selected.
		/// </summary>
		public void SetGrayedOut(bool grayedOut)
		{
			_isGrayedOut = grayedOut;
			Background.color = grayedOut ? GrayColor : Color.white;
			if (_selected)
			{
				Base.color = _theme.MainColor1;
			}
			else
			{
				if (grayedOut)
				{
					Base.color = GrayColor;
				}
				else
				{
					Base.color = Color.white;
				}	
			}
		}

		public void SetStrength(string text)
		{
			Strength.text = text;
		}

		public void SetSpeed(string text)
		{
			Speed.text = text;
		}

		public void SetBeauty(string text)
		{
			Beauty.text = text;
		}

		public void SetPortrait(Sprite portrait)
		{
			Portrait.sprite = portrait;
		}

		public void SetInjured(bool injured)
		{
			InjuredIcon.SetActive(injured);
		}

		private void Awake()
		{
			_theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
		}

		private Color GetColor()
		{
			return _isGrayedOut ? GrayColor : Color.white;
		}
	}
}
