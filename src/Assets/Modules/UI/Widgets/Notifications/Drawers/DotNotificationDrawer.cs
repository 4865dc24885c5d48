/*
 * On Start, subscribes to window state changes from the highlight service, keeps only those
 * matching WindowsType and applies each state to the dot image; AddTo ties the subscription to
 * this object's lifetime.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DotNotificationDrawer : MonoBehaviour
{
	[SerializeField]
	private Image NotificationDot;

	[SerializeField]
	private WindowType WindowsType;

	private void Start()
	{
		IDotHighlightService dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();
		dotHighlightService.OnWindowTypeStateChange()
			.Where(t => t.Item1 == WindowsType)
			.Subscribe(t => dotHighlightService.SetHighlight(NotificationDot, t.Item2))
			.AddTo(this);
	}
}
