/*
 * Transform helpers for recursive child search, full-stretch layout and recursive layer setting.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform xFindChild(this Transform parent, string name)
    {
        // Depth-first, testing each child before searching its subtree; the parent itself is never
        // matched, and the result is null when nothing matches.
        foreach (Transform child in parent)
        {
            if (child.name == name)
                return child;
            var found = child.xFindChild(name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void xExpandToParent(this RectTransform trans)
    {
        // Anchors at opposite corners with zero size and offset make the rect fill its parent.
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = new Vector2(1f, 1f);
        trans.sizeDelta = Vector2.zero;
        trans.anchoredPosition = Vector2.zero;
    }

    public static void xSetLayerRecursively(this GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
            child.gameObject.xSetLayerRecursively(layer);
    }
}
