/*
 * Makes an object drift between random points inside a rectangle and, when clicked, tells the
 * minigame which line segments it overlaps. Init must run before Update or OnClick. SetTargetPos
 * sends it to a given point at blast speed, after which it returns to regular speed and random
 * targets, and PinDown freezes it until Unpin.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Minigames
{
    public class FloatyClickModule : MonoBehaviour, IClickable, IInputModule
    {
        [SerializeField] private GameObject Pinned;
        
        private IMinigameSpeed _minigameSpeed;
        private Vector3 _targetPos;
        /// <summary>
        /// Local-space bounds: x and y give the x range, z and w the y range.
        /// </summary>
        private Vector4 _constraints;
        private float _speed;
        private float _regularSpeed;
        private float _blastSpeed;
        private bool _blast;
        private bool _isPinned;

        private float _collisionSphereRadius;

        public void Init(Vector4 constraints, float regularSpeed, float blastSpeed, IMinigameSpeed minigameSpeed)
        {
            _constraints = constraints;
            _speed = _regularSpeed = regularSpeed;
            _blastSpeed = blastSpeed;
            
            _minigameSpeed = minigameSpeed;
            _isPinned = false;

            // Only the x scale is used for the radius.
            _collisionSphereRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
            
            SetRandomTargetPos();
        }
        
        public InputModulePriority Priority => InputModulePriority.SpeedFloatyClick;
        
        public GameObject GetGameObject()
        {
            return gameObject;
        }

        #region IClickable

        /// <summary>
        /// A pinned object returns false, passing the click on to the next clickable; otherwise it
        /// always consumes the click. Overlap is tested around the object's own position, not where
        /// the ray points.
        /// </summary>
        public bool OnClick(Ray ray)
        {
            if (_isPinned)
                return false;

            var colliders = Physics.OverlapSphere(transform.position, _collisionSphereRadius); 

            bool line1 = false;
            bool line2 = false;
            
            for (var i = 0; i < colliders.Length; i++)
            {
                var segment = colliders[i].GetComponent<SegmentCollider>();
                if (segment != null)
                {
                    if (segment.IsLine1)
                        line1 = true;
                    else
                        line2 = true;
                }
            }
            
            _minigameSpeed.OnFloatyClick(this, line1, line2);
            return true;
        }
        
        #endregion
        
        public void SetTargetPos(Vector3 target)
        {
            _targetPos = target;
            _blast = true;
            _speed = _blastSpeed;
        }

        public void PinDown()
        {
            _isPinned = true;
            Pinned.SetActive(true);
        }

        public void Unpin()
        {
            _isPinned = false;
            Pinned.SetActive(false);
            SetRandomTargetPos();
        }

        private void Update()
        {
            if (_isPinned || !_minigameSpeed.IsGamePlaying())
                return;

            // Arrival means within about 0.316 units (squared distance under 0.1); a blast ends
            // there and a new random target is picked.
            if ((transform.localPosition - _targetPos).sqrMagnitude < 0.1f)
            {
                if(_blast)
                {
                    _speed = _regularSpeed;
                    _blast = false;
                }
                
                SetRandomTargetPos();
            }
            else
            {
                // _speed is the Lerp fraction per frame, so motion depends on frame rate: at 0.1
                // the object covers 10% of the remaining gap each frame.
                transform.localPosition = Vector3.Lerp(transform.localPosition, _targetPos, _speed);
            }
        }

        private void SetRandomTargetPos()
        {
            var x = Random.Range(_constraints.x, _constraints.y);
            var y = Random.Range(_constraints.z, _constraints.w);

            // z is 0, so every target lies in the parent's local x–y plane.
            _targetPos = new Vector3(x, y, 0);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, _collisionSphereRadius);
        }
    }
}
