/*
 * Shows a customer's speech bubble, one queued message at a time. The Show methods build message
 * data and add it unless it equals the last queued entry. ShowBubble turns on the panel for the
 * head message, scales the bubble in, holds it, scales it out and waits, then removes the head and
 * shows the next message. IsActive holds the head message's type while its sequence runs and null
 * when idle. Tutorial state gates visibility: until progress reaches 1 or a no-furniture bubble
 * has appeared, the base stays hidden and customer calls are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ComicsBubble : MonoBehaviour
{
    [Header("Config")]
    [SerializeField] private float BubbleDisplayTime = 2.5f;
    
    [SerializeField] private GameObject Base;
    [SerializeField] private GameObject EquipmentPreferrencePanel;
    [SerializeField] private GameObject DissatisfactionNoEquipmentPanel;
    [SerializeField] private GameObject DissatisfactionNoFurniturePanel;
    [SerializeField] private GameObject HappyFacePanel;
    [SerializeField] private Image EquipmentImage;

    /// <summary>
    /// The head message stays in the list while it is shown and is removed only when its sequence
    /// finishes.
    /// </summary>
    private List<ComicsBubbleData> _queue;
    /// <summary>
    /// Non-null while a sequence runs; ShowBubble checks it so sequences never overlap.
    /// </summary>
    private Tween _bubbleShowTween;
    private ITutorialProgressService _tutorialProgressService;

    public ReactiveProperty<ComicsBubbleType?> IsActive { get; private set; }
    private bool AllowedThroughTutorial { get; set; }
    
    public void ShowPreferredBubbleEquipment(GymEquipment equipment)
    {
        var data = new ComicsBubbleData
        {
            Type = ComicsBubbleType.EquipmentPreferrence,
            Image = equipment.Purchasable.Image,
            Name = equipment.Name
        };
        
        EnqueueBubbleData(data);
    }

    public void ShowDissatisfactionBubbleNoEquipment()
    {
        var data = new ComicsBubbleData
        {
            Type = ComicsBubbleType.DissatisfactionNoEquipment,
        };
        
        EnqueueBubbleData(data);
    }
    
    public void ShowDissatisfactionBubbleNoFurniture()
    {
        var data = new ComicsBubbleData
        {
            Type = ComicsBubbleType.DissatisfactionNoFurniture,
        };
        
        EnqueueBubbleData(data);
    }

    public void ShowSatisfaction()
    {
        var data = new ComicsBubbleData
        {
            Type = ComicsBubbleType.Satisfied,
        };
        
        EnqueueBubbleData(data);
    }

    public void SetVisibleByCustomer(bool isVisible)
    {
        // Ignored until the tutorial allows bubbles, so a customer cannot reveal the bubble early.
        if (!AllowedThroughTutorial)
        {
            return;
        }

        SetVisible(isVisible);
    }

    private void SetVisible(bool isVisible)
    {
        Base.SetActive(isVisible);
    }

    private void EnqueueBubbleData(ComicsBubbleData data)
    {
        // Duplicates are checked only against the last entry, so the same message can come back
        // after a different one. Because the shown message stays at the head, repeating it with
        // nothing queued behind it adds nothing.
        var lastElement = _queue.LastOrDefault();
        if (_queue.Count == 0 || lastElement != null && !lastElement.Equals(data))
        {
            _queue.Add(data);
            ShowBubble();   
        }
    }

    private void ShowBubble()
    {
        // While a sequence runs, new entries wait for its completion callback. With an empty queue
        // and nothing running, IsActive resets to null.
        if (_bubbleShowTween != null || _queue.Count == 0)
        {
            if (_bubbleShowTween == null)
                IsActive.Value = null;
            return;
        }

        var bubbleData = _queue[0];
        EquipmentPreferrencePanel.SetActive(bubbleData.Type == ComicsBubbleType.EquipmentPreferrence);
        DissatisfactionNoEquipmentPanel.SetActive(bubbleData.Type == ComicsBubbleType.DissatisfactionNoEquipment);
        DissatisfactionNoFurniturePanel.SetActive(bubbleData.Type == ComicsBubbleType.DissatisfactionNoFurniture);
        HappyFacePanel.SetActive(bubbleData.Type == ComicsBubbleType.Satisfied);

        if (bubbleData.Type == ComicsBubbleType.EquipmentPreferrence)
        {
            EquipmentImage.sprite = bubbleData.Image;
        }

        IsActive.Value = bubbleData.Type;
        
        // Showing this message sets the tutorial flag, which makes IsBubbleAllowed true and,
        // through the subscription in Awake, shows the base.
        if (bubbleData.Type == ComicsBubbleType.DissatisfactionNoFurniture)
        {
            _tutorialProgressService.WantFurnitureBubbleAppeared.Value = true;
        }
        
        // With the default BubbleDisplayTime of 2.5, one message takes 0.64 + 2.5 + 0.64 + 7.5 =
        // 11.28 seconds before the next one starts.
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(Vector3.one, 0.64f).SetEase(Ease.OutBack));
        sequence.AppendInterval(BubbleDisplayTime);
        sequence.Append(transform.DOScale(Vector3.zero, 0.64f).SetEase(Ease.InBack));
        sequence.AppendInterval(BubbleDisplayTime * 3f);
        sequence.AppendCallback(() =>
        {
            _queue.RemoveAt(0);
            _bubbleShowTween = null;
            ShowBubble();
        });
        sequence.Play();
        _bubbleShowTween = sequence;
    }

    private void Awake()
    {
        _queue = new List<ComicsBubbleData>();
        IsActive = new ReactiveProperty<ComicsBubbleType?>();
        // Starts at zero scale, so the first sequence grows the bubble from nothing.
        transform.localScale = Vector3.zero;
        _tutorialProgressService = Singleton<ServiceLocator>.Instance.GetService<ITutorialProgressService>();
        // CombineLatest emits once both sources have a value and again on every change, updating
        // both the gate and the base visibility.
        _tutorialProgressService.Progress.CombineLatest(_tutorialProgressService.WantFurnitureBubbleAppeared, IsBubbleAllowed)
            .Subscribe(allowed =>
            {
                AllowedThroughTutorial = allowed;
                SetVisible(allowed);
            }).AddTo(this);
    }

    private static bool IsBubbleAllowed(int progress, bool bubbleWant)
    {
        return progress >= 1 || bubbleWant;
    }

    private void OnDestroy()
    {
        // Killing the sequence stops its callback from running after the object is destroyed.
        if (_bubbleShowTween != null)
        {
            _bubbleShowTween.Kill();
        }
    }

    private class ComicsBubbleData
    {
        public ComicsBubbleType Type;
        public Sprite Image;
        public string Name;
        
        /// <summary>
        /// Equality compares type, sprite and name; EnqueueBubbleData's duplicate check uses it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ComicsBubbleData other)
            {
                return other.Type == Type && other.Image == Image && other.Name == Name;
            }

            return false;
        }
        
        public override int GetHashCode()
        {
            unchecked
            {
                return (int)Type * 17 + Image.GetHashCode() + Name.GetHashCode();
            }
        }
    }
}

public enum ComicsBubbleType
{
    EquipmentPreferrence,
    DissatisfactionNoEquipment,
    DissatisfactionNoFurniture,
    Satisfied
}
