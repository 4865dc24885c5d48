/*
 * A match-three style minigame. The player drags coloured jewels from a row onto a grid, and each
 * drop costs one attempt. Start loads settings, builds and centres the grid and hides everything
 * until StartMinigame recolours it all and shows the instructions. Each drop recolours a cell and
 * scores horizontal and vertical runs of three or more through that cell. Matched cells are then
 * rerolled. When attempts run out, Update waits FinishUpAnimationDuration of unscaled time, then
 * sends results and ends.
 */
using System.Collections.Generic;
using DialogBox;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minigames
{
    public class MinigameBeauty : Minigame, IMinigameBeauty
    {
        [SerializeField] private Text TopText;
        [SerializeField] private Transform Grid;
        [SerializeField] private ReplaceableJewel JewelPrefab;
        [SerializeField] private List<DraggableJewel> DraggableJewels;
        [SerializeField] private SpriteRenderer DraggableSprite;
        [Tooltip("One colour per JewelColor in play")]
        [SerializeField] private Color[] JewelColors;

        private MinigameBeautySettings _minigameSettings;
        private ReplaceableJewel[,] _grid;
        private JewelColor _draggedColor;
        private float _timer;
        /// <summary>
        /// Set when the last attempt is used; Update then counts _timer down.
        /// </summary>
        private bool _waitAndEnd;

        /// <summary>
        /// Depends on Start having loaded _minigameSettings and built _grid. Resetting attempts
        /// also refreshes TopText through the subscription made in Start.
        /// </summary>
        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            _score = 0;
            _attemptsLeft.Value = _minigameSettings.DragAttempts;
            foreach (var jewel in _grid)
            {
                var jewelColor = RandomColor();
                // The enum value is used as an index into JewelColors, so the colour array and the
                // enum must line up.
                jewel.SetColor(jewelColor, JewelColors[(int) jewelColor]);
            }
            foreach (var draggableJewel in DraggableJewels)
            {
                draggableJewel.JewelColor = RandomColor();
                draggableJewel.Init(this, JewelColors[(int) draggableJewel.JewelColor]);
                draggableJewel.gameObject.SetActive(true);
            }
            gameObject.SetActive(true);

            IDialogBoxController dialogBoxController = ServiceLocator.Instance.GetService<IDialogBoxController>();
            dialogBoxController.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
        }

        public override InputReceiverSettings GetInputModules()
        {
            // No input modules are set here, so the gym's default input handlers are replaced
            // while this minigame runs.
            return new InputReceiverSettings();
        }

        public void StartDragJewel(Vector3 pos, JewelColor jewelColor, Vector2 startPos)
        {
            _draggedColor = jewelColor;
            DraggableSprite.color = JewelColors[(int) jewelColor];
            DraggableSprite.transform.localPosition = pos;
            DraggableSprite.gameObject.SetActive(true);
        }

        public void DragJewel(Vector2 position)
        {
            // Uses the input receiver's camera, which MinigamesService switches to the minigame's
            // own camera when there is one. Z is kept so the sprite stays at its depth.
            var worldPos = ServiceLocator.Instance.GetService<IInputReceiver>().GetCamera().ScreenToWorldPoint(position);
            DraggableSprite.transform.position = new Vector3(worldPos.x, worldPos.y, DraggableSprite.transform.position.z);
        }

        /// <summary>
        /// Order matters: recolour first so Evaluate sees the new colour, then decrement, then
        /// start the end countdown at zero.
        /// </summary>
        public void ReplaceJewel(ReplaceableJewel replaceableJewel)
        {
            HideDraggableSprite();
            replaceableJewel.SetColor(_draggedColor, JewelColors[(int) _draggedColor]);
            _attemptsLeft.Value--;
            Evaluate(replaceableJewel);
            if (_attemptsLeft.Value <= 0)
            {
                _timer = _minigameSettings.FinishUpAnimationDuration;
                _waitAndEnd = true;
            }
        }

        public void HideDraggableSprite()
        {
            DraggableSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// Dragging stays locked from the last drop until the next StartMinigame.
        /// </summary>
        public bool IsDraggingLocked()
        {
            return _attemptsLeft.Value <= 0;
        }

        void Start()
        {
            _minigameSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<MinigameBeautySettings>();
            SetHint(_minigameSettings);
            // Subscribing pushes the current value immediately, and AddTo ties the subscription's
            // lifetime to this GameObject.
            _attemptsLeft.Subscribe(attemptsLeft => TopText.text = string.Format(_minigameSettings.TriesLeft, attemptsLeft)).AddTo(this);

            int sizeX = _minigameSettings.GridSizeX, sizeY = _minigameSettings.GridSizeY;
            _grid = new ReplaceableJewel[sizeX, sizeY];
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    _grid[x, y] = Instantiate(JewelPrefab, Grid);
                    // Centres the grid on its parent. For a width of 5, x runs from -2 to 2.
                    _grid[x, y].transform.localPosition = new Vector3(x - (sizeX - 1) / 2f, y - (sizeY - 1) / 2f, 0);
                }
            }
            for (int i = 0; i < DraggableJewels.Count; i++)
            {
                // The draggable row is centred the same way and placed below the grid by the
                // configured offset.
                DraggableJewels[i].transform.localPosition = new Vector3(i - (DraggableJewels.Count - 1) / 2f, -_minigameSettings.DraggableJewelsOffsetFromCenter, 0);
            }

            HideDraggableSprite();
            HidePointsPopup();
            // Hidden until StartMinigame activates it.
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (!_waitAndEnd)
            {
                return;
            }

            // Unscaled time keeps the countdown running even if the game's time scale is zero.
            _timer -= Time.unscaledDeltaTime;
            if (_timer <= 0f)
            {
                _waitAndEnd = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }
        }

        JewelColor RandomColor()
        {
            // The integer overload excludes the maximum, giving indices 0 to Length-1.
            return (JewelColor) Random.Range(0, JewelColors.Length);
        }

        void Evaluate(ReplaceableJewel replaced)
        {
            // A linear scan finds the replaced cell; px and py stay 0 if it is not in the grid.
            int sizeX = _grid.GetLength(0), sizeY = _grid.GetLength(1), px = 0, py = 0;
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (_grid[x, y] == replaced)
                    {
                        px = x;
                        py = y;
                    }
                }
            }

            var matched = new List<ReplaceableJewel>();
            // Checks the row, then the column. Points add up, so a cross of a 3-run and a 4-run
            // scores Score3 + Score4. The shared cell ends up in matched twice.
            int points = ScoreSequence(px, py, 1, 0, matched) + ScoreSequence(px, py, 0, 1, matched);
            if (points == 0)
            {
                return;
            }

            _score += points;
            // The popup reappears at its current anchored position.
            MakePointPopUp(points, PointsPopUp.rectTransform.anchoredPosition);
            // New colours are random and are not evaluated again, so chains are never scored.
            foreach (var jewel in matched)
            {
                var jewelColor = RandomColor();
                jewel.SetColor(jewelColor, JewelColors[(int) jewelColor]);
            }
        }

        /// <summary>
        /// Collects the centre cell plus same-coloured neighbours outward in both directions until
        /// a bound or another colour. For R R [R] G R the count is 3, giving Score3. Runs shorter
        /// than 3 score 0 and add nothing to matched.
        /// </summary>
        int ScoreSequence(int px, int py, int dx, int dy, List<ReplaceableJewel> matched)
        {
            var color = _grid[px, py].GetColor();
            var sequence = new List<ReplaceableJewel> { _grid[px, py] };
            for (int dir = -1; dir <= 1; dir += 2)
            {
                for (int x = px + dir * dx, y = py + dir * dy;
                     x >= 0 && y >= 0 && x < _grid.GetLength(0) && y < _grid.GetLength(1) && _grid[x, y].GetColor() == color;
                     x += dir * dx, y += dir * dy)
                {
                    sequence.Add(_grid[x, y]);
                }
            }

            if (sequence.Count < 3)
            {
                return 0;
            }

            matched.AddRange(sequence);
            return sequence.Count >= 5 ? _minigameSettings.Score5 : sequence.Count == 4 ? _minigameSettings.Score4 : _minigameSettings.Score3;
        }
    }
}
