using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class OpenWindowButton : MonoBehaviour
{
    [SerializeField] private Button Button;
    [SerializeField] private WindowType windowType;

    private void OnClick()
    {
        var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
        windowService.OpenSpecificWindow(windowType);
    }
}
