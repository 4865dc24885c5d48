/*
 * Exposes staff and check-in positions at the reception desk.
 */
using UnityEngine;

public class ReceptionDeskView : MonoBehaviour 
{
    public Transform StaffPos;
    public Transform CheckinPos;
}
