using MVC;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerSelectionWidgetViewPresenter : BaseViewPresenter, IRegularCustomerSelectionWidgetViewPresenter
    {
        [SerializeField]
        private CanvasGroup Base;

        public void Open()
        {
            Base.interactable = true;
            Base.alpha = 1f;
            Base.blocksRaycasts = true;
        }

        public void Close()
        {
            Base.interactable = false;
            Base.alpha = 0f;
            Base.blocksRaycasts = false;
        }
    }
}
