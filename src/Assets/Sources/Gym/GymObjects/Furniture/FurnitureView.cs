/*
 * Furniture view that exposes its EntityView's entity as Furniture and plays a retention particle
 * effect.
 */
using UnityEngine;

public class FurnitureView : UsableEntityView
{
    [Header("References")]
    [SerializeField] private ParticleSystem RetentionIndication;

    public Furniture Furniture
    {
        // The cast throws when the entity is not Furniture.
        get { return (Furniture) GetComponent<EntityView>().Entity; }
    }

    public void ShowRetentionIndication()
    {
        RetentionIndication.Play();
    }
}
