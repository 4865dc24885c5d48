/*
 * Quest progress contract: a string stream that takes a description, an int progress stream, and a
 * target progress value.
 */
using System;
using UniRx;

namespace Quests
{
    public interface IProgressCheck
    {
        IObservable<string> OnDescriptionChange(string description);
        IObservable<int> OnProgress();
        int GetTargetProgress();
    }
}
