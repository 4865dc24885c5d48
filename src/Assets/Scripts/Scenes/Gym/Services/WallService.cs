/*
 * Builds the walls around the gym's floor and decides which wall pillars show for the current
 * camera. Init fetches services, subscribes to camera rotation and calls CreateWalls. CreateWalls
 * tears everything down, then places a wall on each spot half a unit from a floor collision point
 * that holds neither floor nor wall. It then marks walls interior or exterior, gives exterior
 * walls a facing vector, and shows a pillar when that vector faces the camera. Rotations re-run
 * only the facing test, and Destroy removes the spawned walls and clears the collision service's
 * walls.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class WallService : IWallService, IInitializable, IDestroyable, IService
{
    private readonly List<Wall> _walls;
    private readonly List<GameObject> _tempWalls;
    /// <summary>
    /// Indexed forward, right, back, left, so indices 0 and 2, and indices 1 and 3, are opposite
    /// sides; UpdateIsInterior relies on this order.
    /// </summary>
    private readonly Vector3[] _halfDirections;
    private readonly Vector3[] _halfDiagonals;
    private readonly Transform _wallsParent;
    private IGymService _gym;
    private CollisionService _collisionService;
    private WallServiceSettings _settings;

    public WallService()
    {
        _walls = new List<Wall>();
        _tempWalls = new List<GameObject>();
        _halfDirections = new[] { Vector3.forward * 0.5f, Vector3.right * 0.5f, Vector3.back * 0.5f, Vector3.left * 0.5f };
        _halfDiagonals = new[] { new Vector3(0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, 0.5f) };
        _wallsParent = new GameObject("Walls").transform;
    }

    /// <summary>
    /// The services must already be registered with the locator, because CreateWalls reads the gym
    /// and the collision service immediately.
    /// </summary>
    public void Init()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _gym = locator.GetService<IGymService>();
        _collisionService = locator.GetService<CollisionService>();
        _settings = locator.GetService<ISettingsService>().Load<WallServiceSettings>();
        locator.GetService<RotateInputModule>().OnRotated().Subscribe(OnCameraChanged);

        CreateWalls();
    }

    public void Destroy()
    {
        DestroyAllWalls();
    }

    /// <summary>
    /// Callers may pass floors that are not in the gym yet, as position and floor pairs, to get
    /// walls around them; null means none.
    /// </summary>
    public void CreateWalls(IEnumerable<Tuple<Vector3, Floor>> tempFlooring = null)
    {
        DestroyAllWalls();

        if (tempFlooring == null)
        {
            tempFlooring = Enumerable.Empty<Tuple<Vector3, Floor>>();
        }

        var floorings = tempFlooring.Concat(
            _gym.AllFloors.Select(f => System.Tuple.Create(f.transform.position, f.Entity as Floor)));

        // The entrance door's own wall children are registered for collision but not added to
        // _walls, so hiding, showing and the facing pass leave them alone.
        foreach (Transform entranceWall in _gym.EntranceDoor.transform.xFindChild("Walls"))
        {
            _collisionService.AddWall(entranceWall.GetComponent<Wall>());
        }

        foreach (var flooring in floorings)
        {
            var floorPosition = flooring.Item1;
            var floor = flooring.Item2;
            // Entrance floors spawn no walls of their own.
            if (floor.FloorType == FloorType.Entrance)
            {
                continue;
            }

            foreach (var collisionPoint in floor.CollisionMatrix.GetWorldCollisionPoints(floorPosition))
            {
                // There are eight offsets per collision point: four edge midpoints and four
                // corners. A spot is skipped when it holds floor or already has a wall, so floors
                // that share an edge do not stack walls.
                foreach (var offset in _halfDirections.Concat(_halfDiagonals))
                {
                    var wallPosition = collisionPoint + offset;
                    if (_collisionService.IsFloorAt(wallPosition))
                    {
                        continue;
                    }

                    if (_collisionService.GetWallAt(wallPosition) != null)
                    {
                        continue;
                    }

                    var wallObject = Object.Instantiate(_settings.WallPrefab, _wallsParent);
                    wallObject.transform.position = wallPosition;
                    var wall = wallObject.GetComponent<Wall>();
                    _walls.Add(wall);
                    _collisionService.AddWall(wall);
                }
            }
        }

        var cameraForward = Camera.main.transform.forward;
        foreach (var wall in _walls)
        {
            UpdateIsInterior(wall);
            if (wall.IsInterior)
            {
                continue;
            }

            // Sums the unit directions toward neighbouring non-entrance floor. For example, floor
            // forward and forward-right gives (0,0,1) plus (0.71,0,0.71), which normalises to
            // about (0.38,0,0.92).
            for (var i = 0; i < 8; i++)
            {
                var direction = i >= 4 ? _halfDiagonals[i - 4] : _halfDirections[i];
                var neighbourPosition = wall.transform.position + direction;
                if (!_collisionService.IsFloorAt(neighbourPosition))
                {
                    continue;
                }

                var floorView = _collisionService.GetFloorAt(neighbourPosition, false);
                // If IsFloorAt is true but no floor view comes back, the direction still counts.
                if (floorView != null)
                {
                    var floor = floorView.Entity as Floor;
                    if (floor.FloorType == FloorType.Entrance)
                    {
                        continue;
                    }
                }

                wall.ForwardVec += direction.normalized;
            }

            wall.ForwardVec = wall.ForwardVec.normalized;
            // The pillar shows when the wall faces against the camera by a dot product below -0.1.
            // For example, a facing of (0,0,-1) with a camera forward of (0,-0.7,0.7) gives -0.7,
            // so the pillar is visible.
            wall.IsPillarVisible = Vector3.Dot(wall.ForwardVec, cameraForward) < -0.1f;
        }
    }

    public void HideAllWalls()
    {
        foreach (var wall in _walls)
        {
            wall.Hide();
        }
    }

    public void ShowAllWalls()
    {
        foreach (var wall in _walls)
        {
            wall.Show();
        }
    }

    /// <summary>
    /// A wall is interior when both sides along one axis are blocked by floor or by an interior
    /// wall. Once a wall turns interior, its neighbouring walls are re-checked, because they may
    /// now count it as blocking. Recursion ends because walls that are already interior return at
    /// once, walls that stay exterior do not recurse, and each recursing call has turned one more
    /// wall interior.
    /// </summary>
    private void UpdateIsInterior(Wall wall)
    {
        if (wall.IsInterior)
        {
            return;
        }

        var blockedSides = new bool[4];
        for (var i = 0; i < 4; i++)
        {
            var sidePosition = wall.transform.position + _halfDirections[i];
            var sideWall = _collisionService.GetWallAt(sidePosition);
            if (_collisionService.IsFloorAt(sidePosition) || sideWall != null && sideWall.IsInterior)
            {
                blockedSides[i] = true;
            }
        }

        // For example, floor in front and behind makes the wall interior, while floor only in
        // front and to the right leaves it exterior.
        wall.IsInterior = blockedSides[0] && blockedSides[2] || blockedSides[1] && blockedSides[3];
        if (!wall.IsInterior)
        {
            return;
        }

        for (var i = 0; i < 4; i++)
        {
            var sidePosition = wall.transform.position + _halfDirections[i];
            var sideWall = _collisionService.GetWallAt(sidePosition);
            if (sideWall != null)
            {
                UpdateIsInterior(sideWall);
            }
        }
    }

    /// <summary>
    /// Repeats the facing test from CreateWalls using the stored ForwardVec. Interior walls stay
    /// hidden because Wall ignores this setter for them.
    /// </summary>
    private void UpdateWallTransparency()
    {
        var cameraForward = Camera.main.transform.forward;
        foreach (var wall in _walls)
        {
            wall.IsPillarVisible = Vector3.Dot(wall.ForwardVec, cameraForward) < -0.1f;
        }
    }

    private void DestroyAllWalls()
    {
        foreach (var wall in _walls)
        {
            // Entries can be walls that Unity has already destroyed, and those compare equal to
            // null.
            if (wall == null)
            {
                continue;
            }

            Object.Destroy(wall.gameObject);
        }

        _collisionService.RemoveAllWalls();
        _walls.Clear();

        foreach (var tempWall in _tempWalls)
        {
            Object.Destroy(tempWall);
        }

        _tempWalls.Clear();
    }

    private void OnCameraChanged(float value)
    {
        UpdateWallTransparency();
    }
}
