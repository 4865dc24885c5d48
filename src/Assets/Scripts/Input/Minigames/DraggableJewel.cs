/*
 * Lets the player press a jewel sprite and drop it onto a ReplaceableJewel in the beauty minigame.
 * Init must run first: it takes the input receiver and input settings from the service locator and
 * tints the sprite. When a hold starts, and dragging is not locked, the jewel hides itself and
 * hands the drag to the minigame, which follows the pointer on each move. On release it shows
 * itself again and raycasts from the touch point along the camera's forward direction. A hit jewel
 * of a different color is passed to the minigame for replacement; any other drop hides the dragged
 * sprite.
 */
using UnityEngine;

namespace Minigames
{
    public class DraggableJewel : MonoBehaviour, IDraggable, IInputModule
    {
        public JewelColor JewelColor;
        
        private IInputReceiver _inputReceiver;
        private IMinigameBeauty _minigameBeauty;

        private InputSettings _inputSettings;

        [HideInInspector] public bool WasInitialized { get; private set; }
        
        public void Init(IMinigameBeauty minigameBeauty, Color jewelColor)
        {
            WasInitialized = true;
            
            _inputReceiver = ServiceLocator.Instance.GetService<IInputReceiver>();
            _minigameBeauty = minigameBeauty;

            GetComponent<SpriteRenderer>().color = jewelColor;
            
            _inputSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<InputSettings>();
        }
        
        #region IInputModule
        public InputModulePriority Priority => InputModulePriority.BeautyDrag;

        public GameObject GetGameObject()
        {
            return gameObject;
        }
        #endregion

        #region IHoldPointerDown

        public bool OnHoldStarted(Vector2 mousePos)
        {
            if(_minigameBeauty.IsDraggingLocked())
                return false;
            
            // The jewel is hidden so only the minigame's dragged copy shows, and OnHoldEnded
            // reactivates it.
            gameObject.SetActive(false);
            _minigameBeauty.StartDragJewel(transform.localPosition, JewelColor, mousePos);
            return true;
        }

        public void OnHoldMoving(Vector2 mousePos)
        {
            _minigameBeauty.DragJewel(mousePos);
        }

        public bool OnHoldEnded()
        {
            // This reads the first touch rather than a stored pointer position, so a touch must
            // still exist when the hold ends.
            var screenLocation = Input.touches[0].position;
            var cam = _inputReceiver.GetCamera();
            Vector3 worldSpace = cam.ScreenToWorldPoint(screenLocation);
            Ray ray = new Ray(worldSpace, cam.transform.forward);

            gameObject.SetActive(true);

            if (Physics.Raycast(ray, out var hit, float.MaxValue))
            {
                var replaceableJewel = hit.collider.GetComponent<ReplaceableJewel>();
                // Dropping onto a jewel of the same color counts as a miss and falls through to
                // hiding the dragged sprite.
                if (replaceableJewel != null && replaceableJewel.GetColor() != JewelColor)
                {
                    _minigameBeauty.ReplaceJewel(replaceableJewel);
                    return true;
                }
            }

            _minigameBeauty.HideDraggableSprite();
            // A miss also returns true, so every hold that started is reported as handled.
            return true;
        }
        #endregion
        
        #region IDraggable
        public float GetMinDragDistance()
        {
            return _inputSettings.MinDistJewelDrag;
        }

        public DragDirections GetDragDirections()
        {
            return new DragDirections
            {
                x = true,
                y = true,
                z = false
            };
        }
        #endregion
    }
}
