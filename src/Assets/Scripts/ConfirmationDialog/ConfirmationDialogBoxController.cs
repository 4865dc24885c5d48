/*
 * Shows a confirmation popup and runs the caller's action when the player accepts. The constructor
 * subscribes to the view's accept and decline clicks. ShowPopup sets the text, shows the view and
 * stores the action, and either click hides the view.
 */
using System;
using UniRx;

public class ConfirmationDialogBoxController : IConfirmationDialogBoxController, IService
{
	private IConfirmationDialogBoxViewPresenter _viewPresenter;

	Action _actionOnAccept;

	public ConfirmationDialogBoxController(IConfirmationDialogBoxViewPresenter viewPresenter)
	{
		_viewPresenter = viewPresenter;

		_viewPresenter.OnAcceptClicked().Subscribe(_=> PopupAcceptClicked()).AddTo(viewPresenter);

		_viewPresenter.OnDeclineClicked().Subscribe(_=> PopupDeclineClicked()).AddTo(viewPresenter);
	}

	public void ShowPopup(string title, string content, Action purchaseAction)
	{
		_viewPresenter.SetText(title, content);

		_viewPresenter.Show(true);

		_actionOnAccept = null;
		// Only the latest action is kept, so a second ShowPopup before a click replaces the
		// earlier callback.
		_actionOnAccept = purchaseAction;

	}

	private void PopupAcceptClicked()
	{
		// The view is hidden before the action runs, so an action that opens a new popup leaves
		// that popup visible.
		_viewPresenter.Show(false);

		_actionOnAccept();
	}

	private void PopupDeclineClicked()
	{
		_viewPresenter.Show(false);

	}
}
