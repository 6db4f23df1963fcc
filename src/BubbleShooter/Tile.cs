/*
 * A grid cell that holds the balls currently in it, links to its neighbours and passes hits on
 * through the board. SetPositionInGrid reads GameGrid.instance.BallCellsGrid to build the
 * neighbour list. OnHit turns distance into a delay and runs HitDelay as a coroutine on GameGrid.
 * HitDelay hits the tile's top-priority balls, then the tiles those balls name, then the
 * neighbours through OnHitByNeighbor. Repeat hits are suppressed by comparing stored phase numbers
 * with GameHandler.instance.LogicHitPhase. OnBallEnter and OnBallExit keep BallsInTile current and
 * record the tile in GameHandler.instance.ChangedTiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class Tile
    {
        /// <summary>
        /// Visit stamp for flood searches. A search increments it, and a tile counts as visited
        /// once its SearchCounter equals it, so no per-tile flags need clearing between searches.
        /// </summary>
        public static int GlobalSearchCounter;
        public int SearchCounter;
        /// <summary>
        /// The LogicHitPhase in which HitDelay last ran for this tile, so the tile handles at most
        /// one direct hit per phase.
        /// </summary>
        int logicHitPhase;
        /// <summary>
        /// The phase of the last neighbour hit. HitDelay also sets it, so a tile already hit
        /// directly in a phase ignores neighbour hits in that phase.
        /// </summary>
        int logicHitByNeighborPhase;

        /// <summary>
        /// Filled only by SetPositionInGrid, with the grid cells that are non-null at the time of
        /// that call.
        /// </summary>
        public List<Tile> Neighbors = new List<Tile>();

        public List<BallBaseLogic> BallsInTile = new List<BallBaseLogic>();
        /// <summary>
        /// Position relative to GameGrid.instance.BallsParent; GetWorldPosition converts it into
        /// world space.
        /// </summary>
        public Vector3 LocalPositionInParent;
        public int X;
        public int Y;

        /// <summary>
        /// Debug text of the form "x,y i count" followed by the type and colour of each ball in the
        /// tile.
        /// </summary>
        public override string ToString()
        {
            string s = X + "," + Y + " i " + BallsInTile.Count + " ";
            for (int m = 0; m < BallsInTile.Count; m++)
            {
                s += ", " + BallsInTile[m].MainType + " " + BallsInTile[m].ColorType;
            }
            return s;
        }

        public Vector3 GetWorldPosition()
        {
            return GameGrid.instance.BallsParent.TransformPoint(LocalPositionInParent);
        }


        public static bool IsLeft(Tile center, Tile check)
        {
            return check.Y == center.Y && check.X == center.X - 1;
        }

        public static bool IsRight(Tile center, Tile check)
        {
            return check.Y == center.Y && check.X == center.X + 1;
        }

        /// <summary>
        /// Uses the parity of the checked tile's row. If check is on odd row 3, offset is -1 and it
        /// is top-right when its X is center.X + 1. On an even row it must have the same X as
        /// center.
        /// </summary>
        public static bool IsTopRight(Tile center, Tile check)
        {
            int offset = check.GetOffset();
            return check.Y == center.Y + 1 && (check.X == center.X - offset);
        }
        public static bool IsTopLeft(Tile center, Tile check)
        {
            int offset = check.GetOffset();
            return check.Y == center.Y + 1 && (check.X == center.X - offset - 1);
        }

        public static bool IsBottomRight(Tile center, Tile check)
        {
            int offset = check.GetOffset();
            return check.Y == center.Y - 1 && (check.X == center.X - offset);
        }
        public static bool IsBottomLeft(Tile center, Tile check)
        {
            int offset = check.GetOffset();
            return check.Y == center.Y - 1 && (check.X == center.X - offset - 1);
        }

        /// <summary>
        /// 0 on even rows and -1 on odd rows. Odd rows are shifted by one column for diagonal
        /// lookups.
        /// </summary>
        int GetOffset()
        {
            return Y % 2 == 0 ? 0 : -1;
        }

        /// <summary>
        /// Grid is indexed [x][y], and BallCellsGrid.Count is the number of columns. Diagonals come
        /// from columns x+offset and x+offset+1. For even row y=2, x=3 these are columns 3 and 4.
        /// For odd row y=1, x=3 they are columns 2 and 3. The lower bound evenOffset is 1 on even
        /// rows, so there a diagonal in column 0 is not added. Rows above are bounded by the height
        /// of column x.
        /// </summary>
        public void SetPositionInGrid(int x, int y)
        {
            X = x;
            Y = y;
            int offset = GetOffset();

            int evenOffset;
            if (y % 2 == 0)
                evenOffset = 1;
            else
                evenOffset = 0;

            if (x > 0)
            {
                Tile leftT = GameGrid.instance.BallCellsGrid[x - 1][y];
                if (leftT != null)
                    Neighbors.Add(leftT);
            }

            if (x < GameGrid.instance.BallCellsGrid.Count - 1)
            {
                Tile rightT = GameGrid.instance.BallCellsGrid[x + 1][y];
                if (rightT != null)
                    Neighbors.Add(rightT);
            }

            if (x + offset >= evenOffset && x + offset < GameGrid.instance.BallCellsGrid.Count && y + 1 < GameGrid.instance.BallCellsGrid[x].Count)
            {
                Tile topLeftT = GameGrid.instance.BallCellsGrid[x + offset][y + 1];
                if (topLeftT != null)
                    Neighbors.Add(topLeftT);
            }
            if (x + offset + 1 >= evenOffset && x + offset + 1 < GameGrid.instance.BallCellsGrid.Count && y + 1 < GameGrid.instance.BallCellsGrid[x].Count)
            {
                Tile topRightT = GameGrid.instance.BallCellsGrid[x + offset + 1][y + 1];
                if (topRightT != null)
                    Neighbors.Add(topRightT);
            }

            if (x + offset >= evenOffset && x + offset < GameGrid.instance.BallCellsGrid.Count && y - 1 >= 0)
            {
                Tile bottomLeftT = GameGrid.instance.BallCellsGrid[x + offset][y - 1];
                if (bottomLeftT != null)
                    Neighbors.Add(bottomLeftT);
            }

            if (x + offset + 1 >= evenOffset && x + offset + 1 < GameGrid.instance.BallCellsGrid.Count && y - 1 >= 0)
            {
                Tile bottomRightT = GameGrid.instance.BallCellsGrid[x + offset + 1][y - 1];
                if (bottomRightT != null)
                    Neighbors.Add(bottomRightT);
            }
        }



        /// <summary>
        /// Delay = (distance / BallRadius - 1) * GetHitDistanceDelay(). For example, a tile 3 radii
        /// from the hitter with a decay of 0.1 waits (3-1)*0.1 = 0.2 s. A tile one radius away
        /// waits 0, and a closer one gets a negative value that HitDelay treats as no wait. The
        /// coroutine runs on GameGrid because Tile is not a MonoBehaviour.
        /// </summary>
        public void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            float hitDecay = hitter.GetHitDistanceDelay();

            float waveDistance = Vector3.Distance(GetWorldPosition(), hitter.GetUI().transform.position) / GameGrid.instance.BallRadius;

            float finalDelay = (waveDistance - 1) * hitDecay;

            GameGrid.instance.StartCoroutine(HitDelay(finalDelay, hitter, counter));
        }

        IEnumerator HitDelay(float delay, BallBaseLogic hitter, CounterByReferance counter)
        {
            // The phase is checked and stored before the wait. A second hit in the same phase is
            // therefore dropped even while the first is still waiting.
            if (logicHitPhase == GameHandler.instance.LogicHitPhase)
                yield break;
            logicHitPhase = GameHandler.instance.LogicHitPhase;
            logicHitByNeighborPhase = GameHandler.instance.LogicHitPhase; // We are hit by something so no need to be hit if some neighbor exploed

            // Only occupied tiles hold the shared counter, and only while their hit is pending.
            // The flag is captured before the wait so that the decrement at the end matches, even
            // if balls leave during the delay.
            bool raiseCounter = BallsInTile.Count > 0;

            if (raiseCounter)
                counter.counter += 1;

            if (delay > 0)
                yield return new WaitForSeconds(delay);

            //Second hit the highest priority with boost
            BallBaseLogic neighborHitter = null;

            // On an empty tile both loops do nothing, neighborHitter stays null and no neighbour
            // is hit.
            int highestPrority = int.MinValue;
            for (int i = BallsInTile.Count - 1; i >= 0; i--)
            {
                highestPrority = BallsInTile[i].GetHitPriority() > highestPrority ? BallsInTile[i].GetHitPriority() : highestPrority;
            }

            // Only balls sharing the top priority are hit. Iterating from the end keeps the
            // indices valid if a hit removes a ball from this list.
            for (int i = BallsInTile.Count - 1; i >= 0; i--)
            {
                if (BallsInTile[i].GetHitPriority() != highestPrority)
                    continue;

                // Read before the ball is hit. Each listed tile is then hit with this ball as the
                // hitter, so its own delay is measured from this ball's UI.
                List<Tile> hitableList = BallsInTile[i].GetHitableTiles();
                BallBaseLogic hitableSaved = BallsInTile[i]; //Inside for later it can be destroyed, but neighbor tile hit priority must be the highest.
                // When several top-priority balls can hit neighbours, the last one examined, the
                // lowest index, becomes the neighbour hitter.
                if (BallsInTile[i].GetCanHitNeighbor())
                {
                    neighborHitter = BallsInTile[i];
                }

                BallsInTile[i].OnHit(hitter, counter);

                for (int j = hitableList.Count - 1; j >= 0; j--)
                {
                    hitableList[j].OnHit(hitableSaved, counter);
                }
            }

            // Neighbour hits go out after this tile's delay, with no delay of their own.
            if (neighborHitter != null)
            {
                for (int i = 0; i < Neighbors.Count; i++)
                {
                    Neighbors[i].OnHitByNeighbor(neighborHitter, counter);
                }
            }

            if (raiseCounter)
                counter.counter -= 1;
        }

        /// <summary>
        /// Runs immediately and changes no counter itself. It hits only balls that accept neighbour
        /// hits, once per phase. It does not set logicHitPhase, so a direct hit later in the same
        /// phase still goes through.
        /// </summary>
        public void OnHitByNeighbor(BallBaseLogic hitter, CounterByReferance counter)
        {
            if (logicHitByNeighborPhase == GameHandler.instance.LogicHitPhase)
                return;
            logicHitByNeighborPhase = GameHandler.instance.LogicHitPhase;

            for (int i = BallsInTile.Count - 1; i >= 0; i--)
            {
                if (BallsInTile[i].GetCanBeHitByNeighbor() == false)
                    continue;

                List<Tile> hitableList = BallsInTile[i].GetHitableTiles();
                BallBaseLogic hitableSaved = BallsInTile[i]; //Inside for later it can be destroyed, but neighbor tile hit priority must be the highest.


                BallsInTile[i].OnHit(hitter, counter);

                for (int j = hitableList.Count - 1; j >= 0; j--)
                {
                    hitableList[j].OnHit(hitableSaved, counter);
                }
            }
        }

        public void OnBallFall(CounterByReferance counter, int lowestY)
        {
            for (int i = BallsInTile.Count - 1; i >= 0; i--)
            {
                // Big spinner edge pieces are skipped, so they do not fall with the tile's other
                // balls.
                if (BallsInTile[i].MainType == BallBaseLogic.BallObjectType.SPINNER_BIG_EDGE)
                    continue;

                BallsInTile[i].OnFall(counter, lowestY);
            }
        }

        public void OnBallEnter(BallBaseLogic ball)
        {
            // The Contains checks make repeated enter or exit calls for the same ball harmless,
            // and keep each tile in ChangedTiles at most once.
            if (BallsInTile.Contains(ball) == false)
                BallsInTile.Add(ball);

            if (GameHandler.instance.ChangedTiles.Contains(this) == false)
                GameHandler.instance.ChangedTiles.Add(this);
        }

        public void OnBallExit(BallBaseLogic ball)
        {
            if (BallsInTile.Contains(ball))
                BallsInTile.Remove(ball);

            if (GameHandler.instance.ChangedTiles.Contains(this) == false)
                GameHandler.instance.ChangedTiles.Add(this);
        }

        /// <summary>
        /// A shot can land where there is no main ball, or where the main ball is foam.
        /// </summary>
        public bool CanAddShootingBall()
        {
            return GetMainBall() == null || GetMainBall().MainType == BallBaseLogic.BallObjectType.FOAM;
        }

        /// <summary>
        /// Returns the first main ball in insertion order, or null.
        /// </summary>
        public BallBaseLogic GetMainBall()
        {
            for (int i = 0; i < BallsInTile.Count; i++)
            {
                if (BallsInTile[i].GetIsMain())
                    return BallsInTile[i];
            }
            return null;
        }

        /// <summary>
        /// The ball must be main and must also carry the tile's highest priority among all its
        /// balls. If a non-main ball holds a higher priority, the result is null even when a usable
        /// main ball is present.
        /// </summary>
        public BallBaseLogic GetBallForColorMatch()
        {
            int highestPrority = int.MinValue;
            for (int i = BallsInTile.Count - 1; i >= 0; i--)
            {
                highestPrority = BallsInTile[i].GetHitPriority() > highestPrority ? BallsInTile[i].GetHitPriority() : highestPrority;
            }

            for (int i = 0; i < BallsInTile.Count; i++)
            {
                if (BallsInTile[i].GetIsMain() && BallsInTile[i].GetHitPriority() == highestPrority && BallsInTile[i].GetCanBeUsedForColorMatch() && BallsInTile[i].GetIsPassThrough() == false)
                {
                    return BallsInTile[i];
                }
            }

            return null;
        }


        public bool GetIsBoost()
        {
            for (int i = 0; i < BallsInTile.Count; i++)
            {
                if (BallsInTile[i].GetIsBoost())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when no ball counts for the fall check, including when the tile is empty.
        /// </summary>
        public bool IsEmptyForFall()
        {
            for (int i = 0; i < BallsInTile.Count; i++)
            {
                if (BallsInTile[i].UsedForEmptyForFall())
                    return false;
            }

            return true;
        }

        public bool GetIsBlockFallDown()
        {
            // Row 149 always reports blocking, whatever it holds.
            if (Y == 149)
                return true;

            for (int i = 0; i < BallsInTile.Count; i++)
            {
                if (BallsInTile[i].GetIsBlockFallDown())
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Starts the board-move coroutine on each ball's UI, passing the same bounds to all of
        /// them.
        /// </summary>
        public void OnMoveBoardStart(float highest, float lowest)
        {
            for (int i = 0; i < BallsInTile.Count; i++)
            {
                BallsInTile[i].GetUI().StartCoroutine(BallsInTile[i].GetUI().OnMoveBoardStart(highest, lowest));
            }
        }

        public void OnMoveBoardEnd(float highest, float lowest)
        {
            for (int i = 0; i < BallsInTile.Count; i++)
            {
                BallsInTile[i].GetUI().StartCoroutine(BallsInTile[i].GetUI().OnMoveBoardEnd(highest, lowest));
            }
        }
    }
}
