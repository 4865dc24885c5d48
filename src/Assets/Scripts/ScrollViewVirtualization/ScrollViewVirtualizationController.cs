/*
 * Keeps active only the list items near the viewport. On each scroll event it turns the scroll
 * amount into a range of item indices, activates those items and deactivates the rest. AddTo ties
 * the subscription to the view presenter.
 */
using MVC;
using UniRx;

namespace ScrollViewVirtualization
{
    public class ScrollViewVirtualizationController
    {
        public ScrollViewVirtualizationController(IScrollRectViewPresenter viewPresenter)
        {
            viewPresenter.OnScroll
                .Subscribe(scrollAmount =>
                {
                    scrollAmount = -scrollAmount;
                    float offset = scrollAmount - viewPresenter.StartMargin;
                    float itemSpacingApplied = viewPresenter.ItemSize + viewPresenter.Spacing;
                    // E.g. scroll -250, start margin 50, item size 90, spacing 10: offset 200,
                    // step 100, start index 2; a viewport of 300 gives bottom 500 and end index 5.
                    int startIndex = (int) (offset / itemSpacingApplied);

                    float bottomPoint = offset + viewPresenter.ViewportSize;
                    int endIndex = (int) (bottomPoint / itemSpacingApplied);

                    for (int i = 0; i < viewPresenter.ItemCount; i++)
                    {
                        // One extra item stays active on each side; in that example items 1
                        // through 6 are shown.
                        bool show = i >= startIndex -1 && i <= endIndex + 1;
                        viewPresenter.ActivateAt(i, show);
                    }
                })
                .AddTo(viewPresenter);
        }
    }
}
