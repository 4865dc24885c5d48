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
            var cloudLoadSaveService = new Cloud.CloudLoadSaveService();
			_cloudSaveService = cloudLoadSaveService;
			servLocator.RegisterService(cloudLoadSaveService);
			servLocator.RegisterService(new SettingsService());
            cloudLoadSaveService.InstantiateEvents();
			Timing.RunCoroutine(WaitForGSAvailableAndLogin());
		}

		IEnumerator<float> WaitForGSAvailableAndLogin()
		{
			DeviceAuthRequest userPassAuthRequest = new DeviceAuthRequest();
			yield return Timing.WaitUntilDone(userPassAuthRequest.Execute().Take(1).Subscribe(_ => {
				if (!userPassAuthRequest.Success) {
					Debug.LogError("Could not login with admin!");
					return;
				}

				Debug.Log("Successfully logged");
				LoadSaveGameButton.interactable = true;
			}));

			yield return Timing.WaitForOneFrame;
		}

		public void LoadGameButtonClicked() {
			string uploadId = UploadIDInputField.text.Trim();
            GetServerTimeRequest serverTime = _cloudSaveService.GetRequest<GetServerTimeRequest>();
            PlayerCloudData playerCloudData = _cloudSaveService.GetPlayerData();
            GetCompetitionsRequest getCompetitions = _cloudSaveService.GetRequest<GetCompetitionsRequest>();
            serverTime.Execute().Take(1).Subscribe(_ => {
                playerCloudData.LoadNew(uploadId).Take(1).Subscribe(__ => {
                    SceneManager.LoadScene("_Gym");
                });
            });
		}
	}
}
