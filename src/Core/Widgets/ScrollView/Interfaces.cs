/*
 * A scroll list exposes scroll events, layout metrics and an item count from which visible indices
 * can be computed, and then activates items by index.
 */
using System;
using MVC;
using UniRx;

namespace ScrollViewVirtualization
{
	public interface IScrollRectViewPresenter : IBaseViewPresenter
	{
		IObservable<float> OnScroll { get; }
		float StartMargin { get; }
		float Spacing { get; }
		float ViewportSize { get; }
		float ItemSize { get; }

		int ItemCount { get; }

		void ActivateAt(int index, bool activate);
	}

	public interface IScrollItemViewPresenter
	{
		void Activate(bool activate);
	}
}
