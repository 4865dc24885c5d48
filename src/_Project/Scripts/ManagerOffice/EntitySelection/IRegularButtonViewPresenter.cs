/*
 * Button view for one regular customer, with portrait, name and selected state, reporting
 * selection as a Unit stream.
 */
using System;
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IRegularButtonViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnSelected();

        void SetSelected(bool selected);
        void SetPortrait(Sprite sprite);
        void SetName(string text);
    }
}
