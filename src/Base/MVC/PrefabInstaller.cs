/*
 * Installs by instantiating the serialized prefab under this object on its layer, fitting it to
 * the parent, then handing it to AfterInstall.
 */
using UnityEngine;

namespace MVC
{
    public abstract class PrefabInstaller<T> : Installer<T> where T : class
    {
        [SerializeField] private GameObject Prefab;

        protected override void Install()
        {
            if (_installed)
                return;

            // Marking installed before spawning makes later Install calls return at the check
            // above, so the prefab is instantiated only once.
            base.Install();

            var go = Object.Instantiate(Prefab, Vector3.zero, Quaternion.identity, transform);
            go.layer = gameObject.layer;
            var trans = (RectTransform) go.transform;
            trans.xExpandToParent();
            // Zeroing local Z and rotation keeps the spawned UI object flat in its parent's plane.
            trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, 0);
            trans.localRotation = Quaternion.identity;
            AfterInstall(go);
        }

        protected abstract void AfterInstall(GameObject go);
    }
}
