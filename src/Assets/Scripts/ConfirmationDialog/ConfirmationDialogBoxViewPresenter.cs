/*
 * Unity-side view for the confirmation dialog. It shows or hides the whole dialog by toggling the
 * Base object, writes the title and body text, and exposes the accept and decline buttons as click
 * streams for the controller to subscribe to.
 */
using UnityEngine.UI;
using UniRx;
using MVC;
using UnityEngine;
using System;

public class ConfirmationDialogBoxViewPresenter : BaseViewPresenter, IConfirmationDialogBoxViewPresenter
{
	[SerializeField]
	private GameObject Base;
	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text Content;
	[SerializeField]
	private Button AcceptButton;
	[SerializeField]
	private Button DeclineButton;

	public void Show(bool shouldShow)
    {
        Base.SetActive(shouldShow);
    }

	public void SetText (string title, string content)
    {
        Title.text = title;
        Content.text = content;
    }

	public IObservable < Unit > OnAcceptClicked()
    {
        return AcceptButton.OnClickAsObservable();
    }

    public IObservable < Unit > OnDeclineClicked()
    {
        return DeclineButton.OnClickAsObservable();
    }

}
