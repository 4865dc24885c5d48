/*
 * Unity view for one shop entry. It fills in the name, icon, price and lock state, rebuilds a list
 * of property rows under a container, and exposes the purchase button's clicks as an observable
 * for whatever drives it. Price coloring uses theme colors that Awake loads from the settings
 * service, so SetItemPriceText has to run after Awake. Highlighting the dot is handed to the dot
 * highlight service.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ShopWidget
{
	public class ShopItemViewPresenter : BaseViewPresenter, IShopItemViewPresenter
	{
		[SerializeField] private GameObject Content;
		public Text ItemDisplayName;
		[SerializeField] private Image ItemIcon;
		[SerializeField] private Text ItemPriceText;
		[SerializeField] private GameObject CoinsIcon;
		[SerializeField] private GameObject GemsIcon;
		[SerializeField] private Button PurchaseButton;
		[SerializeField] private GameObject LockPanel;
		[SerializeField] private Text LockText;
		[SerializeField] private Transform PropertiesContainer;
		[SerializeField] private GameObject PropertyPrefab;
		[SerializeField] private Image HighlightDot;

		/// <summary>
		/// Null until Awake runs; SetItemPriceText reads its colors.
		/// </summary>
		private ThemeSettings _theme;

		private void Awake()
		{
			_theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
		}

		public IObservable<Unit> PurchaseButtonClicked => PurchaseButton.OnClickAsObservable();

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void Activate(bool activate)
		{
			Content.SetActive(activate);
		}

		public void SetItemPriceText(string text, bool isGems, bool hasEnoughCurrency)
		{
			ItemPriceText.text = text;
			// The price shows in the theme's negative color when the player can't afford the item,
			// and in MainColor2 otherwise.
			ItemPriceText.color = hasEnoughCurrency ? _theme.MainColor2 : _theme.NegativeColor;
			// Exactly one currency icon is shown: coins when isGems is false, gems when it is
			// true.
			CoinsIcon.SetActive(!isGems);
			GemsIcon.SetActive(isGems);
		}

		public void SetItemNameText(string text)
		{
			ItemDisplayName.text = text;
		}

		public void SetItemIcon(Sprite sprite)
		{
			ItemIcon.sprite = sprite;
		}

		public void SetItemLocked(bool isLocked, string unlockText = "")
		{
			LockPanel.SetActive(isLocked);
			LockText.text = unlockText;
			// A non-interactable button raises no click, so PurchaseButtonClicked stays silent
			// while the lock panel is shown.
			PurchaseButton.interactable = !isLocked;
		}

		public void ClearItemProperties()
		{
			foreach (Transform property in PropertiesContainer)
			{
				// Destroy takes effect at the end of the frame, so the old rows still sit under
				// the container if new ones are added in the same frame.
				Destroy(property.gameObject);
			}
		}

		public void InstantiateItemProperty(PropertyType type, Sprite icon, string text, Color? colorization = null)
		{
			var property = Instantiate(PropertyPrefab, PropertiesContainer).GetComponent<ShopPropertyViewPresenter>();
			// With no colorization the icon is tinted white, which leaves the sprite's own colors.
			property.SetIcon(icon, colorization ?? Color.white);
			property.SetText(text);
		}

		public void SetHighlightDot(DotHighlightState state)
		{
			Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>().SetHighlight(HighlightDot, state);
		}
	}
}
