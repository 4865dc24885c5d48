/*
 * Shows or hides a selectable entity's UI by toggling its GameObject, and sets its name text.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public class EntityViewPresenter : BaseViewPresenter, IEntityViewPresenter
    {
        [SerializeField] private Text Name;

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void SetName(string text)
        {
            Name.text = text;
        }
    }
}
