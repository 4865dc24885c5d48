/*
 * A queued order for a regular customer, either GoTo a position or Use an entity. Only Name and
 * Position serialise, so a Use command without a view finds its entity by position through the
 * collision service the first time EntityView is read.
 */
using Newtonsoft.Json;
using UnityEngine;

public class CustomerCommand
{
    private Vector3 _position;
    private UsableEntityView _entityView;

    public string Name;

    public Vector3 Position
    {
        get { return _entityView != null ? _entityView.transform.position : _position; }
        set { _position = value; }
    }

    [JsonIgnore]
    public UsableEntityView EntityView
    {
        get
        {
            if (_entityView == null && Name == "Use")
            {
                var collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
                _entityView = (UsableEntityView)collisionService.GetEntityAt(_position)?.UsableEntityView;
            }

            return _entityView;
        }
        set { _entityView = value; }
    }
}
