/*
 * Forwards clicks on the assigned button to the window service, asking it to open the window type
 * chosen in the inspector.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class OpenWindowButton : MonoBehaviour
{
    [SerializeField] private Button Button;
    [SerializeField] private WindowType windowType;

    private void Awake()
    {
        // AddTo(this) ends the click subscription when this component's GameObject is destroyed.
        Button.OnClickAsObservable().Subscribe(_ => OnClick()).AddTo(this);
    }

    private void OnClick()
    {
        var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
        windowService.OpenSpecificWindow(windowType);
    }
}
