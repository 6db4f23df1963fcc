/*
 * Builds the wall's outline from per-tile pieces and animates its lights. Position checks which
 * orthogonal neighbours each tile has inside the same wall and picks the matching template
 * renderer (corner, edge, middle, strip end or single). It clones that template onto the tile and
 * stores the clone against the tile. TakeHit later uses that map to detach the tile's light child
 * and send it down along a curve, and ShowExplosion drops one break piece per tile. Position
 * therefore has to run before any TakeHit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class LightWallUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        public SpriteRenderer UpLeft;
        public SpriteRenderer Up;
        public SpriteRenderer UpRight;
        public SpriteRenderer Right;
        public SpriteRenderer DownRight;
        public SpriteRenderer Down;
        public SpriteRenderer DownLeft;
        public SpriteRenderer Left;
        public SpriteRenderer Middle;
        public SpriteRenderer HorizontalLeft;
        public SpriteRenderer HorizontalRight;
        public SpriteRenderer HorizontalMiddle;
        public SpriteRenderer VerticalUp;
        public SpriteRenderer VerticalDown;
        public SpriteRenderer VerticalMiddle;
        public SpriteRenderer One;

        /// <summary>
        /// Filled only in Position through Dictionary.Add, which throws on a key that is already
        /// present, so Position runs once per wall.
        /// </summary>
        private Dictionary<Tile, Transform> tilePartsDic = new Dictionary<Tile, Transform>();

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void Position(Vector3 position)
        {
            base.Position(position);

            int count = objectLogic.CurrentTiles.Count;

            bool isVertical = objectLogic.CurrentTiles.Count == 1 || (objectLogic.CurrentTiles[0].GetX() == objectLogic.CurrentTiles[1].GetX());
            Vector3[] positions = new Vector3[count];
            Transform[] parts = new Transform[count];

            for (int i = 0; i < count; i++)
            {
                positions[i] = GraphicHelper.GetPositionInBoardWorld(objectLogic.CurrentTiles[i].GetX(), objectLogic.CurrentTiles[i].GetY());
                Tile t = objectLogic.CurrentTiles[i];

                // Each count ends as 0 or 1 because the tiles are distinct; y + 1 counts as up and
                // x + 1 as right.
                int up = 0, down = 0, left = 0, right = 0;
                for (int a = 0; a < count; a++)
                {
                    Tile nt = objectLogic.CurrentTiles[a];
                    if (t.GetY() == nt.GetY() && (t.GetX() - 1) == nt.GetX())
                    {
                        left++;
                    }
                    if (t.GetY() == nt.GetY() && (t.GetX() + 1) == nt.GetX())
                    {
                        right++;
                    }
                    if ((t.GetY() + 1) == nt.GetY() && t.GetX() == nt.GetX())
                    {
                        up++;
                    }
                    if ((t.GetY() - 1) == nt.GetY() && t.GetX() == nt.GetX())
                    {
                        down++;
                    }
                }

                Transform part = null;

                // Block shapes: a tile with only right and down neighbours is the top-left corner,
                // as tile (0,1) is in the 2x2 wall (0,0),(1,0),(0,1),(1,1).
                if (up == 0 && down > 0 && left == 0 && right > 0)
                {
                    part = UpLeft.transform;
                }
                if (up == 0 && down > 0 && left > 0 && right > 0)
                {
                    part = Up.transform;
                }
                if (up == 0 && down > 0 && left > 0 && right == 0)
                {
                    part = UpRight.transform;
                }
                if (up > 0 && down > 0 && left > 0 && right == 0)
                {
                    part = Right.transform;
                }
                if (up > 0 && down == 0 && left > 0 && right == 0)
                {
                    part = DownRight.transform;
                }
                if (up > 0 && down == 0 && left > 0 && right > 0)
                {
                    part = Down.transform;
                }
                if (up > 0 && down == 0 && left == 0 && right > 0)
                {
                    part = DownLeft.transform;
                }
                if (up > 0 && down > 0 && left == 0 && right > 0)
                {
                    part = Left.transform;
                }
                if (up > 0 && down > 0 && left > 0 && right > 0)
                {
                    part = Middle.transform;
                }

                // One-line shapes: in a row at x = 0, 1, 2, the ends get HorizontalLeft and
                // HorizontalRight and x = 1 gets HorizontalMiddle. Columns work the same way with
                // VerticalUp, VerticalMiddle and VerticalDown.
                if (up == 0 && down == 0 && left == 0 && right > 0)
                {
                    part = HorizontalLeft.transform;
                }
                if (up == 0 && down == 0 && left > 0 && right > 0)
                {
                    part = HorizontalMiddle.transform;
                }
                if (up == 0 && down == 0 & left > 0 && right == 0)
                {
                    part = HorizontalRight.transform;
                }
                if (up == 0 && down > 0 && left == 0 && right == 0)
                {
                    part = VerticalUp.transform;
                }
                if (up > 0 && down > 0 && left == 0 && right == 0)
                {
                    part = VerticalMiddle.transform;
                }
                if (up > 0 && down == 0 && left == 0 && right == 0)
                {
                    part = VerticalDown.transform;
                }

                // A lone tile always uses One. With more tiles, each tile needs at least one
                // orthogonal neighbour in the wall to match a shape above.
                if (count == 1)
                {
                    part = One.transform;
                }

                // Clones the template under the same parent with its local scale and position, so
                // the template stays free for other tiles that use the same shape.
                GameObject partTransform = Instantiate(part.gameObject);
                partTransform.transform.SetParent(part.parent);
                partTransform.transform.localScale = part.localScale;
                partTransform.transform.localPosition = part.localPosition;

                part = partTransform.transform;

                parts[i] = part;
            }

            // Positions are applied only after all clones exist; the i-th clone goes to the i-th
            // tile's world position.
            for (int i = 0; i < count; i++)
            {
                parts[i].transform.position = positions[i];
                parts[i].gameObject.SetActive(true);

                tilePartsDic.Add(objectLogic.CurrentTiles[i], parts[i]);
            }
        }

        public void TakeHit(Tile tile)
        {
            // The dictionary indexer throws for a tile that Position never mapped.
            SpriteRenderer toBeMoved = tilePartsDic[tile].Find("light").GetComponent<SpriteRenderer>();
            // Raises the light above the wall before it moves.
            toBeMoved.sortingOrder = 10;
            GameObject obj = toBeMoved.gameObject;
            // The world scale is read before reparenting and then set as the local scale under a
            // holder of scale one, so the light keeps its on-screen size.
            Vector3 scale = obj.transform.lossyScale;

            GameObject holder = Instantiate(ReferanceHandler.instance.CurveSprite);
            holder.transform.position = obj.transform.position;
            holder.transform.localScale = Vector3.one;

            obj.transform.SetParent(holder.transform);
            obj.transform.localScale = scale;
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(true);

            // Move the item
            float moveX = 4;
            Vector3 target = transform.position;
            target.y = -10;
            // Random.Range with floats includes both ends, so the offset is 4 × r − 2 for r from 0
            // to 1.01, a range of −2 to 2.04. With r = 0.5 the light lands at the wall's own x.
            target.x += (moveX * Random.Range(0f, 1.01f) - moveX * .5f);
            holder.GetComponent<CurveLerp>().Show(target);
        }

        public void ShowExplosion()
        {
            int count = objectLogic.CurrentTiles.Count;
            for (int i = 0; i < count; i++)
            {
                // The shared effect is moved to each tile before it spawns a piece, which gives
                // one piece per tile.
                BreakEffect.instance.transform.position = objectLogic.CurrentTiles[i].GetPosition();
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }
        }
    }
}
