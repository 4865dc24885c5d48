using UnityEngine;
using UniRx;

namespace Tutorial
{
    public class HideUntilProgressReached : MonoBehaviour
    {
        [SerializeField] GameObject ObjectToHide;
        [SerializeField] ProgressLevel ProgressLevelRequiredToUnhide;
        void Start() {
            MEC.Timing.RunCoroutine(HideObject());
        }

        System.Collections.Generic.IEnumerator<float> HideObject(){
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            BuildSettings buildSettings = settingsService.Load<BuildSettings>();
#if !DEVELOPMENT_BUILD
            if(buildSettings.MoneyHack.Enabled) {
                ShowObject();
                yield break;
            }
#endif
            UniRx.CompositeDisposable disposables = new UniRx.CompositeDisposable();
                yield return MEC.Timing.WaitUntilDone(
                    Singleton<ServiceLocator>.Instance.GetService<ITutorialProgressService>().Progress.Subscribe(
                        (int p) => 
                        {
                            if(p >= (int)ProgressLevelRequiredToUnhide) {
                                ShowObject();
                                disposables.Clear();
                            }
                        }, ex => Debug.LogError(ex.Message)).AddTo(disposables).AddTo(this));
                yield return MEC.Timing.WaitForOneFrame;
                yield break;
        }

        void ShowObject() {
            ObjectToHide.SetActive(true);
            if(ProgressLevelRequiredToUnhide == ProgressLevel.Step3) {
                var service = Singleton<ServiceLocator>.Instance.GetService<RegularCustomerSelectionButton.RegularCustomerSelectionButtonController>();
                service.UpdateViewPresenter();
            }
        }
    }
}
