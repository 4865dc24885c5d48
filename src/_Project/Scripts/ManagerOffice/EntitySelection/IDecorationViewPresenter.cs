/*
 * View contract for a selected decoration, setting its radius, type and bonus as preformatted
 * text.
 */
using UniRx;

namespace EntitySelection
{
    public interface IDecorationViewPresenter : IPhysicalEntityViewPresenter
    {
        void SetDecorationRadius(string text);
        void SetDecorationType(string text);
        void SetDecorationBonus(string text);
    }
}
