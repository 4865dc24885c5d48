/*
 * Input thresholds in one asset: minimum drag distances, zoom view-size limits and speeds per
 * platform, and rotation snapping in degrees.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Input", menuName = "Settings/Input")]
public class InputSettings : GymWorld.Settings
{
    [Header("Drag")]
    public float MinDistDraggableObject = 0.5f;
    public float MinDistCamDrag = 0.5f;
    public float MinDistJewelDrag = 0.1f;

    [Header("Zoom")]
    [Tooltip("Going Closer")]
    public float MinViewSize = 3.0f;
    [Tooltip("Going Further")]
    public float MaxViewSize = 6.0f;
    public float WindowsZoomSpeed = 3.5f;
    public float AndroidZoomSpeed = 0.005f;
    public float AndroidSlopeDeviation = 0.5f;

    [Header("Rotation")]
    public int SnapDegrees = 90;
    public int SnapAllowedOffset = 10;
    /// <summary>
    /// With the defaults, 20 is at least SnapAllowedOffset's 10, as the tooltip requires.
    /// </summary>
    [Tooltip("Must be equal or bigger than SnapAllowedOffset")]
    public int InitialDegreeThreshold = 20;
}
