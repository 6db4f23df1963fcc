/*
 * Brick visual. It sizes itself to one ball and shows cracks based on the logic's remaining lives.
 * After the grid is built, it turns its Holder toward linked bricks on neighbouring tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BrickUI : BallBaseUI
    {

        public SpriteRenderer MainSprite;
        public GameObject[] cracksSprites;
        public Transform Holder;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);

            base.OnCreate();
        }


        public IEnumerator UpdateState(CounterByReferance counter)
        {
            for (int i = 0; i < cracksSprites.Length; i++)
            {
                // Crack i is shown when i >= objectLives - 2. With 3 lives, every crack from index
                // 1 up is shown; with 2 lives, all of them are.
                cracksSprites[i].SetActive(i>=((logicBase.objectLives)-2));
            }

            yield return null;

        }

        public override void AfterGridCreated()
        {

            // Distinct BrickUI components of balls in neighbouring tiles that share this MainType.
            List<BrickUI> neighbers = new List<BrickUI>();
            ObjTilesRef rotate = new ObjTilesRef();

            for (int i = 0; i < logicBase.CurrentTile.Neighbors.Count; i++)
            {
                Tile t = logicBase.CurrentTile.Neighbors[i];
                for (int j = 0; j < t.BallsInTile.Count; j++)
                {
                    BallBaseLogic b = t.BallsInTile[j];
                    if (b != null)
                    {

                        if (b.MainType == logicBase.MainType)
                        {
                            if (neighbers.Contains(b.GetUI() as BrickUI))
                                continue;
                            neighbers.Add(b.GetUI() as BrickUI);
                        }

                    }
                }
            }

            Vector3 cur = logicBase.CurrentTile.GetWorldPosition();
            Vector3 secNeigPos = Vector3.zero;

            // The angle uses the first neighbour's position and the second's. With one neighbour,
            // the own tile stands in for the second. With none, Vector3.zero and the own tile are
            // used.
            for (int i = 0; i < neighbers.Count; i++)
            {
                Vector3 curl = logicBase.CurrentTile.GetWorldPosition();
                Vector3 other = neighbers[i].logicBase.CurrentTile.GetWorldPosition();

                if (i == 0)
                    secNeigPos = other;
                if (i == 1)
                    cur = other;


            }
            float smallAngle = GraphicHelper.AngleBetweenVector2(secNeigPos, cur);

            Holder.transform.localEulerAngles = new Vector3(0, 0, smallAngle);


            base.AfterGridCreated();
        }


    }
}
