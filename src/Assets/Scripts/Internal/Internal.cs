/*
 * Boots a small loader scene: it registers the UI, cloud save and settings services, logs in by
 * device, and then lets a save be fetched by its upload ID before opening the gym scene. The load
 * button stays disabled until the login callback enables it. Clicking it first requests server
 * time, then loads the uploaded save, and only after both finish loads "_Gym".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using MEC;
using System.Collections.Generic;


namespace Internal
{
	public class Internal : MonoBehaviour
	{
		[SerializeField] InputField UploadIDInputField;
		[SerializeField] Button LoadSaveGameButton;

		Cloud.CloudLoadSaveService _cloudSaveService;

		void Awake ()
		{
			ServiceLocator servLocator = Singleton<ServiceLocator>.Instance;
			servLocator.RegisterService(new MVC.UnityService());
            _cloudSaveService = new Cloud.CloudLoadSaveService();
			servLocator.RegisterService(_cloudSaveService);
			servLocator.RegisterService(new SettingsService());
            // The requests have to exist before LoadGameButtonClicked fetches GetServerTimeRequest
            // from the service.
            _cloudSaveService.InstantiateRequests();
			Timing.RunCoroutine(WaitForGSAvailableAndLogin());
		}

		IEnumerator<float> WaitForGSAvailableAndLogin()
		{
			DeviceAuthRequest deviceAuthRequest = new DeviceAuthRequest();
			// Take(1) limits the handler to the first response; on failure the button stays
			// disabled, so no save can be loaded.
			yield return Timing.WaitUntilDone(deviceAuthRequest.Execute().Take(1).Subscribe(_ => {
				if (!deviceAuthRequest.Success) {
					Debug.LogError("Could not login with admin!");
					return;
				}

				Debug.Log("Successfully logged");
				LoadSaveGameButton.interactable = true;
			}));

			yield return Timing.WaitForOneFrame;
		}

		public void LoadGameButtonClicked() {
			// Trim drops surrounding spaces from a pasted ID; an empty ID is still sent.
			string uploadId = UploadIDInputField.text.Trim();
            GetServerTimeRequest serverTime = _cloudSaveService.GetRequest<GetServerTimeRequest>();
            PlayerCloudData playerCloudData = _cloudSaveService.GetPlayerData();
            serverTime.Execute().Take(1).Subscribe(_ => {
                playerCloudData.LoadNew(uploadId).Take(1).Subscribe(__ => {
                    SceneManager.LoadScene("_Gym");
                });
            });
		}
	}
}
