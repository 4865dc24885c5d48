/*
 * Builds the confirmation dialog controller from the serialized view presenter during Install and
 * registers it with the service locator. It unregisters the controller again when this component
 * is destroyed.
 */
using UnityEngine;
using MVC;
using UniRx;

public class ConfirmationDialogBoxInstaller : Installer<ConfirmationDialogBoxController>
{	
	[SerializeField]
	private ConfirmationDialogBoxViewPresenter ConfirmationDialogBoxViewPresenter;

	protected override void Install ()
	{
		base.Install ();
		_controller = new ConfirmationDialogBoxController(this.ConfirmationDialogBoxViewPresenter);
        Singleton < ServiceLocator >.Instance.RegisterService(_controller);
    }

	void OnDestroy()
    {
        Singleton < ServiceLocator >.Instance.UnregisterService(_controller);
    }
}
