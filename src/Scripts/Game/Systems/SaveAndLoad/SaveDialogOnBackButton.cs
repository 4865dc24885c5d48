/*
 * Turns the Escape key into a save-and-quit flow. The first press opens a prompt, pauses time and
 * starts saving to the server. A second press while the prompt is open closes it and quits once
 * the save has finished. Without a second press, the prompt closes itself after TimeDialogShown
 * seconds and the game keeps running.
 */
using System;
using Cloud;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class SaveDialogOnBackButton : MonoBehaviour
{
    [Header("Settings")] [SerializeField] private float TimeDialogShown = 5f;

    [SerializeField] private GameObject SavePrompt;

    private CloudLoadSaveService _cloudSaveService;

    /// <summary>
    /// Set only when the server save has emitted, and cleared at the start of each new save.
    /// </summary>
    private bool _saved;

    /// <summary>
    /// Set only by the second Escape press after its close animation ends, so the quit happens in
    /// whichever callback finishes last: the close animation or the save.
    /// </summary>
    private bool _shouldQuit;
    private bool _isDialogClosing;
    private IDisposable _closeTimer;

    private void Start()
    {
        _cloudSaveService = ServiceLocator.Instance.GetService<CloudLoadSaveService>();

        Observable.EveryUpdate()
            .Where(_ => Input.GetKeyDown(KeyCode.Escape))
            .Where(_ => SavePrompt.activeSelf && !_isDialogClosing)
            .Subscribe(_ =>
            {
                _shouldQuit = false;
                _isDialogClosing = true;
                // Stops the pending automatic close.
                _closeTimer?.Dispose();
                SavePrompt.transform.AnimateClose(() =>
                {
                    SavePrompt.SetActive(false);
                    _isDialogClosing = false;
                    _shouldQuit = true;
                    if (_saved)
                    {
                        Application.Quit();
                    }
                });
            }).AddTo(this);

        Observable.EveryUpdate()
            .Where(_ => Input.GetKeyDown(KeyCode.Escape))
            .Where(_ => !SavePrompt.activeSelf)
            .Subscribe(_ =>
            {
                SavePrompt.SetActive(true);
                _shouldQuit = false;
                SavePrompt.transform.AnimateOpen(() =>
                {
                    // Single-shot timer started after the open animation ends; it closes the
                    // prompt without setting _shouldQuit.
                    _closeTimer = Observable.Interval(TimeSpan.FromSeconds(TimeDialogShown))
                        .Take(1)
                        .Where(__ => !_isDialogClosing)
                        .Subscribe(__ =>
                        {
                            _isDialogClosing = true;
                            SavePrompt.transform.AnimateClose(() =>
                            {
                                SavePrompt.SetActive(false);
                                _isDialogClosing = false;
                            });
                        });
                });

                var timeController = ServiceLocator.Instance.GetService<ITimeController>();
                // Time stays paused until the save emits, even if the prompt closes first.
                timeController.Pause(true);
                _saved = false;
                _cloudSaveService.PersistToServer(false)
                    .Take(1)
                    .ObserveOnMainThread()
                    .Subscribe(__ =>
                    {
                        timeController.Pause(false);
                        _saved = true;
                        // Quits here only if the player already closed the prompt with Escape.
                        if (_shouldQuit)
                        {
                            Application.Quit();
                        }
                    });
            }).AddTo(this);
    }
}
