/*
 * Asset-menu settings holding how long a login message stays on screen, 2 by default.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LoginMessage", menuName = "Settings/LoginMessage")]
public class LoginMessageSettings : GymWorld.Settings
{
    public float DurationOnScreen = 2f;
}
