/*
 * Asset-menu settings holding a collect effect speed, 20 by default, set in the inspector.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Vfx", menuName = "Settings/VFX")]
public class VFXSettings : GymWorld.Settings
{
    public float CollectEffectSpeed = 20f;
}
