/*
 * Unity view for the competition results window. It animates the base panel open and closed and
 * reports completion through subjects. It hands out placement rows by index, reusing children of
 * ResultsContent and instantiating the prefab when needed. Scrolling and the banner animation run
 * as MEC coroutines. Awake must run before the other methods, because it creates the subjects and
 * fetches the unity service.
 */
using System;
using MVC;
using UniRx;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MEC;

namespace CompetitionResultsWindow
{
	public class CompetitionResultsWindowViewPresenter : BaseWindowViewPresenter, ICompetitionResultsWindowViewPresenter
	{
		[SerializeField]
		private Transform Base;
		[SerializeField]
		private RectTransform ResultsContent;
		[SerializeField]
		private Animator[] BannerAnimators;

		[Header("Prefabs")]
		[SerializeField]
		private GameObject CompetitionPlacementView;

		private IUnityService _unityService;

		private Subject<Unit> _openSubject;
		private Subject<Unit> _closeSubject;

		public IObservable<Unit> Open()
		{
			// Resetting both banners lets a later UncurlBanners replay the animation.
			BannerAnimators[0].SetTrigger("Reset");
			BannerAnimators[1].SetTrigger("Reset");

			Base.gameObject.SetActive(true);
			Base.AnimateOpen(() => _openSubject.OnNext(Unit.Default));
			// The same subject is returned on every call, so a lasting subscriber sees every open.
			return _openSubject;
		}

		public IObservable<Unit> Close()
		{
			Base.AnimateClose(() => {
				// Deactivating inside the callback lets the close animation play first.
				Base.gameObject.SetActive(false);
				_closeSubject.OnNext(Unit.Default);
			});
			return _closeSubject;
		}

		public ICompetitionPlacementViewPresenter GetPlacementViewAt(int index)
		{
			ICompetitionPlacementViewPresenter viewPresenter;
			// Existing rows are reused across showings. With three children, index 2 is reused and
			// index 3 instantiates a new view.
			if (ResultsContent.childCount <= index)
			{
				viewPresenter = _unityService.InstantiateView<ICompetitionPlacementViewPresenter>(CompetitionPlacementView, ResultsContent);
			}
			else
			{
				viewPresenter = ResultsContent.GetChild(index).GetComponent<ICompetitionPlacementViewPresenter>();
			}

			return viewPresenter;
		}

		public void ScrollToIndex(int index, TweenCallback callback)
		{
			ScrollHelper.VerticalScrollToIndex(ResultsContent, index, 600f, callback);
		}

		public void ResetScroll()
		{
			Timing.RunCoroutine(ResetScrollOnNextFrame());
		}

		public void UncurlBanners()
		{
			Timing.RunCoroutine(DoUncurlBanners());
		}

		private IEnumerator<float> DoUncurlBanners()
		{
			BannerAnimators[0].SetTrigger("Uncurl");
			// The second banner starts half a second after the first.
			yield return Timing.WaitForSeconds(0.5f);
			BannerAnimators[1].SetTrigger("Uncurl");
		}

		private IEnumerator<float> ResetScrollOnNextFrame()
		{
			// Deferred one frame so the scroll runs after this frame's changes to ResultsContent.
			yield return Timing.WaitForOneFrame;
			ScrollHelper.VerticalScrollToIndex(ResultsContent, ResultsContent.childCount - 1, -1, null);
		}

		private void Awake()
		{
			_unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
			_openSubject = new Subject<Unit>();
			_closeSubject = new Subject<Unit>();
		}
	}
}
