using Cloud;
using UniRx;
using UnityEngine;

namespace Cloud
{
    public class ImportantAutosave : IImportantAutosave
    {
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public void Destroy()
        {
            _disposables.Dispose();
        }
    }
}
