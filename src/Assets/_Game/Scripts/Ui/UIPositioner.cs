/*
 * Turns a UI RectTransform into a screen-space position and a size, scaled by screen height
 * against a 720-pixel reference. Init must run before any lookup, because it caches the scale
 * factors and the HUD canvas transform. GetRectTransformPositionAndSize takes the element's
 * position relative to that canvas, scales it, moves it to screen coordinates and corrects for the
 * pivot. On axes where the element stretches, GetParentSize walks up its parents to find the size.
 */
using UnityEngine;

public static class UIPositioner
{
    public struct RectInfo
    {
        public Vector2 Size;
        public Vector2 ScreenPos;
    }
    
    public static Transform HUDCanvas { private set; get; }
    public static float HeightFactor { private set; get; }
    public static float WidthFactor { private set; get; }

    public static void Init ()
    {
        // These are ratios of the current screen to 1280x720; a 1920x1080 screen gives 1.5 for
        // both.
        HeightFactor = Screen.height / 720f;
        WidthFactor = Screen.width / 1280f;

        HUDCanvas = GameObject.Find("HUD").transform;
    }
    /// <summary>
    /// Gets the size unscaled and the position scaled
    /// </summary>
    public static RectInfo GetRectTransformPositionAndSize(RectTransform target)
    {
        Vector2 sizeDelta = target.sizeDelta;
        Vector2 correction = new Vector2(0f, 0f);
        // Differing anchors mean the rect stretches on this axis, so sizeDelta is not its real
        // size.
        if (!Mathf.Approximately(target.anchorMin.x, target.anchorMax.x))
        {
            SizeChange change = GetParentSize(target, true, target.sizeDelta.x / 2f);
            sizeDelta.x = change.Size;
            correction.x = change.Offset;
        }
        if (!Mathf.Approximately(target.anchorMin.y, target.anchorMax.y))
        {
            SizeChange change = GetParentSize(target, false, target.sizeDelta.y / 2f);
            sizeDelta.y = change.Size;
            correction.y = change.Offset;
        }
        // This moves the point from the pivot to the rect's centre: for pivot 0, width 100 and
        // factor 1.5 it adds 0.5*100*1.5 = 75.
        Vector2 pivotOffset = new Vector2(sizeDelta.x * (0.5f - target.pivot.x) * HeightFactor + correction.x, sizeDelta.y * (0.5f - target.pivot.y) * HeightFactor + correction.y);
        // Screen.width / 2 is integer division, so the centre shift is rounded down on odd sizes.
        Vector3 newPos = HUDCanvas.InverseTransformPoint(target.transform.position) * HeightFactor + new Vector3(Screen.width / 2, Screen.height / 2);
        return new RectInfo()
        {
            ScreenPos = new Vector2(newPos.x + pivotOffset.x, newPos.y + pivotOffset.y),
            Size = sizeDelta,
        };
    }

    private struct SizeChange
    {
        public float Size;
        public float Offset;
    }

    /// <summary>
    /// Each stretched ancestor adds half its sizeDelta to the running offset, and the first
    /// ancestor with equal anchors on that axis supplies the size. A missing parent or
    /// RectTransform logs an error and returns zeros.
    /// </summary>
    private static SizeChange GetParentSize(RectTransform currentRect, bool isX, float currentSizeChange)
    {
        Transform parent = currentRect.parent;
        if (parent == null)
        {
            Debug.LogError("No more parents but correct status not found");
            return default(SizeChange);
        }

        RectTransform parentRect = parent.GetComponent<RectTransform>();
        if (parentRect == null)
        {
            Debug.LogError("Parent withoutout a recttransform component");
            return default(SizeChange);
        }

        if (isX)
        {
            if (!Mathf.Approximately(parentRect.anchorMin.x, parentRect.anchorMax.x))
            {
                currentSizeChange += parentRect.sizeDelta.x / 2f;
                return GetParentSize(parentRect, true, currentSizeChange);
            }
            return new SizeChange()
            {
                Size = parentRect.sizeDelta.x,
                Offset = currentSizeChange,
            };
        }
        if (!Mathf.Approximately(parentRect.anchorMin.y, parentRect.anchorMax.y))
        {
            currentSizeChange += parentRect.sizeDelta.y / 2f;
            return GetParentSize(parentRect, false, currentSizeChange);
        }
        return new SizeChange()
        {
            Size = parentRect.sizeDelta.y,
            Offset = currentSizeChange,
        };
    }
}
