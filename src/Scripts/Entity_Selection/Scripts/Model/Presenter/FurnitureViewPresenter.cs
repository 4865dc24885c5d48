/*
 * Adds furniture flavour and retention text to the equipment view; each setter writes the given
 * string directly into its serialized Text field.
 */
using UniRx;
using UnityEngine.UI;
using UnityEngine;

namespace EntitySelection
{
    public class FurnitureViewPresenter : EquipmentViewPresenter, IFurnitureViewPresenter
    {
        [SerializeField] private Text FurnitureFlavour;
        [SerializeField] private Text Retention;

        public void SetFurnitureFlavour(string text)
        {
            FurnitureFlavour.text = text;
        }

        public void SetRetention(string text)
        {
            Retention.text = text;
        }
    }
}
