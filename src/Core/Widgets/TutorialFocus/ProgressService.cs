/*
 * Lists tutorial steps from None to Step7 and a service holding reactive integer progress and a
 * furniture-bubble flag.
 */
using System;
using UniRx;
using GameSparks.Api.Responses;
using GameSparks.Core;
using MVC;

namespace Tutorial
{
	public enum ProgressLevel
	{
		None,
		Step1,
		Step2,
		Step3,
		Step4,
		Step5,
		Step6,
		Step7
	}

	public interface ITutorialProgressService : IService, IInitializable
	{
		ReactiveProperty<int> Progress { get; }
		ReactiveProperty<bool> WantFurnitureBubbleAppeared { get; }
	}
}
