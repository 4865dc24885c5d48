/*
 * Entity with a prefab, a visual prefab and a collision matrix. In the editor, OnValidate logs a
 * single error when a matrix that is not centered has a zero x or y in any entry.
 */
using UnityEngine;

public class PhysicalEntity : Entity
{
    public GameObject Prefab;
    public GameObject VisualPrefab;

    public CollisionMatrix CollisionMatrix;

    void OnValidate()
    {
        if (CollisionMatrix.Centered)
            return;
        
        foreach (var vec in CollisionMatrix.Matrix)
        {
            if (vec.x == 0 || vec.y == 0)
            {
                Debug.LogError("Entity " + name + " is not centered but contains value 0. Change it to '1' or '-1'");
                break;
            }
        }
    }


}
