/*
 * Shows one item property in the shop UI as a text label plus a tinted icon.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace ShopWidget
{
	public class ShopPropertyViewPresenter : BaseViewPresenter
	{
		[SerializeField] private Text PropertyText;
		[SerializeField] private Image PropertyIcon;

		public void SetIcon(Sprite sprite, Color colorization)
		{
			PropertyIcon.sprite = sprite;
			// Image.color multiplies the sprite's colours, so white leaves it unchanged.
			PropertyIcon.color = colorization;
		}

		public void SetText(string text)
		{
			PropertyText.text = text;
		}
	}
}
