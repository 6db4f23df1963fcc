/*
 * Lays out a scrollable staggered grid of level-editor cells and finds clusters of filled cells
 * with no anchor. Awake builds a 10 by 50 grid sized to BallsParent's width, and the scrollbar
 * then slides BallsParent between two set positions. SearchUnconnectedBalls gathers filled cells
 * into touching groups with AddToGroups, merges groups that touch with CombineGroups, and returns
 * every group lacking an anchoring cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class LevelBuilderGrid : MonoBehaviour
    {
        /// <summary>
        /// Unity runs Awake before any Start, so the grid and instance exist before Start adds the
        /// scrollbar listener.
        /// </summary>
        void Awake()
        {
            instance = this;

            Create();
        }

        public static LevelBuilderGrid instance;
        //Set in Editor
        public RectTransform BallsParent;
        public GameObject prefab;

        private float BallRadius;

        public List<LevelBuilderGridCell> AllCells = new List<LevelBuilderGridCell>();
        /// <summary>
        /// Indexed [x][y] by column; AllCells holds the same slots flat in creation order, with
        /// null for every skipped slot in both lists.
        /// </summary>
        public List<List<LevelBuilderGridCell>> AllCellsDic = new List<List<LevelBuilderGridCell>>();

        private Vector3 WorldSize;

        private float TopMoveY;
        private float BottomMoveY;
        public UnityEngine.UI.Scrollbar scrollbar;
        public Vector3 BoardParentTopPos, BoardParentBottomPos;
        // Use this for initialization
        void Start()
        {
            scrollbar.onValueChanged.AddListener(OnScroll);
        }

        void OnScroll(float v)
        {
            // A value of 0 puts the board at BoardParentTopPos and 1 at BoardParentBottomPos,
            // moving linearly between them.
            BallsParent.transform.localPosition = Vector3.Lerp(BoardParentTopPos, BoardParentBottomPos, v);
        }

        public void Create()
        {
            int sizeX = 10;
            int sizeY = 50;
            // With a parent 1000 wide, WorldSize.x is 990 and BallRadius is 99, which is used as
            // each cell's full width and height.
            WorldSize = BallsParent.GetComponent<RectTransform>().sizeDelta * 0.99f;

            BallRadius = (WorldSize.x) / sizeX;

            TopMoveY = BallsParent.localPosition.y;
            // Rows are 0.85 of BallRadius apart, so with BallRadius 99 this is 34 rows lower, or
            // 2861.1 units.
            BottomMoveY = BallsParent.localPosition.y - (BallRadius * 0.85f) * (sizeY - 16);

            // The size is set on the prefab before any copy is made, so every instantiated cell
            // inherits it.
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(BallRadius, BallRadius);

            CreateGrid(sizeX, sizeY);
        }

        //Create grid
        void CreateGrid(int sizeX, int sizeY)
        {
            for (int x = 0; x < sizeX; x++)
            {
                AllCellsDic.Add(new List<LevelBuilderGridCell>());
                for (int y = 0; y < sizeY; y++)
                {
                    AllCells.Add(null);
                    AllCellsDic[x].Add(null);
                    // Row 0 is never filled and odd rows skip column 0, leaving nine cells in odd
                    // rows and ten in even ones; the null placeholders keep [x][y] indexes
                    // aligned.
                    if ((y % 2 == 1 && x == 0) || (y == 0))
                        continue;

                    GameObject ball = Instantiate(prefab);
                    ball.transform.SetParent(BallsParent, false);

                    LevelBuilderGridCell cell = ball.GetComponent<LevelBuilderGridCell>();
                    cell.SetIndexes(x, y);

                    AllCells[AllCells.Count - 1] = cell;
                    AllCellsDic[x][y] = cell;


                    // For x 0, y 2 with BallRadius 99 and width 990, the base position is (-445.5,
                    // -168.3), then shifted by half the parent's width.
                    ball.transform.localPosition = GetBallFirstPosition(x, y) + new Vector3(BallsParent.sizeDelta.x * 0.5f, 0, 0);
                    ball.SetActive(true);
                }
            }

            // Neighbours are linked in a second pass, once every cell in the grid has been placed.
            foreach (LevelBuilderGridCell cell in AllCells)
            {
                if (cell != null)
                {
                    cell.SetNeighbors(cell.IndexX, cell.IndexY);
                }
            }
        }

        public LevelBuilderGridCell GetCell(int x, int y)
        {
            // Out-of-range indexes and skipped slots both return null.
            if (x < 0 || y < 0)
                return null;

            if (x >= AllCellsDic.Count)
                return null;

            if (y >= AllCellsDic[x].Count)
                return null;

            return AllCellsDic[x][y];
        }

        Vector3 GetBallFirstPosition(float x, float y)
        {
            // Even rows start half a cell to the right, offsetting them from odd rows into the
            // staggered layout.
            float posX = ((y % 2 == 0) ? BallRadius * 0.5f : 0) + BallRadius * x - WorldSize.x * 0.5f;
            float posY = -(BallRadius * 0.85f * y);
            Vector3 temp = new Vector3(posX, posY, 0);

            return temp;
        }

        public List<List<LevelBuilderGridCell>> SearchUnconnectedBalls()
        {
            List<List<LevelBuilderGridCell>> groups = new List<List<LevelBuilderGridCell>>();
            List<List<LevelBuilderGridCell>> unattached = new List<List<LevelBuilderGridCell>>();

            for (int i = 0; i < AllCells.Count; i++)
            {
                if (AllCells[i] == null)
                    continue;

                // A cell counts as filled if either its main or its back type is not Empty.
                if (AllCells[i].MainType == (byte)LevelBuilderGridType.Empty && AllCells[i].BackType == (byte)LevelBuilderGridType.Empty)
                    continue;

                AddToGroups(AllCells[i], groups);
            }

            // AddToGroups puts each cell in only the first group it touches, which can leave one
            // cluster split over several groups.
            CombineGroups(groups);

            for (int i = 0; i < groups.Count; i++)
            {
                bool isAttached = false;

                for (int j = 0; j < groups[i].Count; j++)
                {
                    // Back-only cells belong to a group but can never anchor it.
                    if (groups[i][j].MainType == (byte)LevelBuilderGridType.Empty)
                    {
                        continue;
                    }
                    // Row 1 is the top filled row; a cell there or one of these types anchors its
                    // whole group, with portals matched by their range in LevelBuilderGridType.
                    if (groups[i][j].IndexY == 1 || groups[i][j].MainType == (byte)LevelBuilderGridType.DoubleBall
                        || groups[i][j].MainType == (byte)LevelBuilderGridType.TNTBall
                        || (groups[i][j].MainType >= (byte)LevelBuilderGridType.PortalRed
                        && groups[i][j].MainType <= (byte)LevelBuilderGridType.PortalPink))
                    {
                        isAttached = true;
                        break;
                    }
                }

                if (!isAttached)
                {
                    unattached.Add(groups[i]);
                }
            }

            return unattached;
        }

        void AddToGroups(LevelBuilderGridCell ball, List<List<LevelBuilderGridCell>> groups)
        {
            List<LevelBuilderGridCell> touchingGroup = null;

            for (int i = 0; i < groups.Count; i++)
            {
                for (int ii = 0; ii < groups[i].Count; ii++)
                {
                    // A cell already in a group is left where it is.
                    if (groups[i].Contains(ball))
                        return;
                    if (ball.Neighbors.Contains(groups[i][ii]))
                    {
                        touchingGroup = groups[i];
                        break;
                    }
                }
                if (touchingGroup != null)
                    break;
            }

            if (touchingGroup != null)
            {
                touchingGroup.Add(ball);
            }
            else
            {
                List<LevelBuilderGridCell> groupN = new List<LevelBuilderGridCell>();
                groupN.Add(ball);
                groups.Add(groupN);
            }
        }

        void CombineGroups(List<List<LevelBuilderGridCell>> groups)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                for (int ii = 0; ii < groups[i].Count; ii++)
                {
                    LevelBuilderGridCell currBall = groups[i][ii];
                    for (int j = 0; j < groups.Count; j++)
                    {
                        if (i == j)
                            continue;
                        for (int jj = 0; jj < groups[j].Count; jj++)
                        {
                            LevelBuilderGridCell otherBall = groups[j][jj];
                            // Groups sharing a cell or touching through any neighbour pair are
                            // merged into group i.
                            if (currBall.Neighbors.Contains(otherBall) || currBall == otherBall)
                            {
                                for (int k = 0; k < groups[j].Count; k++)
                                {
                                    if (!groups[i].Contains(groups[j][k]))
                                    {
                                        groups[i].Add(groups[j][k]);
                                    }
                                }
                                // Removing j shifts the indexes, so the scan restarts from the
                                // beginning and recurses until no two groups touch.
                                groups.RemoveAt(j);
                                CombineGroups(groups);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
