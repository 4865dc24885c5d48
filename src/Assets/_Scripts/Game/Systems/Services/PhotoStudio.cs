/*
 * Renders customer portrait sprites offscreen. Callers queue a request and get back an observable.
 * Each frame, Update dresses the male or female model for the request at the head of the queue.
 * After the camera renders, OnPostRender copies the frame into a texture, removes that request and
 * pushes the sprite to its subject. Requests are served one at a time in arrival order.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Rendering;

public class PhotoStudio : MonoBehaviour, IPhotoStudioService
{
    /// <summary>
    /// Used for the render texture, the pixel read and the sprite rectangle, so each capture covers
    /// the full frame.
    /// </summary>
    private const int WIDTH = 328;
    private const int HEIGHT = 300;

    [SerializeField] private Camera Camera;

    [SerializeField] private Transform ModelPlace;

    private GameObject _male;
    private GameObject _female;

    /// <summary>
    /// Frame number before which no capture happens; Start sets it five frames ahead.
    /// </summary>
    private int _renderAfterFrame;

    /// <summary>
    /// Queue of pending requests with the head at index 0, each paired with the subject that will
    /// receive its sprite.
    /// </summary>
    private List<Tuple<PhotoRequest, Subject<Sprite>>> _toRender;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService(this);
        _toRender = new List<Tuple<PhotoRequest, Subject<Sprite>>>();
    }

    private void Start()
    {
        _renderAfterFrame = Time.frameCount + 5;
        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        var visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();

        var rTexture = new RenderTexture(WIDTH, HEIGHT, 24);
        rTexture.dimension = TextureDimension.Tex2D;

        // Both models are spawned once under ModelPlace, moved to the portrait layer and stripped
        // of their Animator. They are then reused for every request by toggling which one is
        // active.
        _male = Instantiate(visitDirectorSettings.MaleModel, ModelPlace);
        _male.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));
        Destroy(_male.GetComponent<Animator>());

        _female = Instantiate(visitDirectorSettings.FemaleModel, ModelPlace);
        _female.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));
        Destroy(_female.GetComponent<Animator>());

        Camera.targetTexture = rTexture;
        // ReadPixels in OnPostRender reads from the active render texture, so this points it at
        // the camera's output.
        RenderTexture.active = rTexture;
    }

    public IObservable<Sprite> GetSpriteFor(CharacterVisualData characterVisualData, CustomerSex customerSex, string name)
    {
        var request = new PhotoRequest
        {
            Name = name,
            Sex = customerSex,
            CharacterVisualData = characterVisualData
        };

        // Requests are matched only by Name: a call with a name already queued gets the earlier
        // call's subject, even if its visual data or sex differ.
        for (var i = 0; i < _toRender.Count; i++)
        {
            if (_toRender[i].Item1.Name == request.Name)
            {
                return _toRender[i].Item2;
            }
        }

        var subject = new Subject<Sprite>();
        _toRender.Add(new Tuple<PhotoRequest, Subject<Sprite>>(request, subject));

        return subject;
    }

    private void Update()
    {
        if (_toRender.Count == 0)
        {
            return;
        }

        // Runs every frame while work is queued and re-applies the head request's customization;
        // the capture follows later in the same frame in OnPostRender.
        var request = _toRender[0];
        var data = request.Item1;

        _male.SetActive(data.Sex == CustomerSex.Male);
        _female.SetActive(data.Sex == CustomerSex.Female);

        var model = data.Sex == CustomerSex.Male ? _male : _female;
        model.GetComponent<CharacterCustomization>().Customize(data.CharacterVisualData, data.Sex);
    }

    private void OnPostRender()
    {
        // Skips while nothing is queued or during the first five frames after Start.
        if (_toRender.Count == 0 || _renderAfterFrame > Time.frameCount)
        {
            return;
        }

        var request = _toRender[0];
        _toRender.RemoveAt(0);
        var subject = request.Item2;

        var t = new Texture2D(WIDTH, HEIGHT, TextureFormat.ARGB32, false);
        t.ReadPixels(new Rect(0, 0, WIDTH, HEIGHT), 0, 0);
        t.Apply();

        // Vector2.zero puts the sprite's pivot at its bottom-left corner.
        Sprite sprite = Sprite.Create(t, new Rect(0, 0, WIDTH, HEIGHT), Vector2.zero);

        subject.OnNext(sprite);
    }

    private class PhotoRequest
    {
        public string Name { get; set; }
        public CustomerSex Sex { get; set; }
        public CharacterVisualData CharacterVisualData { get; set; }
    }
}
