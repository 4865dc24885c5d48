/*
 * A stamina widget view that receives current stamina, its maximum and a tier.
 */
using MVC;

namespace StaminaWidget
{
	public interface IStaminaWidgetViewPresenter : IBaseViewPresenter
	{
		void SetStamina(int stamina);
		void SetMaxStamina(int maxStamina);
		void SetStaminaTier(StaminaType type);
	}
}
