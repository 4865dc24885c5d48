/*
 * Runs a two-line minigame: two LineRenderer paths grow segment by segment across the play area
 * while the player clicks floating targets, and clicks reported as touching a line score points.
 * Start loads settings, builds eight floaties in a grid and creates the two SegmentedLine holders.
 * StartMinigame rebuilds each line's random route, segment speeds and segment colliders, and the
 * start button then begins a timer-driven sequence in Update. One shared _timer drives three
 * phases in turn: the preparation countdown, the delay before the second line moves, and the
 * finish countdown after both lines end.
 */
using System.Collections.Generic;
using DG.Tweening;
using DialogBox;
using UnityEngine;

namespace Minigames
{
    public class MinigameSpeed : Minigame, IMinigameSpeed
    {
        [SerializeField] private GameObject StartButton;

        [SerializeField] private LineRenderer Line1;
        [SerializeField] private LineRenderer Line2;
        [SerializeField] private FloatyClickModule Floaty;
        [SerializeField] private Transform LineCollidersParent;
        [SerializeField] private GameObject LineColliderPrefab;
        [SerializeField] private List<Transform> LineSpawnPositions;

        [SerializeField] private Camera MinigameCamera;

        private MinigameSpeedSettings _minigameSettings;
        /// <summary>
        /// Full left-to-right span of the game borders; GenerateLinePoints spreads a line's x steps
        /// over it and Start cuts it into three floaty columns.
        /// </summary>
        private float _maxDistanceLR;
        /// <summary>
        /// Three quarters of the vertical border span; it caps each height jump of a line and sets
        /// the floaty row heights.
        /// </summary>
        private float _maxDistanceUD;
        /// <summary>
        /// Shared countdown in unscaled seconds. The flags below decide what reaching zero means:
        /// start playing, release the second line, or finish the game.
        /// </summary>
        private float _timer;

        private bool _gameStarted;
        private bool _waitAndPlay;
        private bool _currentlyPlaying;
        private bool _waitAndEnd;
        private int _linesCompleted;
        /// <summary>
        /// Spawn index taken by the first line of a round, or -1 before any is taken, so that the
        /// second line can pick a different one.
        /// </summary>
        private int _takenSpawnIndex;

        /// <summary>
        /// Sampled from Line1 in Start and used as the collider box width for both lines.
        /// </summary>
        private float _rendererWidth;
        /// <summary>
        /// The floaty clicked most recently; BlastFloaties pins it and pushes all the others away
        /// from it.
        /// </summary>
        private FloatyClickModule _floatyClickModule;
        private SegmentedLine _segmentedLine1;
        private SegmentedLine _segmentedLine2;
        private FloatyClickModule[] _floatyArray;

        /// <summary>
        /// Resets the per-round state and rebuilds both lines before showing the start button. It
        /// relies on Start having already created the settings and both SegmentedLine objects.
        /// _takenSpawnIndex goes back to -1 so the first SetupLineRenderer call may take any spawn
        /// point.
        /// </summary>
        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            _takenSpawnIndex = -1;
            _score = 0;
            _linesCompleted = 0;
            _gameStarted = false;
            // Hides every child of the floaties' parent, including all eight floaties;
            // ResetFloaties shows them again when the start button is clicked.
            var parent = Floaty.transform.parent;
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
            SetupLineRenderer(_segmentedLine1);
            SetupLineRenderer(_segmentedLine2);
            _currentCompetition = competition;
            StartButton.SetActive(true);
            gameObject.SetActive(true);

            IDialogBoxController dialogBoxController = ServiceLocator.Instance.GetService<IDialogBoxController>();
            dialogBoxController.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
        }

        public override InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings()
            {
                ClickableNonObjects = new List<IClickable>()
                {
                    new SpeedGameStartModule(this)
                }
            };
        }

        /// <summary>
        /// Floaties are shown and unpinned before the countdown is armed, and Update turns
        /// _waitAndPlay into play once PreparationAnimationDuration has passed.
        /// </summary>
        public void OnStartButtonClicked()
        {
            ResetFloaties();
            StartButton.SetActive(false);
            _gameStarted = true;
            WaitAndPlay();
        }

        public bool HasGameStarted()
        {
            return _gameStarted;
        }

        /// <summary>
        /// True only from the end of the preparation countdown until both lines reach their last
        /// point.
        /// </summary>
        public bool IsGamePlaying()
        {
            return _currentlyPlaying;
        }

        /// <summary>
        /// Gives PointsPerHit for each line reported as hit, so a click touching both lines scores
        /// double. A click touching neither line is ignored and leaves the floaties where they are.
        /// </summary>
        public void OnFloatyClick(FloatyClickModule floatyClickModule, bool line1Clicked, bool line2Clicked)
        {
            if (!line1Clicked && !line2Clicked)
            {
                return;
            }
            _floatyClickModule = floatyClickModule;
            int points = 0;
            if(line1Clicked)
            {
                points += _minigameSettings.PointsPerHit;
            }
            if (line2Clicked)
            {
                points += _minigameSettings.PointsPerHit;
            }
            SpawnPoints(_floatyClickModule.transform.position, points);
            BlastFloaties();
        }

        /// <summary>
        /// Must run before StartMinigame, which uses the settings and the SegmentedLine objects
        /// created here.
        /// </summary>
        void Start()
        {
            _minigameSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<MinigameSpeedSettings>();
            SetHint(_minigameSettings);
            // Example: left border -6 and right border 6 give _maxDistanceLR 12; bottom -4 and top
            // 4 give _maxDistanceUD (4 + 4) * 3 / 4 = 6.
            _maxDistanceLR = Mathf.Abs(_minigameSettings.GameBordersLRUD.y) + Mathf.Abs(_minigameSettings.GameBordersLRUD.x);
            _maxDistanceUD = (Mathf.Abs(_minigameSettings.GameBordersLRUD.w) + Mathf.Abs(_minigameSettings.GameBordersLRUD.z)) * 3f / 4f;
            gameObject.SetActive(false);
            HidePointsPopup();
            _segmentedLine1 = new SegmentedLine(Line1);
            _segmentedLine2 = new SegmentedLine(Line2);

            // Floaty borders are the game borders shifted by BorderOffsetForFloaties, one
            // component at a time.
            Vector4 bordersLRUD = new Vector4(_minigameSettings.GameBordersLRUD.x + _minigameSettings.BorderOffsetForFloaties.x,
                _minigameSettings.GameBordersLRUD.y + _minigameSettings.BorderOffsetForFloaties.y,
                _minigameSettings.GameBordersLRUD.z + _minigameSettings.BorderOffsetForFloaties.z,
                _minigameSettings.GameBordersLRUD.w + _minigameSettings.BorderOffsetForFloaties.w);

            // Four column edges that cut the width into thirds; with zero offset and the example
            // above they are -6, -2, 2 and 6. The thirds use the unshifted _maxDistanceLR, so the
            // middle column absorbs any width change the offset makes.
            Vector4 floatiesLeftRightBorders = new Vector4(bordersLRUD.x, 
                bordersLRUD.x + _maxDistanceLR / 3f, 
                bordersLRUD.y - _maxDistanceLR / 3f, 
                bordersLRUD.y);
            // Row edges measured from the bottom border in thirds of _maxDistanceUD; with the
            // example they are -4, -2, 2 and 4, so the middle row is the tallest.
            Vector4 floatiesUpDownBorders = new Vector4(bordersLRUD.w, 
                bordersLRUD.w + _maxDistanceUD / 3f, 
                bordersLRUD.z - _maxDistanceUD / 3f, 
                bordersLRUD.z);

            // Eight floaties fill a three-column grid row by row from the bottom: indexes 0-2,
            // then 3-5, then 6-7, which leaves the last cell of the top row empty.
            _floatyArray = new FloatyClickModule[8];

            for (int i = 0; i < 8; i++)
            {
                // The scene's Floaty is reused as entry 0. The other seven are clones under the
                // same parent, so the child loop in StartMinigame reaches all of them.
                var toInstantiate = Floaty;
                if (i > 0)
                {
                    toInstantiate = Instantiate(Floaty, Floaty.transform.parent);
                }
                toInstantiate.gameObject.SetActive(false);
                _floatyArray[i] = toInstantiate;

                var floatyColumn = i % 3;
                var floatyRow = i / 3;
                var initX = Random.Range(floatiesLeftRightBorders[floatyColumn], floatiesLeftRightBorders[floatyColumn + 1]);
                var initY = Random.Range(floatiesUpDownBorders[floatyRow], floatiesUpDownBorders[floatyRow + 1]);
                // Each floaty is confined to its own grid cell and starts at a random point inside
                // it.
                _floatyArray[i].Init(new Vector4(floatiesLeftRightBorders[floatyColumn], 
                        floatiesLeftRightBorders[floatyColumn + 1], 
                        floatiesUpDownBorders[floatyRow],
                        floatiesUpDownBorders[floatyRow+1]),
                    _minigameSettings.FloatyRegularSpeed,
                    _minigameSettings.FloatyBlastSpeed,
                    this);
                _floatyArray[i].transform.localPosition = new Vector3(initX, initY, 0);
            }

            _rendererWidth = Line1.startWidth;
        }

        void Update()
        {
            // Uses unscaled time, so the countdowns and line growth keep running when
            // Time.timeScale changes.
            if(_timer > 0f)
            {
                _timer -= Time.unscaledDeltaTime;
            }

            // Line1 moves from the first playing frame. Line2 waits until SecondLineDelay, set
            // below when play begins, has counted down.
            if(_currentlyPlaying)
            {
                MoveEndPointTo(_segmentedLine1);
                if (_timer <= 0f)
                {
                    MoveEndPointTo(_segmentedLine2);
                }
            }
            // This check runs after the movement block, so the lines first move on the frame after
            // play begins.
            if(_waitAndPlay && _timer <= 0f)
            {
                _waitAndPlay = false;
                _currentlyPlaying = true;
                _timer = _minigameSettings.SecondLineDelay;
            }
            if(_waitAndEnd && _timer <= 0f)
            {
                _waitAndEnd = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }
        }

        void ResetFloaties()
        {
            foreach (var floaty in _floatyArray)
            {
                floaty.gameObject.SetActive(true);
                floaty.Unpin();
            }
        }

        /// <summary>
        /// Creates MaxLineDirectionChanges + 1 colliders. Index 0 follows the growing tip, and
        /// index k covers finished segment k, whose index never exceeds the generated point count.
        /// Each round replaces the list; WaitAndEnd destroys the previous round's objects.
        /// </summary>
        void InstantiateSegmentColliders(SegmentedLine line)
        {
            line.LineColliders = new List<GameObject>();
            var isLine1 = line == _segmentedLine1;
            for (int i = 0; i < _minigameSettings.MaxLineDirectionChanges + 1; i++)
            {
                line.LineColliders.Add(Instantiate(LineColliderPrefab, LineCollidersParent));
                line.LineColliders[i].GetComponent<SegmentCollider>().IsLine1 = isLine1;
            }
        }

        void DisableSegmentColliders(SegmentedLine line)
        {
            //we only need first segment collider active on init, the rest will be activated when the line progresses
            //then when the line progression resets, disable all colliders and activate only the first one
            line.LineColliders[0].transform.localPosition = new Vector3(30, 30, 0); //moved collider off-screen during the start of the game so that we never collide with it on game start
            line.LineColliders[0].SetActive(true);
            for (int i = 1; i < _minigameSettings.MaxLineDirectionChanges + 1; i++)
            {
                line.LineColliders[i].SetActive(false);
            }
        }

        /// <summary>
        /// Pushes each other floaty FloatyBlastDistanceFromCurrentPosition units straight away from
        /// the clicked one. A floaty at exactly the clicked position gets a zero direction, so its
        /// target is its own position.
        /// </summary>
        void BlastFloaties()
        {
            foreach (var floaty in _floatyArray)
            {
                if (floaty == _floatyClickModule)
                {
                    floaty.PinDown();
                }
                else
                {
                    var blastTarget = (floaty.transform.localPosition - _floatyClickModule.transform.localPosition).normalized * _minigameSettings.FloatyBlastDistanceFromCurrentPosition + floaty.transform.localPosition;
                    floaty.SetTargetPos(blastTarget);
                }
            }
        }

        /// <summary>
        /// Converts the hit position to pixels, then moves x into the camera's viewport relative to
        /// the screen centre and raises y by 100. Example: screen width 1920, camera rect x 0.5 and
        /// screen x 1440 give 1440 - 960 - 960 = -480.
        /// </summary>
        void SpawnPoints(Vector3 pos, int points)
        {
            _score += points;
            var viewPos = MinigameCamera.WorldToScreenPoint(pos);
            var viewWidth = Screen.width;
            MakePointPopUp(points, new Vector2((viewPos.x - MinigameCamera.rect.x * viewWidth) - viewWidth / 2, viewPos.y + 100));
        }

        void WaitAndPlay()
        {
            _timer = _minigameSettings.PreparationAnimationDuration;
            _waitAndPlay = true;
        }

        /// <summary>
        /// Order matters: the start point must exist before points are generated, speeds need the
        /// full point list, and colliders are created before the first one is parked off-screen.
        /// </summary>
        void SetupLineRenderer(SegmentedLine line)
        {
            line.TargetPoints.Clear();
            line.LineSpeeds.Clear();
            line.IsActive = true;
            SetInitialPoints(line);
            GenerateLinePoints(line);
            GenerateLineSpeeds(line);
            InstantiateSegmentColliders(line);
            DisableSegmentColliders(line);
            PrepareFirstTarget(line);
        }

        /// <summary>
        /// The first line of a round records its random spawn, and the second rerolls until it gets
        /// a different one. Both renderer positions are set to the start point; position 1 then
        /// serves as the moving tip.
        /// </summary>
        void SetInitialPoints(SegmentedLine line)
        {
            var spawnIndex = Random.Range(0, LineSpawnPositions.Count);
            if(_takenSpawnIndex == -1)
            {
                _takenSpawnIndex = spawnIndex;
            }
            else
            {
                while(spawnIndex == _takenSpawnIndex)
                {
                    spawnIndex = Random.Range(0, LineSpawnPositions.Count);
                }
            }


            var initialPos = LineSpawnPositions[spawnIndex].localPosition;
            line.TargetPoints.Add(initialPos);
            line.Renderer.positionCount = 2;
            line.Renderer.SetPosition(0, initialPos);
            line.Renderer.SetPosition(1, initialPos);
        }

        /// <summary>
        /// Appends pointCount points after the start point, so the line gets pointCount segments.
        /// existingPoints is the same list being filled, so at step i, existingPoints[i] is the
        /// point added just before.
        /// </summary>
        void GenerateLinePoints(SegmentedLine line)
        {
            //generate random points alternating between up and down (e.g. up, down, up, down), BUT offset by a random int to have less likeness to if-else
            var pointCount = Random.Range(_minigameSettings.MinLineDirectionChanges, _minigameSettings.MaxLineDirectionChanges);
            // Total x advance so far. Once it is within 1 unit of _maxDistanceLR, each further
            // middle point advances only MinSegmentDistance.
            var currentDist = 0f;
            // Example: _maxDistanceLR 12 and pointCount 4 give 3, so each middle step advances a
            // random amount between MinSegmentDistance and 3 + MinSegmentDistance.
            var distPerPoint = _maxDistanceLR / pointCount;
            var oscillationOffset = Random.Range(0, 2);
            var existingPoints = line.TargetPoints;

            for (int i = 0; i < pointCount; i++)
            {
                float newHeight = Random.Range(0.2f, _maxDistanceUD);
                // With offset 0 the even steps go up and the odd steps go down; with offset 1 this
                // flips, so the zigzag can begin in either direction.
                var isPositive = i % 2 == oscillationOffset;
                if (isPositive)
                {
                    // Up steps never go above the top border z, and down steps below never go
                    // under the bottom border w.
                    newHeight = existingPoints[i].y + newHeight;
                    if (newHeight > _minigameSettings.GameBordersLRUD.z)
                    {
                        newHeight = _minigameSettings.GameBordersLRUD.z;
                    }
                }
                else
                {
                    newHeight = existingPoints[i].y - newHeight;
                    if (newHeight < _minigameSettings.GameBordersLRUD.w)
                    {
                        newHeight = _minigameSettings.GameBordersLRUD.w;
                    }
                }
                // The last point is placed on the right border, so each line ends at the same x;
                // earlier points step right from the point before them.
                if (i == pointCount - 1)
                {
                    line.TargetPoints.Add(new Vector3(_minigameSettings.GameBordersLRUD.y, newHeight, 0));
                }
                else
                {
                    var xDist = 0f;
                    if (currentDist + 1f >= _maxDistanceLR)
                    {
                        xDist = _minigameSettings.MinSegmentDistance;
                    }
                    else
                    {
                        xDist = Random.Range(_minigameSettings.MinSegmentDistance, distPerPoint + _minigameSettings.MinSegmentDistance);
                    }
                    currentDist += xDist;
                    line.TargetPoints.Add(new Vector3(existingPoints[existingPoints.Count - 1].x + xDist, newHeight, 0));
                }
            }
        }

        /// <summary>
        /// segmentCount holds the number of points, so there is one speed per segment: distance /
        /// time, where time divides LineTravelTime evenly over the segments, plus or minus a random
        /// deviation. The first segmentCount / 2 entries are lowered and the rest raised. Example:
        /// 5 points and LineTravelTime 10 give 2.5 per segment, so a 5-unit segment gets 2 before
        /// deviation, and entries 0 and 1 of the four are lowered. Shuffle then reorders the list,
        /// so a segment's entry may have been computed from another segment's length.
        /// </summary>
        void GenerateLineSpeeds(SegmentedLine line)
        {
            var segmentCount = line.TargetPoints.Count;
            var time = _minigameSettings.LineTravelTime / (segmentCount - 1);
            var slowedSegmentCount = segmentCount / 2;
            var distance = 0f;

            for (int i = 0; i < segmentCount - 1; i++)
            { 
                if(i < segmentCount)
                {
                    distance = (line.TargetPoints[i] - line.TargetPoints[i + 1]).magnitude;
                }
                var multiplier = 1;

                if(i < slowedSegmentCount)
                {
                    multiplier = -1;
                }

                line.LineSpeeds.Add(multiplier * Random.Range(0, _minigameSettings.LineSpeedDeviation) + distance / time);
            }
            Shuffle(line.LineSpeeds);
        }

        /// <summary>
        /// Walks n from the last index down to 0 and swaps each slot with a random slot anywhere in
        /// the list; an empty list is left unchanged.
        /// </summary>
        void Shuffle(List<float> list)
        {
            int count = list.Count;
            int n = count;
            while (n > 0)
            {
                n -= 1;
                int k = Random.Range(0, count);
                float value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Segment 1 means the tip travels from TargetPoints[0] toward TargetPoints[1] and is drawn
        /// at renderer position 1.
        /// </summary>
        void PrepareFirstTarget(SegmentedLine line)
        {
            line.SegmentIndex = 1;
            line.SegmentProgress = 0f;
        }

        /// <summary>
        /// Called once per frame for each moving line. Renderer position SegmentIndex is the tip,
        /// lerped from the previous target toward the current one by SegmentProgress. Collider 0 is
        /// stretched over that partial segment so the growing part can be hit.
        /// </summary>
        void MoveEndPointTo(SegmentedLine line)
        {
            if(line.SegmentIndex >= line.TargetPoints.Count)
            {
                return; //now this line is finished, we wait for both lines to be finished and only then end
            }

            var targetPoints = line.TargetPoints;
            var renderer = line.Renderer;

            // Vector3.Lerp clamps progress to 1, so a step that overshoots still puts the tip
            // exactly on the target.
            var nextPoint = Vector3.Lerp(targetPoints[line.SegmentIndex - 1], targetPoints[line.SegmentIndex], line.SegmentProgress);
            renderer.SetPosition(line.SegmentIndex, nextPoint);
            AdjustCollider(line.LineColliders[0], line.TargetPoints[line.SegmentIndex - 1], nextPoint);

            // On reaching a target the renderer gains one position: the reached corner is fixed,
            // and a new tip starts on top of it. Example: at SegmentIndex 1 the count becomes 3,
            // and positions 1 and 2 both equal TargetPoints[1].
            if (line.SegmentProgress >= 1f)
            {
                renderer.positionCount = line.SegmentIndex + 2;
                renderer.SetPosition(line.SegmentIndex, targetPoints[line.SegmentIndex]);
                if(line.SegmentIndex < renderer.positionCount)
                {
                    renderer.SetPosition(line.SegmentIndex + 1, targetPoints[line.SegmentIndex]);
                }
                //make collider for completed line
                ActivateColliderOfCompletedSegment(line);
                // Moves on to the next segment. When the index reaches the point count this line
                // is finished, and whichever line finishes second stops play and starts the end
                // countdown.
                line.SegmentIndex++;
                if (line.SegmentIndex == targetPoints.Count) //if there is no next target, this line is finished
                {
                    _linesCompleted++;
                    if (_linesCompleted == 2) //if we got to the end of the second line, go to waitandend
                    {
                        _currentlyPlaying = false;
                        WaitAndEnd();
                    }
                    return;
                }
                else
                {
                    line.SegmentProgress = 0f;
                }
            }
            else
            {
                // Progress advances only on frames that did not complete a segment. Each frame
                // adds LineBaseSpeed times this segment's LineSpeeds entry times the unscaled
                // seconds elapsed.
                line.SegmentProgress += _minigameSettings.LineBaseSpeed * line.LineSpeeds[line.SegmentIndex - 1] * Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// Collider k covers finished segment k, from TargetPoints[k-1] to TargetPoints[k], so this
        /// must run before SegmentIndex is incremented.
        /// </summary>
        void ActivateColliderOfCompletedSegment(SegmentedLine line)
        {
            var collider = line.LineColliders[line.SegmentIndex];
            collider.SetActive(true);
            AdjustCollider(collider, line.TargetPoints[line.SegmentIndex - 1], line.TargetPoints[line.SegmentIndex]);
        }

        /// <summary>
        /// Centres the box on the segment's midpoint and turns its local up axis along the segment,
        /// so the box's Y size is the segment length and its X size the line width.
        /// </summary>
        void AdjustCollider(GameObject segmentCollider, Vector3 startPoint, Vector3 endPoint)
        {
            var vector = endPoint - startPoint;
            segmentCollider.transform.localPosition = (endPoint + startPoint) / 2;
            segmentCollider.transform.rotation = Quaternion.FromToRotation(Vector3.up, vector);
            segmentCollider.GetComponent<BoxCollider>().size = new Vector3(_rendererWidth, Mathf.Abs(vector.magnitude), 1);
        }

        /// <summary>
        /// Destroys the colliders of both lines as soon as the second line finishes, before the
        /// finish countdown runs; the next StartMinigame creates fresh ones.
        /// </summary>
        void WaitAndEnd()
        {
            _timer = _minigameSettings.FinishUpAnimationDuration;
            _waitAndEnd = true;
            DestroyColliders(_segmentedLine1);
            DestroyColliders(_segmentedLine2);
        }

        void DestroyColliders(SegmentedLine line)
        {
            foreach (var collider in line.LineColliders)
            {
                Destroy(collider);
            }
        }
    }

    /// <summary>
    /// Per-line state: the renderer, its planned corner points, one speed per segment, its
    /// colliders, and the tip's current segment along with its progress from 0 to 1 within it. The
    /// constructor leaves LineColliders null; InstantiateSegmentColliders fills it.
    /// </summary>
    public class SegmentedLine
    {
        public LineRenderer Renderer;
        public List<Vector3> TargetPoints;
        public List<GameObject> LineColliders;
        public List<float> LineSpeeds;
        public int SegmentIndex;
        public float SegmentProgress;
        public bool IsActive;

        public SegmentedLine(LineRenderer renderer)
        {
            Renderer = renderer;
            TargetPoints = new List<Vector3>();
            LineSpeeds = new List<float>();
        }

    }
}
