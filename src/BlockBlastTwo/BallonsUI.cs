/*
 * Draws a balloon in its color and animates its swap with the object above. SwitchTiles arcs the
 * balloon to a point half a tile above the target, then brings it down onto the target while the
 * other object slides into the balloon's tile. At the end it runs the supplied action, which swaps
 * tile ownership.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallonsUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] Sprites;

        public override void Init()
        {
            base.Init();
            if (objectLogic.CurrentTile != null)
            {
                // The sprite is picked as SubType - 1, and only once the balloon has a tile.
                MainSprite.sprite = Sprites[(int)objectLogic.SubType - 1];
            }

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public IEnumerator SwitchTiles(Tile otherTile, Action action, CounterByReferance counter, int delayIndex)
        {
            counter.counter++;
            yield return new WaitForSeconds(delayIndex * 0.1f);
            SpriteRenderer[] childs = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer child in childs)
            {
                // Raised by four sorting orders during the jump so the balloon draws over its
                // neighbors, then lowered again at the end.
                child.sortingOrder += 4;
            }
            Vector3 myTilePos = objectLogic.CurrentTile.GetPosition();
            Vector3 otherTilePos = otherTile.GetPosition();
            // Apex of the arc: x halfway between the two tiles, y half a tile above the target
            // tile.
            Vector3 jumpPos = new Vector3(myTilePos.x + (otherTilePos.x - myTilePos.x) * 0.5f, otherTilePos.y + Board.instance.GetWorldTileSize() * 0.5f, 0);
            Transform otherObject = otherTile.GetMainObject() == null ? null : otherTile.GetMainObject().GetUI().transform;
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.3f;
            while (normalize < 1f)
            {
                // Each half lasts 0.15 seconds, and the clamp ends it exactly at 1; 0.2 seconds in
                // gives 1.33, which is held at 1.
                normalize = (Time.time - startTime) / (duration * 0.5f);
                normalize = normalize > 1f ? 1f : normalize;
                transform.position = Vector3.Lerp(myTilePos, jumpPos, normalize);
                yield return null;
            }

            startTime = Time.time;
            normalize = 0;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / (duration * 0.5f);
                normalize = normalize > 1f ? 1f : normalize;
                transform.position = Vector3.Lerp(jumpPos, otherTilePos, normalize);
                if (otherObject != null)
                {
                    otherObject.position = Vector3.Lerp(otherTilePos, myTilePos, normalize);
                }
                yield return null;
            }

            if (otherObject != null)
            {
                // Snaps both objects to exact board positions; CurrentTile is still the balloon's
                // old tile here because the action has not yet swapped the tiles.
                otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            }

            transform.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(otherTile.GetX(), otherTile.GetY());
            action.Invoke();
            counter.counter--;
            foreach (SpriteRenderer child in childs)
            {
                child.sortingOrder -= 4;
            }
        }
    }
}
