/*
 * Holds one wall segment's interior flag and facing vector, and drives its pillar. Interior walls
 * keep the pillar hidden and ignore both IsPillarVisible and Show, while Hide works on every wall.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    [SerializeField] private Transform WallsBase;
    [SerializeField] private GameObject WallPillar;
    [SerializeField] private bool _isInterior;
    [SerializeField] private Vector3 _forwardVec;

    public Vector3 ForwardVec
    {
        get { return _forwardVec; }
        set { _forwardVec = value; }
    }

    public bool IsPillarVisible
    {
        get { return WallPillar.activeSelf; }
        set
        {
            if (!IsInterior)
            {
                WallPillar.SetActive(value);
            }
        }
    }

    public bool IsInterior
    {
        get { return _isInterior; }
        set
        {
            _isInterior = value;
            // Setting the flag also sets the pillar: hidden for interior walls, shown for exterior
            // ones. The null check lets the flag be set on a wall with no pillar assigned.
            if (WallPillar != null)
            {
                WallPillar.SetActive(!_isInterior);
            }
        }
    }

    public void Show()
    {
        if (!_isInterior)
        {
            WallPillar.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        WallPillar.gameObject.SetActive(false);
    }

    private void OnDrawGizmosSelected()
    {
        // When the wall is selected in the editor, this draws ForwardVec from a quarter unit above
        // the wall.
        Gizmos.DrawRay(new Ray(transform.position + Vector3.up * 0.25f, _forwardVec));
    }
}
