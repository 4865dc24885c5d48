/*
 * Plays the gym's particle effects chosen by a VFX value, including collect trails that fly from a
 * point in the world to a coin, XP or crown UI element. Awake builds a plane facing the VFX
 * camera. Start uses that plane to turn each UI target into a world point once, which is why the
 * order matters. Play either restarts a fixed particle system at a position or hands off to
 * DoCollectEffect. DoCollectEffect takes a trail from a per-type pool, tweens it to its target and
 * puts it back in the same pool when the tween completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class VFXService : MonoBehaviour, IVFXService, IService
{
    /// <summary>
    /// Screen points are cast from this camera onto _plane, so effects drawn by it line up with
    /// both UI elements and on-screen world objects.
    /// </summary>
    [SerializeField] private Camera VfxCamera;

    [Header("Particle Systems")]
    [SerializeField] private ParticleSystem[] RewardConfetti;
    [SerializeField] private ParticleSystem[] AscensionConfetti;
    [SerializeField] private ParticleSystem DustOnPlacement;

    [Header("Collecting")]
    [SerializeField] private RectTransform CoinTarget;
    [SerializeField] private Transform CoinTrailsContainer;
    [SerializeField] private GameObject CoinTrailPrefab;

    [SerializeField] private RectTransform XpTarget;
    [SerializeField] private Transform XpTrailsContainer;
    [SerializeField] private GameObject XpTrailPrefab;

    [SerializeField] private RectTransform CrownTarget;
    [SerializeField] private Transform CrownTrailsContainer;
    [SerializeField] private GameObject CrownTrailPrefab;

    [Header("Regular VFX")]
    [SerializeField] private ParticleSystem GoToVfx;
    [SerializeField] private ParticleSystem UseEntityVfx;

    private VFXSettings _vfxSettings;
    /// <summary>
    /// Idle trails, one pool per collect type. A trail is dequeued while it flies and enqueued
    /// again by its tween's completion callback, so a pool only grows to the largest number of
    /// trails of that type in flight at once.
    /// </summary>
    private readonly Queue<ParticleSystem> _coinTrailCache = new Queue<ParticleSystem>();
    private readonly Queue<ParticleSystem> _xpTrailCache = new Queue<ParticleSystem>();
    private readonly Queue<ParticleSystem> _crownTrailCache = new Queue<ParticleSystem>();

    private Plane _plane;
    private Camera _mainCamera;
    private Vector3 _targetCoinPos;
    private Vector3 _targetCrownPos;
    private Vector3 _targetXpPos;

    private void Awake()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        locator.RegisterService(this);
        // The normal points back at the VFX camera, and the plane passes through the camera's
        // forward vector times five. This is built in Awake because Start projects the UI targets
        // onto it.
        var planeNormal = -VfxCamera.transform.forward;
        _plane = new Plane(planeNormal, VfxCamera.transform.forward * 5);
    }

    private void Start()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _vfxSettings = locator.GetService<ISettingsService>().Load<VFXSettings>();
        _mainCamera = locator.GetService<IInputReceiver>().GetCamera();

        // Targets are projected once here, after every Awake has run, so _plane already exists.
        _targetCoinPos = RectTransformToParticlePosition(CoinTarget);
        _targetCrownPos = RectTransformToParticlePosition(CrownTarget);
        _targetXpPos = RectTransformToParticlePosition(XpTarget);
    }

    /// <summary>
    /// Effects with no branch below do nothing. worldPos defaults to the origin, and the confetti
    /// effects never read it.
    /// </summary>
    public void Play(VFX effect, Vector3 worldPos = default)
    {
        if (effect == VFX.GoTo)
        {
            // The marker keeps the clicked x and z but is lifted to height 0.1.
            var adjustedPos = new Vector3(worldPos.x, 0.1f, worldPos.z);
            // Clear drops particles left from the previous play, so the effect restarts cleanly at
            // the new spot.
            GoToVfx.Clear();
            GoToVfx.transform.position = adjustedPos;
            GoToVfx.Play();
        }
        else if (effect == VFX.UseEntity)
        {
            UseEntityVfx.Clear();
            UseEntityVfx.transform.position = worldPos + new Vector3(0f, 0.1f, 0f);
            UseEntityVfx.Play();
        }
        else if (effect == VFX.RewardConfetti)
        {
            for (var i = 0; i < RewardConfetti.Length; i++)
            {
                RewardConfetti[i].Play();
            }
        }
        else if (effect == VFX.AscensionConfetti)
        {
            for (var i = 0; i < AscensionConfetti.Length; i++)
            {
                AscensionConfetti[i].Play();
            }
        }
        else if (effect == VFX.CoinCollect)
        {
            DoCollectEffect(_coinTrailCache, effect, worldPos);
        }
        else if (effect == VFX.XpCollect)
        {
            DoCollectEffect(_xpTrailCache, effect, worldPos);
        }
        else if (effect == VFX.CrownCollect)
        {
            DoCollectEffect(_crownTrailCache, effect, worldPos);
        }
        else if (effect == VFX.DustOnPlacement)
        {
            DustOnPlacement.Play();
            DustOnPlacement.transform.position = worldPos;
        }
    }

    private Vector3 RectTransformToParticlePosition(RectTransform rectTransform)
    {
        // Takes the UI element's screen position and casts it from the VFX camera onto _plane,
        // giving the world point where a trail appears over that element.
        var pointerPos = UIPositioner.GetRectTransformPositionAndSize(rectTransform).ScreenPos;
        return VfxCamera.GetPointOnPlaneFromScreenPoint(_plane, pointerPos);
    }

    private void DoCollectEffect(Queue<ParticleSystem> cache, VFX effect, Vector3 worldPos)
    {
        var trail = GetFreeParticleSystem(cache, effect);
        // Any effect other than coin or XP uses the crown target, which matches the fallback in
        // GetFreeParticleSystem.
        var target = Vector3.zero;
        if (effect == VFX.CoinCollect)
        {
            target = _targetCoinPos;
        } else if (effect == VFX.XpCollect)
        {
            target = _targetXpPos;
        }
        else
        {
            target = _targetCrownPos;
        }

        // The start goes from world to screen through the main camera, then back to world on
        // _plane through the VFX camera, so the trail starts where the object appears on screen.
        var screenPos = _mainCamera.WorldToScreenPoint(worldPos);
        trail.transform.position = VfxCamera.GetPointOnPlaneFromScreenPoint(_plane, screenPos);

        // Child 0 is switched on for the flight and switched off again on completion.
        trail.transform.GetChild(0).gameObject.SetActive(true);
        trail.Play();
        // SetSpeedBased makes CollectEffectSpeed a speed rather than a duration, so longer flights
        // take longer. SetUpdate(true) runs the tween on unscaled time, so it still moves when
        // Time.timeScale is zero.
        trail.transform.DOMove(target, _vfxSettings.CollectEffectSpeed).SetUpdate(true).SetSpeedBased().OnComplete(() =>
        {
            trail.Stop();
            trail.transform.GetChild(0).gameObject.SetActive(false);
            cache.Enqueue(trail);
        });
    }

    private ParticleSystem GetFreeParticleSystem(Queue<ParticleSystem> cache, VFX effect)
    {
        // An empty pool gets one new instance under the type's container, and that instance is
        // dequeued straight away. Pooled instances are never destroyed here.
        if (cache.Count == 0)
        {
            GameObject prefab;
            Transform container;
            if (effect == VFX.CoinCollect)
            {
                prefab = CoinTrailPrefab;
                container = CoinTrailsContainer;
            }
            else if (effect == VFX.XpCollect)
            {
                prefab = XpTrailPrefab;
                container = XpTrailsContainer;
            }
            else
            {
                prefab = CrownTrailPrefab;
                container = CrownTrailsContainer;
            }

            var instance = Instantiate(prefab, container);
            var system = instance.GetComponent<ParticleSystem>();
            cache.Enqueue(system);
        }

        return cache.Dequeue();
    }
}
