/*
 * Contracts for the settings widget: a view presenter that reports login clicks and volume slider
 * moves as observables and takes slider values and version info, plus its controller service.
 */
using System;
using MVC;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Responses;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace SettingsWidget
{
	public interface ISettingsWidgetViewPresenter : IBaseWindowViewPresenter
	{
		void Open(bool shouldOpen);

		IObservable<Unit> OnLoginSettingsButtonClicked();
		IObservable<float> OnBgmSliderMoved { get; }
		IObservable<float> OnSfxSliderMoved { get; }
		void SetBgmSliderValue(float value);
		void SetSfxSliderValue(float value);
		void SetVersion(string version);
		void SetVersionCode(int versionCode);
	}


	public interface ISettingsWidgetController : IService
	{
		/// <summary>
		/// A settable reactive property, so observers can subscribe to changes in the open state.
		/// </summary>
		ReactiveProperty<bool> IsOpened { get; set; }
		void ChangeBgmVolume(float volume);
	}
}
