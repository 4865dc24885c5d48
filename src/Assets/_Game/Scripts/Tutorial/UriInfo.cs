/*
 * Each UriInfo registers itself with the located IUriInterpreter on Awake, exposing a segment name
 * and query key and object arrays; FocusData holds focus-related values.
 */
using UnityEngine;

namespace Tutorial
{
    public class FocusData
    {
        public WindowType WindowType;
        public int ExtraData;
        public int ItemIndex;
    }
    public class UriInfo : MonoBehaviour
    {
        public string SegmentName;
        public string[] QueryKeys;
        public GameObject[] QueryValues;

        /// <summary>
        /// The service must already be available when this object awakes.
        /// </summary>
        private void Awake() {
            Singleton<ServiceLocator>.Instance.GetService<IUriInterpreter>().Register(this);
        }
    }
}
