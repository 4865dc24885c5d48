/*
 * Turns a case-insensitive, slash-separated address string into a scene GameObject plus a
 * FocusData record that tells which window and item the object lies in. It also switches
 * registered UI buttons and scroll rects on and off around that lookup. UI elements announce
 * themselves through Register, which stores their UriInfo and collects any Button and ScrollRect
 * on the same object. SetUpDataFromUri parses the address and consumes its first segment to choose
 * between gym-world lookups (staff, furniture, customers, equipment) and UI lookups; each
 * Preprocess step then consumes more segments from the front of the shared _targetSegments array.
 * GetObjectFromRequestedUri is called afterwards: it runs the item-level Postprocess step chosen
 * by TargetData.WindowType on the segments that remain and returns the resolved object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
public class UriInterpreter : 
    IUriInterpreter,
    IInitializable,
    IService
  {
    private IGymService _gym;
    private IVisitDirectorService _visitDirector;
    /// <summary>
    /// Every registered UriInfo, searched by SegmentName in the Preprocess and Postprocess steps;
    /// when several share a name, the first registered one wins.
    /// </summary>
    private List<UriInfo> _uiTargets;
    /// <summary>
    /// Buttons found on registered UriInfo objects. Each Button can be registered only once,
    /// because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<Button, UriInfo> _uiTargetButtons;
    /// <summary>
    /// Original interactable flags captured by DisableAllButtons. Null means no disable is in
    /// effect, and both DisableAllButtons and RestoreAllButtons test for that.
    /// </summary>
    private Dictionary<Button, bool> _uriButtonSavedState;
    private List<ScrollRect> _uiScrollRects;
    /// <summary>
    /// Returned for the address 'ui/none'.
    /// </summary>
    private GameObject _defaultObject;
    /// <summary>
    /// Result of the current lookup. It is overwritten as segments are consumed and read by
    /// GetObjectFromRequestedUri.
    /// </summary>
    private GameObject _targetObject;
    private readonly char[] _pathSeparator = new char[]{'/'};
    private readonly char[] _pathFromParamsSeparator = new char[]{'?'};
    /// <summary>
    /// Both '=' and '&amp;' split the query, so 'a=1&amp;b=2' yields the flat list a,1,b,2, which
    /// ParsePath reads as key/value pairs.
    /// </summary>
    private readonly char[] _paramSeparator = new char[]{'=', '&'};
    /// <summary>
    /// Segments not yet consumed. Every step reads index 0 and drops it through
    /// RemoveFirstSegmentFromTargetSegments, so the order of segments in the address decides which
    /// step sees which one.
    /// </summary>
    private UriInterpreter.Segment[] _targetSegments;

    /// <summary>
    /// The collections are created here so that Register works even before Init has run.
    /// </summary>
    public UriInterpreter()
    {
      _uiTargets = new List<UriInfo>();
      _uiTargetButtons = new Dictionary<Button, UriInfo>();
      _uiScrollRects = new List<ScrollRect>();
    }

    /// <summary>
    /// Must run before any gym-world lookup, since those read _gym and _visitDirector.
    /// </summary>
    public void Init()
    {
      _gym = ServiceLocator.Instance.GetService<IGymService>();
      _visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
    }

    /// <summary>
    /// Stores the element for lookup by SegmentName and also tracks its Button and ScrollRect, so
    /// DisableAllButtons and EnableAllScrollRects reach it.
    /// </summary>
    public void Register(UriInfo info)
    {
      _uiTargets.Add(info);

      Button button = info.GetComponent<Button>();
      if(button != null)
      {
        _uiTargetButtons.Add(button, info);
      }

      ScrollRect scroll = info.GetComponent<ScrollRect>();
      if(scroll != null)
      {
        _uiScrollRects.Add(scroll);
      }
    }

    /// <summary>
    /// Rebuilt by each SetUpDataFromUri call. The Preprocess and Postprocess steps then write
    /// WindowType, ExtraData and ItemIndex on that same instance.
    /// </summary>
    public FocusData TargetData { get; private set; }

    public void SetDefaultObject(GameObject go)
    {
      _defaultObject = go;
    }

    /// <summary>
    /// First stage of a lookup. For 'ui/shop/coins/item?index=2', 'ui' and then 'shop' are
    /// consumed, PreprocessShop takes 'coins', and 'item?index=2' stays for
    /// GetObjectFromRequestedUri to resolve.
    /// </summary>
    public void SetUpDataFromUri(string fullUri)
    {
      // ItemIndex -1 means no item has been chosen; ExtraData 0 stays for UI addresses unless a
      // step sets it.
      TargetData = new FocusData()
      {
        WindowType = WindowType.None,
        ExtraData = 0,
        ItemIndex = -1
      };
      // Cleared so that a failed lookup returns null instead of the previous result.
      _targetObject = null;
      // ParsePath lowercases the whole address, so the keywords below and all parameter values
      // only ever match in lowercase.
      _targetSegments = ParsePath(fullUri);
      Segment firstSegment = _targetSegments[0];
      // The keyword is dropped before dispatch so that each handler finds its own arguments at
      // index 0.
      RemoveFirstSegmentFromTargetSegments();

      if (firstSegment.Path == "ui")
      {
        PreprocessUriDataForUI();
        return;
      }

      // Gym-world targets mark ExtraData as -1.
      TargetData.ExtraData = -1;
      switch (firstSegment.Path)
      {
        case "receptionist":
          _targetObject = GetStaffMember<Receptionist>();
          break;
        case "janitor":
          _targetObject = GetStaffMember<Janitor>();
          break;
        case "barista":
          _targetObject = GetStaffMember<Barista>();
          break;
        case "masseuse":
          _targetObject = GetStaffMember<Masseuse>();
          break;
        case "trainer":
          _targetObject = GetStaffMember<PersonalTrainer>();
          break;

        // These four keywords share one handler, which maps the keyword itself to the matching
        // piece of staff furniture.
        case "receptiondesk":
        case "janitorbucket":
        case "baristabar":
        case "masseusebed":
          _targetObject = GetStaffFurniture(firstSegment.Path);
          break;

        case "regular":
          _targetObject = GetRegular();
          break;

        case "bubble":
          // Only a customer whose bubble shows DissatisfactionNoFurniture is looked for here.
          _targetObject = GetComicsBubble(ComicsBubbleType.DissatisfactionNoFurniture);
          break;
        case "furniture":
          // The same segment's params filter the match; for example, 'furniture?name=x' keeps only
          // entities whose lowercased Name is x.
          _targetObject = GetEquipment<Furniture>(firstSegment.Params);
          break;
        case "equipment":
          _targetObject = GetEquipment<GymEquipment>(firstSegment.Params);
          break;
        case "decoration":
          _targetObject = GetEquipment<Decoration>(firstSegment.Params);
          break;
        case "coinscollect":
          _targetObject = GetCoinsCollect();
          break;
        case "speedup":
          _targetObject = GetSpeedUp();
          break;

        // Unlike the other gym targets, this one also consumes a following segment and sets a
        // window type.
        case "entityplacer":
          _targetObject = GetEntityPlacer();
          break;
        // An unknown keyword leaves _targetObject null. Any later segments stay unconsumed and are
        // reported by GetObjectFromRequestedUri.
        default:
          break;
      }
    }

    /// <summary>
    /// Second stage, called after SetUpDataFromUri. Only when segments remain does it run the item
    /// step for TargetData.WindowType. It returns the current _targetObject in every case, which
    /// may be null.
    /// </summary>
    public GameObject GetObjectFromRequestedUri()
    {
      if (_targetSegments.Length > 0)
      {
        PostprocessUriDataForUI();
      }

      // Checked again because the item step may consume only part of what remains, and window
      // types without an item step consume nothing.
      if (_targetSegments.Length > 0)
      {
        Debug.LogError("Not all segments processed: " + _targetSegments[0].Path);
      }

      return _targetObject;
    }

    /// <summary>
    /// Saves each registered button's interactable flag and turns all of them off;
    /// EnableTargetButton can then reopen one, and RestoreAllButtons puts the saved flags back.
    /// </summary>
    public void DisableAllButtons()
    {
      // Without this restore, a second call would save the already-false flags and lose the
      // originals.
      if (_uriButtonSavedState != null)
      {
        RestoreAllButtons();
      }

      _uriButtonSavedState = new Dictionary<Button, bool>();
      foreach (var item in _uiTargetButtons)
      {
        _uriButtonSavedState.Add(item.Key, item.Key.interactable);
        item.Key.interactable = false;
      }
    }

    /// <summary>
    /// Any button can be reopened, registered or not; RestoreAllButtons later resets only the
    /// registered ones.
    /// </summary>
    public void EnableTargetButton(Button button)
    {
      if (button == null)
      {
        return;
      }

      button.interactable = true;
    }

    /// <summary>
    /// Puts back the flags from the last DisableAllButtons and drops the snapshot, so a second call
    /// does nothing.
    /// </summary>
    public void RestoreAllButtons()
    {
      if (_uriButtonSavedState == null)
      {
        return;
      }

      foreach (var item in _uriButtonSavedState)
      {
        item.Key.interactable = item.Value;
      }

      _uriButtonSavedState = null;
    }

    /// <summary>
    /// Applies one enabled flag to every ScrollRect collected by Register; previous states are not
    /// saved.
    /// </summary>
    public void EnableAllScrollRects(bool shouldEnable)
    {
      foreach (var item in _uiScrollRects)
      {
        item.enabled = shouldEnable;
      }
    }

    /// <summary>
    /// Takes the first regular in the visit director's list; if there is none, it logs and returns
    /// null.
    /// </summary>
    private GameObject GetRegular()
    {
      RegularCustomer first = _visitDirector.RegularCustomers.FirstOrDefault();
      if (first == null)
      {
        Debug.LogError("There are no regulars in the gym");
        return null;
      }

      return first.gameObject;
    }

    /// <summary>
    /// Searches customers for the first one whose ComicsBubble component's IsActive value equals
    /// the given type, and returns the bubble GameObject rather than the customer.
    /// </summary>
    private GameObject GetComicsBubble(ComicsBubbleType type)
    {
      Customer customer = _visitDirector.Customers.FirstOrDefault((Customer c) =>
      {
        return c.ComicsBubble.GetComponent<ComicsBubble>().IsActive.Value == type;
      });
      if (customer == null)
      {
        Debug.LogError("There are no customers in the gym");
        return null;
      }

      return customer.ComicsBubble;
    }

    /// <summary>
    /// Returns the first gym entity carrying an EntityView whose Entity is a T and that passes the
    /// optional 'name' and 'type' filters from the segment's params. All other parameter keys are
    /// ignored.
    /// </summary>
    private GameObject GetEquipment<T>(Dictionary<string, string> parameters)
    {
      GameObject first = _gym.AllEntities.FirstOrDefault((GameObject e) =>
      {
        EntityView entityView = e.GetComponent<EntityView>();
        if (entityView == null)
        {
          return false;
        }

        if (!(entityView.Entity is T))
        {
          return false;
        }

        if (parameters.ContainsKey("name"))
        {
          // The parameter is already lowercased by ParsePath, so only the entity name needs
          // ToLower here.
          if (entityView.Entity.Name.ToLower() != parameters["name"])
          {
            return false;
          }
        }

        if (parameters.ContainsKey("type"))
        {
          // Entities that are not GymEquipment skip the 'type' filter, because the cast yields
          // null.
          var gymEquip = entityView.Entity as GymEquipment;
          if (gymEquip != null && gymEquip.CompetitionStat.ToString().ToLower() != parameters["type"])
          {
            return false;
          }
        }

        return true;
      });

      if(first == null)
      {
        Debug.LogError("The requested equipment of type " + typeof(T).ToString() + " does not exist");
        return null;
      }

      return first;
    }

    /// <summary>
    /// Picks the first equipment view with a positive CoinsToCollect and returns its coin pickup
    /// object, not the equipment itself.
    /// </summary>
    private GameObject GetCoinsCollect()
    {
      GymEquipmentView first = _gym.AllEquipmentViews.FirstOrDefault((GymEquipmentView e) =>
      {
        return e.CoinsToCollect.Value > 0;
      });
      if (first == null)
      {
        Debug.LogError("There are no coins to collect at the moment");
        return null;
      }

      return first.CoinsCollectObject.gameObject;
    }

    /// <summary>
    /// Checks ordinary customers first by their IsSpeedUpButtonEnabled flag, then regulars by
    /// whether their button object is active. A customer match with a null button object falls
    /// through to the regulars.
    /// </summary>
    private GameObject GetSpeedUp()
    {
      Customer customerWithButton = _visitDirector.Customers.FirstOrDefault((Customer c) =>
      {
        return c.IsSpeedUpButtonEnabled.Value;
      });
      if(customerWithButton != null)
      {
        GameObject speedUpBtnObject = customerWithButton.SpeedUpButtonObject;
        if(speedUpBtnObject != null)
        {
          return speedUpBtnObject;
        }
      }

      RegularCustomer regularWithButton = _visitDirector.RegularCustomers.FirstOrDefault((RegularCustomer rc) =>
      {
        return rc.SpeedUpButtonObject.activeSelf;
      });
      if (regularWithButton == null)
      {
        Debug.LogError("Speed up button does not exist at the moment");
        return null;
      }

      GameObject regSpeedUpBtnObject = regularWithButton.SpeedUpButtonObject;
      if (regSpeedUpBtnObject == null)
      {
        Debug.LogError("Speed up button does not exist at the moment");
        return null;
      }

      return regSpeedUpBtnObject;
    }

    /// <summary>
    /// After setting WindowType EntityPlacer, consumes the next segment if there is one. 'confirm'
    /// returns the placer's confirm button; any other path is dropped, and the result is the
    /// placer's child at index 1, the same as with no segment.
    /// </summary>
    private GameObject GetEntityPlacer()
    {
      TargetData.WindowType = WindowType.EntityPlacer;

      EntityPlacer entityPlacer = ServiceLocator.Instance.GetService<EntityPlacer>();

      if(_targetSegments.Length > 0){

        Segment firstSegment = _targetSegments[0];
        RemoveFirstSegmentFromTargetSegments();

        if (firstSegment.Path == "confirm")
        {
          return entityPlacer.GetConfirmWidgetButton();
        }
      }

      return entityPlacer.transform.GetChild(1).gameObject;
    }

    /// <summary>
    /// Maps one of the four furniture keywords routed from SetUpDataFromUri to the gym's matching
    /// object; any other keyword gives null.
    /// </summary>
    private GameObject GetStaffFurniture(string keyword)
    {
      switch(keyword)
      {
        case "receptiondesk":
          return _gym.Reception.gameObject;
        case "janitorbucket":
          return _gym.JanitorBucket.gameObject;
        case "baristabar":
          return _gym.BaristaBar.gameObject;
        case "masseusebed":
          return _gym.MasseuseBed.gameObject;
      }

      return null;
    }

    /// <summary>
    /// Asks the staff service for the view of type T. A null view means that staff type is not
    /// hired, which is logged and gives null.
    /// </summary>
    private GameObject GetStaffMember<T>()
      where T : StaffMemberView
    {
      T staffView = ServiceLocator.Instance.GetService<IStaffService>().GetStaffView<T>();
      if (staffView == null)
      {
        Debug.LogError("Staff " + typeof(T).ToString() + " has not been hired");
        return null;
      }

      return staffView.gameObject;
    }

    /// <summary>
    /// 'ui/settings' targets the registered 'settings' element with no window; any segments after
    /// it are left and reported later.
    /// </summary>
    private void PreprocessSettings()
    {
      TargetData.WindowType = WindowType.None;
      _targetObject = (_uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == "settings";
      })).gameObject;
    }

    /// <summary>
    /// With no further segment, the shop element itself is the target. Otherwise the next segment
    /// names a section element, which becomes the target with WindowType Shop and ExtraData set to
    /// its one-based sibling position: a section at sibling index 2 gives ExtraData 3.
    /// </summary>
    private void PreprocessShop()
    {
      UriInfo shopInfo = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == "shop";
      });

      if(_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = shopInfo.gameObject;
        return;
      }

      Segment firstSegment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo sectionInfo = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == firstSegment.Path;
      });
      if(sectionInfo == null)
      {
        Debug.LogError("Non existing shop section " + firstSegment.Path);
        return;
      }

      _targetObject = sectionInfo.gameObject;
      TargetData.WindowType = WindowType.Shop;
      TargetData.ExtraData = _targetObject.transform.GetSiblingIndex() + 1;
    }

    /// <summary>
    /// Three cases: no segment targets the headhunter element itself. An 'item' segment is left in
    /// place with WindowType Headhunter for PostprocessHeadhunterItems. Any other segment names a
    /// dialog element, which becomes the target with WindowType HeadhunterDialog.
    /// </summary>
    private void PreprocessHeadhunter()
    {
      UriInfo info = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "headhunter";
      });

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = info.gameObject;
        return;
      }
      else if(_targetSegments[0].Path == "item")
      {
        TargetData.WindowType = WindowType.Headhunter;

        return;
      }

      Segment firstSegment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();
      UriInfo dialog = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == firstSegment.Path;
      });
      TargetData.WindowType = WindowType.HeadhunterDialog;
      _targetObject = dialog.gameObject;
    }

    /// <summary>
    /// 'competition' and 'regular' are left unconsumed for PostprocessTournamentItems. Any other
    /// path is a key in the query table of the 'tournament_references' element, and First throws if
    /// that element was never registered.
    /// </summary>
    private void PreprocessTournament()
    {
      UriInfo info = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "tournament";
      });

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = info.gameObject;
        return;
      }

      TargetData.WindowType = WindowType.Tournament;

      var firstSegment = _targetSegments[0];
      if(firstSegment.Path == "competition" || firstSegment.Path == "regular")
      {
        // required for indexing
        return;
      }

      RemoveFirstSegmentFromTargetSegments();
      UriInfo references = _uiTargets.First((UriInfo ui) =>
      {
        return ui.SegmentName == "tournament_references";
      });

      _targetObject = GetQueryItem(references, firstSegment.Path);
    }

    /// <summary>
    /// Logs and stops when the element is not registered. With a following segment, WindowType
    /// becomes RegularSelectButton so that PostprocessRegularSelectButton can pick a regular from
    /// the container.
    /// </summary>
    private void PreprocessRegularSelectButton()
    {
      UriInfo info = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "regular_select_button";
      });
      if (info == null)
      {
        Debug.LogError ("Regular button has not been set active");
        return;
      }

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = info.gameObject;
        return;
      }

      TargetData.WindowType = WindowType.RegularSelectButton;
    }

    /// <summary>
    /// With no further segment, the gem shop element is the target. Otherwise WindowType GemShop
    /// leaves the item choice to PostprocessGemShop, which reads the remaining segment's params.
    /// </summary>
    private void PreprocessGemShop()
    {
      UriInfo info = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "gem_shop";
      });

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = info.gameObject;
        return;
      }

      TargetData.WindowType = WindowType.GemShop;
    }

    /// <summary>
    /// A following segment sets WindowType RegularShop so that PostprocessRegularShop chooses an
    /// item; with none, the shop element itself is the target.
    /// </summary>
    private void PreprocessRegularShop()
    {
      UriInfo info = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "regular_shop";
      });

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.RegularSelectButton;
        _targetObject = info.gameObject;
        return;
      }

      TargetData.WindowType = WindowType.RegularShop;
    }

    /// <summary>
    /// Needs one more segment, whose path is looked up as a key in the 'regular_select' element's
    /// query table. WindowType RegularSelect has no item step.
    /// </summary>
    private void PreprocessRegularSelect()
    {
      if (_targetSegments.Length == 0)
      {
        Debug.LogError("You cannot request only 'ui/regular_select'");
        return;
      }

      Segment firstSegment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();
      UriInfo references = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "regular_select";
      });

      TargetData.WindowType = WindowType.RegularSelect;

      _targetObject = GetQueryItem(references, firstSegment.Path);
    }

    /// <summary>
    /// Like PreprocessRegularSelect, but WindowType stays None, and the segment is read before it
    /// is removed.
    /// </summary>
    private void PreprocessGymInfo()
    {
      if (_targetSegments.Length == 0)
      {
        Debug.LogError("You cannot request only 'ui/gym_info'");
        return;
      }

      UriInfo references = _uiTargets.FirstOrDefault((UriInfo ui) =>
      {
        return ui.SegmentName == "gym_info";
      });

      TargetData.WindowType = WindowType.None;

      _targetObject = GetQueryItem(references, _targetSegments[0].Path);
      RemoveFirstSegmentFromTargetSegments();
    }

    /// <summary>
    /// The next segment names an ascension item element. An unknown name is logged and leaves
    /// _targetObject null and WindowType None, as set by the reset in SetUpDataFromUri.
    /// </summary>
    private void PreprocessAscension()
    {
      UriInfo ascensionInfo = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == "ascension";
      });

      if (_targetSegments.Length == 0)
      {
        TargetData.WindowType = WindowType.None;
        _targetObject = ascensionInfo.gameObject;
        return;
      }

      Segment firstSegment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemInfo = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == firstSegment.Path;
      });
      if (itemInfo == null)
      {
        Debug.LogError("Non existing ascension item " + firstSegment.Path);
        return;
      }

      _targetObject = itemInfo.gameObject;
      TargetData.WindowType = WindowType.Ascension;
    }

    /// <summary>
    /// Consumes the item segment without looking at its path and picks a child of
    /// 'shop_item_container' from its params. No params gives child 0, 'index=n' gives child n, and
    /// 'name=x' picks the child whose displayed item name, lowercased, is x. For 'item?index=2',
    /// ItemIndex becomes 2 and the target is that child's first child.
    /// </summary>
    private void PostprocessShopItems()
    {
      Segment itemParams = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemContainer = _uiTargets.First((UriInfo info) =>
      {
        return info.SegmentName == "shop_item_container";
      });

      Dictionary<string, string> targetParams = itemParams.Params;
      if (targetParams.Count == 0)
      {
        _targetObject = itemContainer.transform.GetChild(0).gameObject;
      }

      if (targetParams.ContainsKey("index"))
      {
        // int.Parse throws on a non-numeric value, and GetChild throws when n is outside the
        // container's children.
        int itemIndex = int.Parse(targetParams["index"]);

        _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
      }
      else if (targetParams.ContainsKey("name"))
      {
        string itemName = targetParams["name"];
        _targetObject = null;
        foreach (Transform child in itemContainer.transform)
        {
          ShopWidget.ShopItemViewPresenter vp = child.GetComponent<ShopWidget.ShopItemViewPresenter>();
          if (vp.ItemDisplayName.text.ToLower() == itemName)
          {
            _targetObject = child.gameObject;
            break;
          }
        }
        // When no child has that name, the target stays null and ItemIndex stays -1.
        if (_targetObject == null)
        {
          return;
        }
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();

      _targetObject = _targetObject.transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// Uses the same index rule as the shop items, with no name search. The target then moves to
    /// the item's first child's second child, whose own UriInfo can resolve one further segment.
    /// </summary>
    private void PostprocessHeadhunterItems()
    {
      Segment itemParams = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemContainer = _uiTargets.First((UriInfo info) =>
      {
        return info.SegmentName == "headhunter_item_container";
      });

      Dictionary<string, string> targetParams = itemParams.Params;
      if (targetParams.Count == 0)
      {
        _targetObject = itemContainer.transform.GetChild(0).gameObject;
      }

      if (targetParams.ContainsKey("index"))
      {
        int itemIndex = int.Parse(targetParams["index"]);

        _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();

      _targetObject = _targetObject.transform.GetChild(0).GetChild(1).gameObject;

      // A trailing segment is a key in that object's query table; this is how an address reaches a
      // control inside one headhunter item.
      if(_targetSegments.Length > 0)
      {
        Segment firstSegment = _targetSegments[0];
        RemoveFirstSegmentFromTargetSegments();
        UriInfo reference = _targetObject.GetComponent<UriInfo>();
        _targetObject = GetQueryItem(reference, firstSegment.Path);
      }
    }

    /// <summary>
    /// Consumes the 'competition' or 'regular' segment left by PreprocessTournament, which chooses
    /// the container and sets ExtraData to 1 or 2. The chosen child itself stays the target, and
    /// its sibling index becomes ItemIndex.
    /// </summary>
    private void PostprocessTournamentItems()
    {
      Segment segment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      if (segment.Path == "competition")
      {
        // all this elaborate processing is required for proper indexing
        UriInfo itemContainer = _uiTargets.First((UriInfo info) =>
        {
          return info.SegmentName == "tournament_competition_container";
        });

        Dictionary<string, string> targetParams = segment.Params;
        if (targetParams.Count == 0)
        {
          _targetObject = itemContainer.transform.GetChild(0).gameObject;
        }

        if (targetParams.ContainsKey("index"))
        {
          int itemIndex = int.Parse(targetParams["index"]);

          _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
        }
        TargetData.ExtraData = 1;
      }
      else if (segment.Path == "regular")
      {
        // all this elaborate processing is required for proper indexing
        UriInfo itemContainer = _uiTargets.First((UriInfo info) =>
        {
          return info.SegmentName == "tournament_regular_container";
        });

        Dictionary<string, string> targetParams = segment.Params;
        if (targetParams.Count == 0)
        {
          _targetObject = itemContainer.transform.GetChild(0).gameObject;
        }

        if (targetParams.ContainsKey("index"))
        {
          int itemIndex = int.Parse(targetParams["index"]);

          _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
        }
        TargetData.ExtraData = 2;
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();
    }

    /// <summary>
    /// Same index rule over 'gem_shop_item_container'; the final target is the chosen item's first
    /// child.
    /// </summary>
    private void PostprocessGemShop()
    {
      Segment itemParams = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemContainer = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == "gem_shop_item_container";
      });

      Dictionary<string, string> targetParams = itemParams.Params;
      if (targetParams.Count == 0)
      {
        _targetObject = itemContainer.transform.GetChild(0).gameObject;
      }

      if (targetParams.ContainsKey("index"))
      {
        int itemIndex = int.Parse(targetParams["index"]);

        _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();

      _targetObject = _targetObject.transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// Same index rule over 'regular_shop_item_container'; the final target is the chosen item's
    /// first child.
    /// </summary>
    private void PostprocessRegularShop()
    {
      Segment itemParams = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemContainer = _uiTargets.FirstOrDefault((UriInfo info) =>
      {
        return info.SegmentName == "regular_shop_item_container";
      });

      Dictionary<string, string> targetParams = itemParams.Params;
      if (targetParams.Count == 0)
      {
        _targetObject = itemContainer.transform.GetChild(0).gameObject;
      }

      if (targetParams.ContainsKey("index"))
      {
        int itemIndex = int.Parse(targetParams["index"]);

        _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();

      _targetObject = _targetObject.transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// Picks a regular from 'regular_select_regular_container' by index; unlike the shop steps, the
    /// child itself stays the target.
    /// </summary>
    private void PostprocessRegularSelectButton()
    {
      Segment itemParams = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      UriInfo itemContainer = _uiTargets.First((UriInfo info) =>
      {
        return info.SegmentName == "regular_select_regular_container";
      });

      Dictionary<string, string> targetParams = itemParams.Params;
      if (targetParams.Count == 0)
      {
        _targetObject = itemContainer.transform.GetChild(0).gameObject;
      }

      if (targetParams.ContainsKey("index"))
      {
        int itemIndex = int.Parse(targetParams["index"]);

        _targetObject = itemContainer.transform.GetChild(itemIndex).gameObject;
      }

      TargetData.ItemIndex = _targetObject.transform.GetSiblingIndex();
    }

    /// <summary>
    /// Dispatches on the segment after 'ui'. An unlisted name is consumed and leaves _targetObject
    /// null and WindowType None, so any later segments are reported as unprocessed.
    /// </summary>
    private void PreprocessUriDataForUI()
    {
      if (_targetSegments.Length == 0)
      {
        Debug.LogError("You cannot request only 'ui'");
        return;
      }

      Segment firstSegment = _targetSegments[0];
      RemoveFirstSegmentFromTargetSegments();

      switch (firstSegment.Path)
      {
        case "settings":
          PreprocessSettings();
          return;
        case "shop":
          PreprocessShop();
          return;

        case "headhunter":
          PreprocessHeadhunter();
          return;

        case "tournament":
          PreprocessTournament();
          return;

        case "regular_select_button":
          PreprocessRegularSelectButton();
          return;

        case "gem_shop":
          PreprocessGemShop();
          return;

        case "regular_shop":
          PreprocessRegularShop();
          return;

        case "regular_select":
          PreprocessRegularSelect();
          return;

        case "gym_info":
          PreprocessGymInfo();
          return;

        case "ascension":
          PreprocessAscension();
          return;

        // 'ui/none' resolves to the object given to SetDefaultObject.
        case "none":
          _targetObject = _defaultObject;
          return;
      }
    }

    /// <summary>
    /// Only six window types have an item step. The others leave segments untouched, so
    /// GetObjectFromRequestedUri logs them.
    /// </summary>
    private void PostprocessUriDataForUI()
    {
      switch(TargetData.WindowType)
      {
        case WindowType.Shop:
          PostprocessShopItems();
          return;
        case WindowType.Headhunter:
          PostprocessHeadhunterItems();
          return;
        case WindowType.Tournament:
          PostprocessTournamentItems();
          return;
        case WindowType.GemShop:
          PostprocessGemShop();
          break;
        case WindowType.RegularShop:
          PostprocessRegularShop();
          break;
        case WindowType.RegularSelectButton:
          PostprocessRegularSelectButton();
          break;
      }
    }

    /// <summary>
    /// Builds a new, shorter array each time; Skip on an empty array gives an empty one, so Length
    /// 0 reliably means everything was consumed.
    /// </summary>
    private void RemoveFirstSegmentFromTargetSegments()
    {
      _targetSegments = _targetSegments.Skip(1).ToArray();
    }

    /// <summary>
    /// Linear search through the parallel QueryKeys and QueryValues arrays. The first equal key
    /// wins, and an absent key gives null. Stored keys are compared as they are, while searched
    /// keys arrive lowercased.
    /// </summary>
    private GameObject GetQueryItem(UriInfo info, string searchedKey)
    {
      for(int i = 0; i < info.QueryKeys.Length; ++i)
      {
        if(info.QueryKeys[i] == searchedKey)
        {
          return info.QueryValues[i];
        }
      }

      return null;
    }

    /// <summary>
    /// Example: 'UI/Shop/Item?Index=2&amp;x=y' is lowercased and split on '/' into 'ui', 'shop' and
    /// 'item?index=2&amp;x=y'. The last becomes Path 'item' with Params index→2 and x→y.
    /// </summary>
    private Segment[] ParsePath(string path)
    {
      string[] strings = path.ToLower().Split(_pathSeparator);

      Segment[] result = new Segment[strings.Length];

      for(int i = 0; i < strings.Length; ++i)
      {
        Segment segment = new Segment();
        string target = strings[i];
        // Only the text between the first and second '?' is read as parameters.
        string[] pathSepParams = target.Split(_pathFromParamsSeparator);

        segment.Path = pathSepParams[0];

        if(pathSepParams.Length > 1)
        {
          string[] paramSepParams = pathSepParams[1].Split(_paramSeparator);
          for(int p = 0; p < paramSepParams.Length; p += 2)
          {
            // Dictionary.Add throws if a key repeats within one segment.
            segment.Params.Add(paramSepParams[p], paramSepParams[p + 1]);
          }
        }

        result[i] = segment;
      }

      return result;
    }

    /// <summary>
    /// One slash-separated piece of the address: its lowercased Path and the key/value pairs after
    /// '?', which are empty when there is no query.
    /// </summary>
    public class Segment
    {
      public string Path;
      public Dictionary<string, string> Params = new Dictionary<string, string>();
    }
  }
}
