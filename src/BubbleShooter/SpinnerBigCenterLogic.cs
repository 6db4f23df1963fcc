/*
 * Center of a large spinner whose arms are straight chains of edge balls reaching out from it.
 * After the grid is built, the center follows each neighboring edge ball outward in one hex
 * direction and records on each ball its distance, its direction and whether it is the arm's tip,
 * collecting them in parts. After each finished move it turns every arm one direction along the
 * six-way cycle, moves each edge's logic to its new tile, and then has the UI rotate the visuals.
 * A fall or destruction unsubscribes from the move-finish event, and a fall is passed on to every
 * part.
 */
namespace BubbleShooter {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Logic
    /// </summary>
    public class SpinnerBigCenterLogic : BallBaseLogic {
        SpinnerBigCenterUI uiObject;
        /// <summary>
        /// Edge balls claimed by this center; along each arm they are added tip first, because a
        /// ball is added only after the recursion beyond it returns.
        /// </summary>
        List<SpinnerBigEdgeLogic> parts = new List<SpinnerBigEdgeLogic>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SpinnerBigCenterLogic() {
        }

        /// <summary>
        /// Is main
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMain() {
            return true;
        }

        /// <summary>
        /// Get the ball can be hit -but explode is depending on state
        /// </summary>
        /// <returns></returns>
        public override CanBeHitTypes GetCanBeHitType() {
            return CanBeHitTypes.NON;
        }

        /// <summary>
        /// Comveoor
        /// </summary>
        /// <returns></returns>
        public override bool CanMoveConveyorBelt() {
            return false;
        }

        /// <summary>
        /// UI
        /// </summary>
        /// <returns></returns>
        public override BallBaseUI CreatePlayObjectUI() {
            this.uiObject = GameObject.Instantiate(PrefabReferance.instance.SPINNER_BIG_CENTER)
                .GetComponent<SpinnerBigCenterUI>();
            return this.uiObject;
        }

        /// <summary>
        /// Ready all around
        /// </summary>
        public override void AfterGridCreated() {
            // The six hex direction tests; the first one that holds from the center to a neighbor
            // fixes that arm's direction.
            List<Func<Tile, Tile, bool>> directions = new List<Func<Tile, Tile, bool>>() {
                (Tile.IsBottomLeft),
                (Tile.IsBottomRight),
                (Tile.IsTopLeft),
                (Tile.IsTopRight),
                (Tile.IsLeft),
                (Tile.IsRight)
            };

            for (int i = 0; i < this.CurrentTile.Neighbors.Count; i++) {
                Tile neighbore = this.CurrentTile.Neighbors[i];
                // Returns the first SPINNER_BIG_EDGE ball in a tile, or null when the tile has
                // none.
                Func<Tile, BallBaseLogic> isTypeMatch = (tile) => {
                    for (int j = 0; j < tile.BallsInTile.Count; j++) {
                        if (tile.BallsInTile[j].MainType == BallBaseLogic.BallObjectType.SPINNER_BIG_EDGE)
                            return tile.BallsInTile[j];
                    }

                    return null;
                };

                if (isTypeMatch(neighbore) != null) {
                    for (int j = 0; j < directions.Count; j++) {
                        if (directions[j](this.CurrentTile, neighbore) == true) {
                            Func<Tile, Tile, bool> _dir = directions[j];
                            // Starts one arm at distance 1; each neighbor that holds an edge ball
                            // starts its own arm.
                            this.CheckNeighbors(_dir, isTypeMatch, this.CurrentTile, 1);
                            break;
                        }
                    }
                }
            }

            base.AfterGridCreated();
        }

        /// <summary>
        /// Follows one straight direction from source, recursively. Returns true when the next tile
        /// in that direction holds an edge ball, which it then claims. For an arm of three balls
        /// the distances are 1, 2 and 3, and only the third, whose own recursion finds nothing
        /// further, gets isEdge true. A ball that is already claimed logs an error and ends the
        /// walk as if nothing had been found.
        /// </summary>
        bool CheckNeighbors(Func<Tile, Tile, bool> directionCheck, Func<Tile, BallBaseLogic> isTypeMatch, Tile source, int distanceCounter) {
            for (int i = 0; i < source.Neighbors.Count; i++) {
                Tile neighbore = source.Neighbors[i];
                BallBaseLogic ball = isTypeMatch(neighbore);
                if (ball != null && directionCheck(source, neighbore) == true) {
                    SpinnerBigEdgeLogic bigEdge = ball as SpinnerBigEdgeLogic;
                    if (bigEdge.managed == true) {
                        Debug.LogError("spinner big error");
                        return false;
                    }
                    bigEdge.distanceFromCenter = distanceCounter;
                    bigEdge.managed = true;
                    bool isEdge = !this.CheckNeighbors(directionCheck, isTypeMatch, neighbore, distanceCounter + 1);
                    bigEdge.isEdge = isEdge;
                    bigEdge.directionFunc = directionCheck;
                    (bigEdge.GetUI() as SpinnerBigEdgeUI).SetCenter(this, isEdge);
                    this.parts.Add(bigEdge);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On created
        /// </summary>
        public override void OnCreate() {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            base.OnCreate();
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="disableEvents"></param>
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter) {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }

        /// <summary>
        /// On finishing moves
        /// </summary>
        public void OnMoveFinishEvent(CounterByReferance counter) {
            // Only the logic tiles change here; the UI spin afterwards animates the visuals to
            // match.
            for (int i = 0; i < this.parts.Count; i++) {
                Tile nextDirTile = this.GetNextDirectionTile(this.parts[i]);
                this.parts[i].SetTile(nextDirTile);
            }

            this.uiObject.StartCoroutine(this.uiObject.Spin(counter, this.parts));
        }

        bool FindTileInDirection(Func<Tile, Tile, bool> directionCheck, Tile source, Tile find) {
            for (int i = 0; i < source.Neighbors.Count; i++) {
                Tile neighbore = source.Neighbors[i];
                if (directionCheck(source, neighbore) == true) {
                    if (neighbore == find)
                        return true;
                    else
                        return FindTileInDirection(directionCheck, neighbore, find);
                }
            }

            return false;
        }

        /// <summary>
        /// Advances a part's direction one step along the cycle Left, TopLeft, TopRight, Right,
        /// BottomRight, BottomLeft and back to Left, and stores it on the part. It then walks
        /// distanceFromCenter steps from the center in that direction. For example, a part at
        /// distance 2 pointing Left now points TopLeft and lands two tiles up-left of the center.
        /// Returns null when a step finds no neighbor in that direction.
        /// </summary>
        Tile GetNextDirectionTile(SpinnerBigEdgeLogic spinner) {
            Dictionary<Func<Tile, Tile, bool>, Func<Tile, Tile, bool>> dirDic = new Dictionary<Func<Tile, Tile, bool>, Func<Tile, Tile, bool>>();
            dirDic.Add(Tile.IsLeft, Tile.IsTopLeft);
            dirDic.Add(Tile.IsTopLeft, Tile.IsTopRight);
            dirDic.Add(Tile.IsTopRight, Tile.IsRight);
            dirDic.Add(Tile.IsRight, Tile.IsBottomRight);
            dirDic.Add(Tile.IsBottomRight, Tile.IsBottomLeft);
            dirDic.Add(Tile.IsBottomLeft, Tile.IsLeft);

            Func<Tile, Tile, bool> directionFunc = null;
            // Delegates are matched by equality, so a key and a stored delegate built from the
            // same static Tile method count as the same direction.
            foreach (var item in dirDic.Keys) {
                if (item == spinner.directionFunc) {
                    directionFunc = dirDic[item];
                    spinner.directionFunc = directionFunc;
                    break;
                }
            }

            int distanceFromCenter = spinner.distanceFromCenter;
            Tile source = this.CurrentTile;
            for (int i = 0; i < distanceFromCenter; i++) {
                bool found = false;
                for (int j = 0; j < source.Neighbors.Count; j++) {
                    Tile neighbore = source.Neighbors[j];
                    if (directionFunc(source, neighbore) == true) {
                        source = neighbore;
                        found = true;
                        break;
                    }
                }

                if (found == false)
                    return null;
            }

            return source;
        }

        /// <summary>
        /// On fall
        /// </summary>
        /// <param name="counter"></param>
        public override void OnFall(CounterByReferance counter, int lowestY) {
            // Unsubscribing first keeps a falling spinner from turning again, and every part falls
            // along with the center.
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            for (int i = 0; i < this.parts.Count; i++) {
                this.parts[i].OnFall(counter, lowestY);
            }

            base.OnFall(counter, lowestY);
        }
    }
}
