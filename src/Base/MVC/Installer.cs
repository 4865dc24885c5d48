/*
 * Base for components that create a controller: Install runs from Start or from GetController
 * while _installed is false. The base Install only sets that flag; subclasses assign _controller.
 */
using UnityEngine;

namespace MVC
{
    public abstract class Installer<T> : MonoBehaviour
    {
        protected bool _installed;
        protected T _controller;

        private void Start()
        {
            if (!_installed)
                Install();
        }

        protected virtual void Install()
        {
            _installed = true;
        }

        public T GetController()
        {
            if (!_installed)
                Install();
            return _controller;
        }
    }
}
