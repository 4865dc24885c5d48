/*
 * Keeps a per-cell map of which decorations' auras reach each grid cell and periodically credits
 * crowns to those decorations for every customer standing inside them. Cells are found by octant
 * visibility from the decoration's cell: View and Aroma decorations cover all eight octants, and
 * other types cover two octants picked by their Y rotation. Init resolves services and starts the
 * gathering coroutine, LateInit seeds auras from all placed decorations, and Destroy stops the
 * coroutine. Highlighting runs the same cell search on a background thread and shows the result on
 * the main thread, discarding results superseded by a newer request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Cloud;
using UniRx;

public class DecorationService : IDecorationService
{
  /// <summary>
  /// Maps a collision cell to the decorations whose aura covers it; cells no aura has reached
  /// return null from Get.
  /// </summary>
  private readonly SpaceArray2D.SpaceArray2DClass<List<DecorationView>> _decorationAuras;
  private readonly CompositeDisposable _disposable;

  private MEC.CoroutineHandle _handle;
  private IHighlightService _highlightService;
  private CollisionService _collisionService;
  private IVisitDirectorService _visitDirector;
  private IConsumableTracker _consumableTracker;
  private DecorationsSettings _decorationSettings;

  /// <summary>
  /// Incremented by every highlight request and by every hide, so a finishing request can tell
  /// whether it is still the latest.
  /// </summary>
  private int _requestCounter;
  private readonly Color _highlightColor = new Color(1, 0.92f, 0.016f, 0.2f);

  /// <summary>
  /// Keys are rotations snapped to multiples of 90 degrees; each value lists the two octant indices
  /// passed to Visibility for an audio aura.
  /// </summary>
  private readonly Dictionary<int, int[]> _angleToOctants = new Dictionary<int, int[]>()
  {
    {0, new int[] {3, 4}},
    {90, new int[] {0, 5}},
    {180, new int[] {6, 1}},
    {270, new int[] {7, 2}}
  };

  public DecorationService()
  {
    _decorationAuras = new SpaceArray2D.SpaceArray2DClass<List<DecorationView>>(20);
    _disposable = new CompositeDisposable();
  }

  public void Init()
  {
    _highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();
    _collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
    _visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
    _consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();

    ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
    _decorationSettings = settingsService.Load<DecorationsSettings>();

    // Started after the settings and visit director are assigned, since the coroutine reads both.
    _handle = MEC.Timing.RunCoroutine(DoCrownGather());
  }

  public void LateInit()
  {
    IGymService gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
    // AddDecorationAura skips a view already listed in a cell, so a decoration that is also added
    // elsewhere is not counted twice.
    foreach (DecorationView view in gymService.AllDecorations)
    {
      AddDecorationAura(view);
    }
  }

  public void Destroy()
  {
    _disposable.Dispose();
    MEC.Timing.KillCoroutines(_handle);
  }

  public void HighlightAura(Decoration decoration, Vector3 worldPos, Quaternion rotation)
  {
    // Filled on the background thread and read on the main thread only after Observable.Start has
    // finished.
    List<Vector3> highlights = new List<Vector3>();
    Action<Vector2Int> markVisual = (p) =>
    {
      Vector3 worldPoint = CollisionMatrix.ToWorldPoint(p);
      // The same cell can be reported more than once across the octant passes; this keeps each
      // world point once.
      if (highlights.Contains(worldPoint))
      {
        return;
      }

      highlights.Add(worldPoint);
    };

    Interlocked.Increment(ref _requestCounter);
    // Captures this request's number; if a later HighlightAura or HideAuraHighlights changes the
    // counter first, the result below is dropped.
    int request = _requestCounter;
    Observable.Start(() =>
      {
        Vector2Int decorationCollisionPoint = CollisionMatrix.ToCollisionPoint(worldPos);
        if (decoration.Type == DecorationType.View || decoration.Type == DecorationType.Aroma)
        {
          MarkVisualAura(decorationCollisionPoint, decoration.Range, markVisual);
        }
        else
        {
          // The Y angle is truncated to an int before MarkAudioAura snaps it to a quarter turn.
          MarkAudioAura(decorationCollisionPoint, (int) rotation.eulerAngles.y, decoration.Range, markVisual);
        }
      })
      .Take(1)
      .ObserveOnMainThread()
      .Subscribe(_ =>
      {
        if (request != _requestCounter)
        {
          return;
        }

        // The previous set is hidden first so the new positions replace it rather than add to it.
        _highlightService.HideHighlight(HighlightId.CrownGathering);
        _highlightService.HighlightPositions(highlights.ToArray(), _highlightColor, HighlightId.CrownGathering);
      });
  }

  public void HideAuraHighlights()
  {
    // Changing the counter also cancels any highlight still being computed, so it cannot reappear
    // after this hide.
    Interlocked.Increment(ref _requestCounter);
    _highlightService.HideHighlight(HighlightId.CrownGathering);
  }

  public void AddDecorationAura(DecorationView view)
  {
    Action<Vector2Int> markVisual = (p) =>
    {
      List<DecorationView> views = _decorationAuras.Get(p);
      if (views == null)
      {
        views = new List<DecorationView>();
        _decorationAuras.Add(p, views);
      }

      if (views.Contains(view))
      {
        return;
      }

      views.Add(view);
    };

    Decoration decoration = view.Decoration;
    Vector2Int decorationCollisionPoint = CollisionMatrix.ToCollisionPoint(view.transform.position);
    if (decoration.Type == DecorationType.View || decoration.Type == DecorationType.Aroma)
    {
      MarkVisualAura(decorationCollisionPoint, decoration.Range, markVisual);
    }
    else
    {
      MarkAudioAura(decorationCollisionPoint, (int) view.transform.localRotation.eulerAngles.y, decoration.Range,
        markVisual);
    }
  }

  /// <summary>
  /// Recomputes the cells from the view's current position and rotation, so it must run while these
  /// still match the values used when the aura was added; otherwise the view stays listed in the
  /// old cells. Emptied lists are left in the map.
  /// </summary>
  public void RemoveDecorationAura(DecorationView view)
  {
    Action<Vector2Int> markVisible = (p) =>
    {
      List<DecorationView> views = _decorationAuras.Get(p);
      if (views == null)
      {
        return;
      }

      views.Remove(view);
    };

    Decoration decoration = view.Decoration;
    Vector2Int decorationCollisionPoint = CollisionMatrix.ToCollisionPoint(view.transform.position);
    if (decoration.Type == DecorationType.View || decoration.Type == DecorationType.Aroma)
    {
      MarkVisualAura(decorationCollisionPoint, decoration.Range, markVisible);
    }
    else
    {
      MarkAudioAura(decorationCollisionPoint, (int) view.transform.localRotation.eulerAngles.y, decoration.Range,
        markVisible);
    }
  }

  private void MarkVisualAura(Vector2Int origin, int range, Action<Vector2Int> markVisible)
  {
    for (int i = 0; i < 8; i++)
    {
      // The predicate reports a cell as blocking wherever the collision service finds no floor.
      Visibility.MarkVisibleInRadius(origin, range, i, (p) => { return !_collisionService.IsFloorAt(p); }, markVisible);
    }
  }

  private void MarkAudioAura(Vector2Int origin, int angle, int range, Action<Vector2Int> markVisible)
  {
    // The angle is snapped to the nearest quarter turn: 95 gives 95 / 90 ≈ 1.06, rounded to 1, so
    // 90 and octants {0, 5}; 350 gives ≈ 3.89, rounded to 4, so 360 % 360 = 0 and octants {3, 4}.
    int[] octants = _angleToOctants[Mathf.RoundToInt(angle / 90f) * 90 % 360];
    for (int i = 0; i < octants.Length; i++)
    {
      Visibility.MarkVisibleInRadius(origin, range, octants[i], (p) => { return !_collisionService.IsFloorAt(p); },
        markVisible);
    }
  }

  private IEnumerator<float> DoCrownGather()
  {
    while (true)
    {
      // The wait comes first, so the first gathering happens one full interval after Init.
      yield return MEC.Timing.WaitForSeconds(_decorationSettings.SecondsBetweenCrownsGathering);
      for (int iC = 0; iC < _visitDirector.Customers.Count; iC++)
      {
        Customer customer = _visitDirector.Customers[iC];
        Vector2Int customerPos = CollisionMatrix.ToCollisionPoint(customer.Position);
        List<DecorationView> views = _decorationAuras.Get(customerPos);
        if (views == null)
        {
          continue;
        }

        for (int iV = 0; iV < views.Count; iV++)
        {
          DecorationView view = views[iV];
          Decoration decoration = view.Decoration;
          int crownsToGather = decoration.Bonus;
          // The chosen consumable is read for each decoration on each pass, so a change takes
          // effect on the next pass.
          Exclusivity exclusivity = _consumableTracker.GetChosenConsumable() as Exclusivity;

          if (exclusivity != null)
          {
            crownsToGather = exclusivity.CrownsGainIncrease(crownsToGather);
          }

          // Crowns build up per customer per decoration: two customers inside one aura with a
          // bonus of 3 add 6 per interval, before any Exclusivity increase.
          view.CrownsToCollect.Value += crownsToGather;
        }
      }
    }
  }
}
