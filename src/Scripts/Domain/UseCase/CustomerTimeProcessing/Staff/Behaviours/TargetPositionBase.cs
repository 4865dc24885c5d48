/*
 * Base for staff targets: fetches the gym service once at construction and reports a target as
 * moved when x or z differ, ignoring height.
 */
using UnityEngine;

namespace AI
{
    public class TargetPositionBase
    {
        protected readonly IGymService _gymService;


        public TargetPositionBase()
        {
            _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
        }


        public bool HasTargetMoved(Vector3 staffPos, Vector3 targetPos)
        {
            if (!Mathf.Approximately(staffPos.x, targetPos.x))
                return true;
            if (!Mathf.Approximately(staffPos.z, targetPos.z))
                return true;
            return false;
        }
    }
}
