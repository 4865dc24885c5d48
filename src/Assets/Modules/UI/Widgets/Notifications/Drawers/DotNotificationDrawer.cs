using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DotNotificationDrawer : MonoBehaviour
{
	[SerializeField]
	private Image NotificationDot;

	[SerializeField]
	private WindowType WindowsType;
}
