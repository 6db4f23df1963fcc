/*
 * Builds the look of a conveyor belt piece and moves the balls on it. After the grid exists,
 * SetGraphic collects the adjacent belt pieces, meaning balls with the same main type as this one.
 * It then chooses the straight sprite when the first two lie on opposite sides, and otherwise
 * rotates the holder to a corner angle. Move raises a shared counter, slides the movable balls on
 * this tile to the next tile over 0.3 seconds, reassigns their tile and then lowers the counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;
namespace BubbleShooter
{
    public class ConveyorBeltUI : BallBaseUI
    {
        /// <summary>
        /// Its sprite is the reference for the size GraphicHelper scales this object to in
        /// OnCreate.
        /// </summary>
        public SpriteRenderer SizeRef;
        public SpriteRenderer CornerSprite;
        public SpriteRenderer MiddleSprite;
        /// <summary>
        /// Holds the belt sprites; only its z rotation is set, so one rotation turns both sprites
        /// together.
        /// </summary>
        public Transform Holder;
        public override void OnCreate()
        {
            // The scale is applied before base.OnCreate, so the base setup already sees the final
            // size.
            transform.localScale = GraphicHelper.GetScaleToBallSize(SizeRef.sprite);
            base.OnCreate();
        }
        public override void AfterGridCreated()
        {
            // Runs here and not in OnCreate because it reads the neighbors' balls, which exist
            // only once the grid has been built.
            SetGraphic();
            base.AfterGridCreated();
        }
        void SetGraphic()
        {
            // Holds distinct UIs of adjacent belt pieces in the order of CurrentTile.Neighbors;
            // only entries 0 and 1 are read later, so at least two are expected.
            List<ConveyorBeltUI> neighbors = new List<ConveyorBeltUI>();
            var ObjTilesRef = new ObjTilesRef();
            for (int i = 0; i < logicBase.CurrentTile.Neighbors.Count; i++)
            {
                var current = logicBase.CurrentTile.Neighbors[i];
                for (int j = 0; j < current.BallsInTile.Count; j++)
                {
                    var currentBall = current.BallsInTile[j];
                    if (currentBall != null && currentBall.MainType == logicBase.MainType)
                    {
                        // The Contains check keeps each belt UI once, even if the same ball is met
                        // again while scanning the tiles.
                        if (neighbors.Contains(currentBall.GetUI() as ConveyorBeltUI))
                            continue;
                        neighbors.Add(currentBall.GetUI() as ConveyorBeltUI);
                    }
                }
            }
            // Maps each direction test to the opposite one, e.g. IsLeft to IsRight and IsTopRight
            // to IsBottomLeft, so that one lookup tells whether two neighbors face each other.
            Dictionary<Func<Tile, Tile, bool>, Func<Tile, Tile, bool>> tileSet = new Dictionary<Func<Tile, Tile, bool>, Func<Tile, Tile, bool>>();
            tileSet.Add(Tile.IsLeft, Tile.IsRight);
            tileSet.Add(Tile.IsRight, Tile.IsLeft);
            tileSet.Add(Tile.IsTopRight, Tile.IsBottomLeft);
            tileSet.Add(Tile.IsBottomLeft, Tile.IsTopRight);
            tileSet.Add(Tile.IsTopLeft, Tile.IsBottomRight);
            tileSet.Add(Tile.IsBottomRight, Tile.IsTopLeft);
            // Stays true unless neighbors 0 and 1 lie on opposite sides; false then means the
            // straight layout, not a corner.
            bool isMid = true;
            foreach (var item in tileSet.Keys)
            {
                // Example: neighbor 0 on the left and neighbor 1 on the right makes IsLeft match,
                // then IsRight matches, so the piece is straight.
                if (item(logicBase.CurrentTile, neighbors[0].logicBase.CurrentTile))
                {
                    if (tileSet[item](logicBase.CurrentTile, neighbors[1].logicBase.CurrentTile))
                    {
                        MiddleSprite.gameObject.SetActive(true);
                        CornerSprite.gameObject.SetActive(false);
                        isMid = false;
                    }
                }
            }
            // Straight case: the holder is rotated along the line from neighbor 0 to neighbor 1.
            if (!isMid)
            {
                Vector3 pos2 = logicBase.CurrentTile.GetWorldPosition();
                Vector3 pos = Vector3.zero;
                // Takes the world position of neighbor 0 as pos and of neighbor 1 as pos2; any
                // neighbors past the second are ignored.
                for (int i = 0; i < neighbors.Count; i++)
                {
                    Vector3 worldPos = neighbors[i].logicBase.CurrentTile.GetWorldPosition();
                    if (i == 0)
                        pos = worldPos;
                    if (i == 1)
                        pos2 = worldPos;
                }
                float ang = GraphicHelper.AngleBetweenVector2(pos, pos2);
                Holder.transform.localEulerAngles = new Vector3(0f, 0f, ang);
            }
            else
            {
                // Corner case: the angle comes from the fixed table of direction pairs in
                // GetAngleByNeighborsForCorner.
                Holder.transform.localEulerAngles = new Vector3(0f, 0f, GetAngleByNeighborsForCorner(neighbors[0].logicBase.CurrentTile, neighbors[1].logicBase.CurrentTile));
            }
        }
        /// <summary>
        /// Returns a multiple of 60 degrees for an unordered pair of directions, e.g. neighbors at
        /// IsLeft and IsTopRight give 120, and IsTopRight with IsBottomRight gives 0; def (0) is
        /// returned when no pair matches.
        /// </summary>
        float GetAngleByNeighborsForCorner(Tile a, Tile b, float def = 0)
        {
            var cur = logicBase.CurrentTile;
            if (angelHelper(cur, a, b, Tile.IsLeft, Tile.IsTopRight))
                return 120f;
            if (angelHelper(cur, a, b, Tile.IsTopLeft, Tile.IsRight))
                return 60f;
            if (angelHelper(cur, a, b, Tile.IsTopRight, Tile.IsBottomRight))
                return 0f;
            if (angelHelper(cur, a, b, Tile.IsRight, Tile.IsBottomLeft))
                return 300f;
            if (angelHelper(cur, a, b, Tile.IsLeft, Tile.IsBottomRight))
                return 240f;
            if (angelHelper(cur, a, b, Tile.IsTopLeft, Tile.IsBottomLeft))
                return 180f;
            return def;
        }
        bool angelHelper(Tile cur, Tile a, Tile b, Func<Tile, Tile, bool> funcA, Func<Tile, Tile, bool> funcB)
        {
            // Ignores order: true if a is in direction funcA and b in direction funcB, or the
            // other way round.
            return (funcA(cur, a) && funcB(cur, b) || (funcA(cur, b) && funcB(cur, a)));
        }
        public IEnumerator Move(CounterByReferance counter, Tile next)
        {
            // The counter stays raised from here until the balls have been reassigned, so code
            // that waits for it to reach zero waits for this move.
            counter.counter++;
            List<BallBaseLogic> balls = new List<BallBaseLogic>();
            // The balls are chosen once, before any yield, and only those that report
            // CanMoveConveyorBelt are moved.
            for (int i = 0; i < logicBase.CurrentTile.BallsInTile.Count; i++)
            {
                if (logicBase.CurrentTile.BallsInTile[i].CanMoveConveyorBelt())
                    balls.Add(logicBase.CurrentTile.BallsInTile[i]);
            }
            // Waits one frame before reading the start and end positions.
            yield return 0;
            Vector3 startPos = logicBase.CurrentTile.GetWorldPosition();
            Vector3 endPos = next.GetWorldPosition();
            float startTime = Time.time;
            float normalize = 0f;
            while (normalize < 1f)
            {
                // Progress over 0.3 seconds, capped at 1 so the last frame lands exactly on
                // endPos; e.g. 0.15 s after the start it is 0.5, halfway.
                normalize = (Time.time - startTime) / 0.3f;
                normalize = normalize > 1 ? 1f : normalize;
                for (int i = 0; i < balls.Count; i++)
                {
                    balls[i].GetUI().transform.position = Vector3.Lerp(startPos, endPos, normalize);
                }
                yield return 0;
            }
            // Tiles are reassigned only after the slide ends, so during the animation the logic
            // still places the balls on the old tile.
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i].SetTile(next);
            }
            counter.counter--;
        }
    }
}
