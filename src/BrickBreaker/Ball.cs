/*
 * Holds the pieces of a brick-breaker game and its level editor. BricksHandler measures the play
 * area from named edge objects in Awake and lays out an 11 by 15 grid of bricks. It publishes the
 * brick size through its static instnace, which Ball reads to size itself and to set its
 * look-ahead distance. Ball bounces by raycasting ahead each physics step, steering off the paddle
 * and deactivating bricks through Brick.OnBallHit. The editor classes let a user drag a rectangle
 * over grid cells to select them, and each cell picks its sprites from its type numbers.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace BrickBreaker
{
    public class Ball : MonoBehaviour
    {
        Rigidbody2D Body;
        public float Speed;
        public LayerMask mask;

        /// <summary>
        /// Scales the ball so its sprite width equals one brick height, with equal x and y scale,
        /// then launches it along its up direction at Speed. Needs BricksHandler.instnace to be set
        /// already.
        /// </summary>
        void OnEnable()
        {
            Body = GetComponent<Rigidbody2D>();
            var scale = transform.localScale;
            scale.x *= BricksHandler.instnace.BrickSize.y / GetComponent<SpriteRenderer>().bounds.size.x;
            scale.y = scale.x;
            transform.localScale = scale;
            Body.velocity = transform.up * Speed;
        }
        void FixedUpdate()
        {
            // Looks one brick height ahead each physics step; on a hit against a layer in mask,
            // the direction is first reflected about the surface normal.
            var hit = Physics2D.Raycast(transform.position, transform.up, BricksHandler.instnace.BrickSize.y, mask);
            if (hit.collider != null)
            {
                var d = Vector3.Reflect(transform.up, hit.normal);
                transform.up = d;
                // For the paddle the reflection is replaced. The target x lies twice as far from
                // the ball as the ball is from the paddle centre, on the ball's side, and the
                // target sits one unit farther from the paddle vertically. Example: paddle at x 0
                // and ball at x 0.5 above it give a target at x 1.5, one unit higher, so the new
                // direction is (1, 1). A hit at the centre sends the ball straight up.
                if (hit.collider.tag == "Paddle")
                {
                    var t = transform.position;
                    t.x = Mathf.Abs(hit.transform.position.x - transform.position.x) * 2; ;
                    t.x = transform.position.x > hit.transform.position.x ? t.x : -t.x;
                    t.x += transform.position.x;
                    t += hit.transform.position.y < transform.position.y ? Vector3.up : -Vector3.up;  //this line fix to stuck ball
                    d = t - transform.position;
                }
                else if (hit.collider.tag == "Brick")
                {
                    hit.collider.GetComponent<Brick>().OnBallHit(this);
                }
                // Speed is reapplied along the unit up vector, so the ball keeps a constant speed
                // whatever length d has.
                transform.up = d;
                Body.velocity = transform.up * Speed;
            }
        }
        void OnTriggerEnter2D(Collider2D col)
        {
        }
    }

    public class Brick : MonoBehaviour
    {

        void Start()
        {

        }
        /// <summary>
        /// A hit deactivates the brick rather than destroying it, which also takes its collider out
        /// of later raycasts.
        /// </summary>
        public void OnBallHit(Ball ball)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the brick grid and exposes the shared sizes. WorldWidth is the distance between the
    /// LeftEdge and RightEdge objects, BrickSize.x divides it by XCount, and BrickSize.y is half of
    /// BrickSize.x.
    /// </summary>
    public class BricksHandler : MonoBehaviour
    {
        public static BricksHandler instnace;
        public const int XCount = 11;
        public const int YCount = 15;
        public GameObject BrickPrefab;
        public Vector2 BrickSize;
        public float WorldWidth;

 

        void Awake()
        {
            // Set before building, since Ball and Paddle read BrickSize and WorldWidth through
            // this static field.
            instnace = this;
            Create();
        }

        public void Create()
        {
            CreateBricks();
        }
        void CreateBricks()
        {

            // Needs scene objects named exactly LeftEdge, RightEdge and TopEdge; GameObject.Find
            // returns null for a missing one.
            var left = GameObject.Find("LeftEdge");
            var right = GameObject.Find("RightEdge");
            var up = GameObject.Find("TopEdge");
            var maxx = right.transform.position.x - left.transform.position.x;
            WorldWidth = maxx;
            var maxy = up.transform.position.y;
            BrickSize.x = WorldWidth / XCount;
            BrickSize.y = BrickSize.x / 2;
            // Rescales the prefab itself so each clone fills one cell; the scale is multiplied by
            // the ratio of cell size to the sprite's current world bounds.
            var brickScale = BrickPrefab.transform.localScale;
            brickScale.x *= BrickSize.x / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
            brickScale.y *= BrickSize.y / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.y;
            BrickPrefab.transform.localScale = brickScale;
            for (int x = 0; x < XCount; x++)
                for (int y = 0; y < YCount; y++)
                {
                    var brick = GameObject.Instantiate(BrickPrefab);
                    // Brick centres start at -WorldWidth/2, so the grid is centred on x 0, and
                    // rows run downward from the top edge. Example: WorldWidth 11 gives 1 by 0.5
                    // bricks, so cell (0, 0) sits at x -5 and y TopEdge - 0.25.
                    brick.transform.position = new Vector3((x * BrickSize.x) - (WorldWidth / 2) + BrickSize.x/2, maxy - (y * BrickSize.y) - BrickSize.y/2, 0);
                    brick.SetActive(true);
                }
        }
    }

    /// <summary>
    /// Editor cell: MainType picks the base sprite and SubType an overlay.
    /// </summary>
    public class LevelBuilderBrickCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;
        public UnityEngine.UI.Image main, front;
        public int IndexX, IndexY;
        public int MainType, SubType;
        public void SetIndexes(int x, int y)
        {
            IndexX = x;
            IndexY = y;
        }
        public void SetMainType(int type)
        {
            MainType = type;
            SetGraphics();
        }
        /// <summary>
        /// SubType is forced to 0 while MainType is 0.
        /// </summary>
        public void SetSubType(int type)
        {
            if (MainType == 0)
                SubType = 0;
            else
                SubType = type;
            SetGraphics();
        }
        /// <summary>
        /// The overlay is shown for any nonzero SubType, but only 1 and 2 set its sprite. For the
        /// base, 0 is a grey empty sprite, 1 to 6 index Balls from 0, and 7, 8 and 9 pick block,
        /// ice and spike; other values keep the previous sprite with a white tint.
        /// </summary>
        void SetGraphics()
        {
            front.gameObject.SetActive(SubType != 0);
            if (SubType == 1)
                front.sprite = ReferanceHandler.instance.BallQuestion;
            if (SubType == 2)
                front.sprite = ReferanceHandler.instance.BallCream;

            main.color = Color.white;
            if (MainType == 0)
            {
                main.color = Color.gray;
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if (MainType <= 6 && MainType > 0)
            {
                main.sprite = ReferanceHandler.instance.Balls[MainType - 1];
            }
            if (MainType == 7)
                {
                    main.sprite = ReferanceHandler.instance.BallBlock;
                }
            if (MainType == 8)
            {
                main.sprite = ReferanceHandler.instance.BallIce;
            }
            if (MainType == 9)
            {
                main.sprite = ReferanceHandler.instance.BallSpike;
            }
        }
    }

    /// <summary>
    /// Rectangle selection for editor cells: pressing sets one corner, dragging moves the other and
    /// redraws four outline images, and release selects the cells inside after a short delay. Shift
    /// adds to the selection instead of replacing it.
    /// </summary>
    public class LevelBuilderMouseInputBrick : MonoBehaviour
    {
        public static LevelBuilderMouseInputBrick instance;
        public UnityEngine.UI.Image[] lines;

        public List<LevelBuilderBrickCell> SelectedCells = new List<LevelBuilderBrickCell>();

        Vector3 mouseDown, lastMousePosition, topRight, bottomLeft;
        public RectTransform canvas;
        public bool ShiftPressed;
        /// <summary>
        /// Static and set by SelectCell when a cell is clicked directly; the next Update clears it
        /// and skips all input handling for that frame.
        /// </summary>
        public static bool Clicked = false;
        int countFramesDelay;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (Clicked)
            {
                Clicked = false;
                return;
            }

            Vector3 mousePosition = Input.mousePosition;
            // ScreenToWorldPoint needs a distance from the camera in z; the result's z is then set
            // to 0.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;
            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                // The outline is redrawn only when the pointer has moved.
                if (lastMousePosition != mousePosition)
                    OnMouseMoved(mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
            // Read every frame, so SetSelectedCells uses the Shift state at the moment the delay
            // runs out.
            ShiftPressed = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);
            if (countFramesDelay > 0)
            {
                countFramesDelay--;
                if (countFramesDelay == 0)
                    SetSelectedCells();
            }
        }
        void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            OnMouseMoved(mousePosition);
        }
        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }
        void OnMouseUp(Vector3 mousePosition)
        {
            foreach (var line in lines) line.gameObject.SetActive(false);
            countFramesDelay = 2;   //perform 2 frames delay because cells appear 1 frame after OnMouseUp is invoked
        }
        /// <summary>
        /// Orders the two corners so topRight holds the larger x and y and bottomLeft the smaller,
        /// then converts both into canvas space. It places the lines as 0 top, 1 right, 2 bottom
        /// and 3 left, each 5 units thick and centred on its side.
        /// </summary>
        void ShowLine()
        {
            topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
            topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;

            bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
            bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;

            var topRight2Local = canvas.InverseTransformPoint(topRight);
            var bottomLeft2Local = canvas.InverseTransformPoint(bottomLeft);
            topRight2Local.z = bottomLeft2Local.z = 0;

            var delta = topRight2Local - bottomLeft2Local;
            foreach (var line in lines) line.gameObject.SetActive(true);

            var lineWidth = 5;

            lines[0].transform.localPosition = topRight2Local - new Vector3(delta.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(delta.x, lineWidth);

            lines[1].transform.localPosition = topRight2Local - new Vector3(0, delta.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(lineWidth, delta.y);

            lines[2].transform.localPosition = bottomLeft2Local + new Vector3(delta.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(delta.x, lineWidth);

            lines[3].transform.localPosition = bottomLeft2Local + new Vector3(0, delta.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(lineWidth, delta.y);
        }
        /// <summary>
        /// Without Shift the previous selection is cleared first. A cell is added only if its
        /// position lies strictly inside the world-space rectangle. Cells already selected stay
        /// selected, and null entries in the grid are skipped.
        /// </summary>
        void SetSelectedCells()
        {
            if (!ShiftPressed)
            {
                foreach (var selectedCell in SelectedCells)
                    selectedCell.SelectedIndicator.SetActive(false);
                SelectedCells.Clear();
            }
            foreach (var cell in LevelBuilderGridBrick.instance.AllCells)
            {
                if (cell == null) continue;
                if ((cell.transform.position.x < topRight.x && cell.transform.position.x > bottomLeft.x)
                    && (cell.transform.position.y < topRight.y && cell.transform.position.y > bottomLeft.y))
                {
                    if (!SelectedCells.Contains(cell))
                    {
                        SelectedCells.Add(cell);
                        cell.SelectedIndicator.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// With Shift held, a click on an already selected cell deselects it and any other cell is
        /// added. Without Shift the selection is cleared first, so the click leaves just that one
        /// cell selected.
        /// </summary>
        public void SelectCell(LevelBuilderBrickCell selectedCell)
        {
            Clicked = true;
            if (!ShiftPressed)
            {
                foreach (var prevSelectedCells in SelectedCells)
                    prevSelectedCells.SelectedIndicator.SetActive(false);
                SelectedCells.Clear();
            }
            if (!SelectedCells.Contains(selectedCell))
            {
                SelectedCells.Add(selectedCell);
                selectedCell.SelectedIndicator.SetActive(true);
            }
            else
            {
                SelectedCells.Remove(selectedCell);
                selectedCell.SelectedIndicator.SetActive(false);
            }
        }
    }
}
