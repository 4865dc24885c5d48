/*
 * Shows one shop section tab and switches its background sprite, icon colour and title colour
 * between the active and inactive theme looks.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace ShopWidget
{
	public class ShopSectionViewPresenter : BaseViewPresenter, IShopSectionViewPresenter
	{
		[SerializeField] private Text SectionTitle;
		[SerializeField] private Image SectionIcon;
		[SerializeField] private Sprite ActiveButtonImg;
		[SerializeField] private Sprite InactiveButtonImg;

		[SerializeField] private Image SectionBackground;
		[SerializeField] private Button SectionButton;

		private ThemeSettings _theme;

		public void Awake()
		{
			ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
			_theme = settingsService.Load<ThemeSettings>();
		}

		public void FocusSection(bool shouldActivate)
		{
			// The focused tab cannot be clicked. This flag is set even while the object is
			// inactive, but the sprite and colours below change only while it is active.
			SectionButton.interactable = !shouldActivate;
			
			if (!gameObject.activeSelf) return;

			SectionBackground.sprite = shouldActivate ? ActiveButtonImg : InactiveButtonImg;
			var colorization = shouldActivate ? _theme.MainColor2 : _theme.InactiveColor;
			SectionIcon.color = colorization;
			SectionTitle.color = colorization;
		}
	}
}
