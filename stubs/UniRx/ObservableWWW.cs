// Stand-in for UniRx's ObservableWWW (UniRx is not available here): reads and writes file:// URLs (and plain paths), answering in the next frame.
using System;
using System.IO;
using System.Reactive.Concurrency;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        // The text at the URL, read when an observer subscribes; a missing file or another scheme is an error.
        public static IObservable<string> Get(string url) => Rx.Create<string>(observer =>
            FrameScheduler.Instance.Schedule(() =>
            {
                string text;
                try
                {
                    text = File.ReadAllText(LocalPath(url));
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(text);
                observer.OnCompleted();
            }));

        // Posts the form's file to a file URL in the next frame (the uploads the cloud stand-in hands out); the answer is empty.
        public static IObservable<string> Post(string url, UnityEngine.WWWForm content) => Rx.Create<string>(observer =>
            FrameScheduler.Instance.Schedule(() =>
            {
                try
                {
                    File.WriteAllBytes(LocalPath(url), content.Files.Count > 0 ? content.Files[0] : new byte[0]);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext("");
                observer.OnCompleted();
            }));

        internal static string LocalPath(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                if (!uri.IsFile) throw new NotSupportedException("Only file URLs can be reached here: " + url);
                return uri.LocalPath;
            }
            return url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring("file://".Length) : url;
        }
    }
}
