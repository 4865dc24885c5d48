/*
 * Equipment view extended with furniture flavour and retention text setters.
 */
using UniRx;

namespace EntitySelection
{
    public interface IFurnitureViewPresenter : IEquipmentViewPresenter
    {
        void SetFurnitureFlavour(string text);
        void SetRetention(string text);
    }
}
