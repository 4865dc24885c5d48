/*
 * Binds a scene object to a physical entity and creates the entity's visual prefab as a child. For
 * equipment and decorations, the visual also gets click, hold and focus modules, plus a carving
 * nav mesh obstacle sized from its box collider when it has no obstacle yet. The visual's click
 * module then receives this object's IClickable components, and its hold module receives this
 * object's stationary hold component. Entity, VisualGameObject and VisualAnimator stay null until
 * InstantiateVisualPrefab has run.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Linq;

public class EntityView : MonoBehaviour, IEntityView
{
    public PhysicalEntity Entity { get; private set; }
    public IUsableEntityView UsableEntityView => GetComponent<UsableEntityView>();
    public Vector3 Position => transform.position;
    public Quaternion Rotation => transform.localRotation;

    public GameObject VisualGameObject { get; private set; }
    public Animator VisualAnimator { get; private set; }

    
    public void InstantiateVisualPrefab(PhysicalEntity entity)
    {
        Entity = entity;
        VisualGameObject = Instantiate(entity.VisualPrefab, transform);
        
        // Only equipment and decorations get the modules below; other entities end up with
        // whatever modules their prefab already carries.
        if (Entity is Equipment || Entity is Decoration)
        {
            VisualGameObject.AddComponent<GroupRepresentativeClickableModule>();
            VisualGameObject.AddComponent<RepresentativeStationaryHoldModule>();
            VisualGameObject.AddComponent<RepresentativeFocuser>();

            // This step requires the visual's collider to be a BoxCollider, since its center and
            // size drive the obstacle.
            if (VisualGameObject.GetComponent<NavMeshObstacle>() == null)
            {
                VisualGameObject.AddComponent<NavMeshObstacle>();
                var navMeshObstacle = VisualGameObject.GetComponent<NavMeshObstacle>();
                var boxCollider = VisualGameObject.GetComponent<Collider>() as BoxCollider;
                var colliderSize = boxCollider.size;
                navMeshObstacle.center = new Vector3(boxCollider.center.x, 0, boxCollider.center.z);
                // The obstacle sits at ground height under the collider, 0.2 high, with x and z
                // each reduced by 0.2, so a 2 x 2 footprint becomes 1.8 x 1.8.
                navMeshObstacle.size = new Vector3(colliderSize.x - 0.2f, 0.2f, colliderSize.z - 0.2f);
                navMeshObstacle.carving = true;
            }
        }
        
        VisualAnimator = VisualGameObject.GetComponent<Animator>();

        var groupRepresentative = VisualGameObject.GetComponent<GroupRepresentativeClickableModule>();
        // The clickables are read from this object, not from the visual, and sorted with the
        // highest Priority first.
        var clickables = GetComponents<IClickable>().OrderBy(i => i.Priority).Reverse().ToList();
        
        if (clickables.Count > 0 && groupRepresentative != null)
        {
            groupRepresentative.SetClickables(clickables);
        }
        
        var groupMemberHoldModule = VisualGameObject.GetComponent<RepresentativeStationaryHoldModule>();
        if (groupMemberHoldModule != null)
        {
            // The visual's hold module gets this object's IHoldPointerStationary component.
            groupMemberHoldModule.SetModuleToRepresent(GetComponent<IHoldPointerStationary>());
        }
    }

    /// <summary>
    /// Explicit interface member that exposes the MonoBehaviour's own gameObject through
    /// IEntityView.
    /// </summary>
    GameObject IEntityView.gameObject => gameObject;
}
