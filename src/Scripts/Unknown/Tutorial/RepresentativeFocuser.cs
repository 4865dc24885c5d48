/*
 * Stands in for the tutorial focuser on its parent object, looked up once in Start, and forwards
 * the focus size and offsets to it. Before Start or without a parent focuser, getters return width
 * and height 50 and offsets 0, and setters do nothing.
 */
using UnityEngine;

public class RepresentativeFocuser : MonoBehaviour, Tutorial.IFocuser
{
    Tutorial.IFocuser _parentFocuser;
    public int FocusWidth
    {
        get {
            return _parentFocuser != null ? _parentFocuser.FocusWidth : 50;
        }
        set
        {
            if (_parentFocuser != null) _parentFocuser.FocusWidth = value;
        }
    }
    public int FocusHeight
    {
        get  {
            return _parentFocuser != null ? _parentFocuser.FocusHeight : 50;
        }
        set
        {
            if (_parentFocuser != null) _parentFocuser.FocusHeight = value;
        }
    }

    public int OffsetX  {
        get {
            return _parentFocuser != null ? _parentFocuser.OffsetX : 0;
        }
        set
        {
            if (_parentFocuser != null) _parentFocuser.OffsetX = value;
        }
    }
    public int OffsetY  {
        get {
            return _parentFocuser != null ? _parentFocuser.OffsetY : 0;
        }
        set
        {
            if (_parentFocuser != null) _parentFocuser.OffsetY = value;
        }
    }
    void Start()
    {
        Transform parent = this.transform.parent;
        if (parent == null) return;

        // Only the direct parent is searched; a missing component leaves the fallback values in
        // place.
        _parentFocuser = parent.GetComponent<Tutorial.IFocuser>();
    }
}
