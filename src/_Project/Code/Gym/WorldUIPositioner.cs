/*
 * Moves a world UI transform between this object and a shared container found or created by name.
 * Calling ResetWorldUIPosition returns it to its starting local offset.
 */
using UnityEngine;

public class WorldUIPositioner : MonoBehaviour, AI.IEntity
{
    [SerializeField] private Transform WorldUI;

    private Vector3 _worldUIInitialLocalPosition;
    private Transform _worldUIContainer;

    public void SetWorldUIOverEntity(Vector3 worldPosition)
    {
        // Parenting it to the container makes it stop following this object's movement.
        WorldUI.parent = _worldUIContainer;
        WorldUI.position = worldPosition;
    }

    public void ResetWorldUIPosition()
    {
        WorldUI.parent = transform;
        WorldUI.localPosition = _worldUIInitialLocalPosition;
    }

    private void Awake()
    {
        // Taken before any reparenting, as the offset ResetWorldUIPosition restores.
        _worldUIInitialLocalPosition = WorldUI.localPosition;
        // Reuses an existing container so every positioner shares one.
        GameObject worldUIContainer = GameObject.Find("WorldUIContainer");
        if(worldUIContainer == null)
        {
            worldUIContainer = new GameObject("WorldUIContainer");
        }
        _worldUIContainer = worldUIContainer.transform;
    }
}
