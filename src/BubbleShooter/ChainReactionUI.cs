/*
 * Visual for chain reaction pieces. After the grid exists, it turns the Holder toward up to two
 * linked neighbours. It then adds a connector at the midpoint toward each neighbour that is not
 * already joined. objTilesRef holds the tiles this piece joined, itself included, and neighbours
 * that run later read it to avoid a duplicate connector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ChainReactionUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;

        public Transform Holder;

        public GameObject midPrefab;

        public ObjTilesRef objTilesRef;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);

            base.OnCreate();
        }

        public override void AfterGridCreated()
        {

            SetGraphic();

            base.AfterGridCreated();
        }

        private void SetGraphic()
        {

            // Linked neighbours: distinct ChainReactionUI components of balls in neighbouring
            // tiles with this MainType.
            List<ChainReactionUI> neighbers = new List<ChainReactionUI>();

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
                            if (neighbers.Contains(b.GetUI() as ChainReactionUI))
                                continue;
                            neighbers.Add(b.GetUI() as ChainReactionUI);
                        }

                    }
                }
            }

            Vector3 cur = logicBase.CurrentTile.GetWorldPosition();
            Vector3 secNeigPos = Vector3.zero;

            // Only the first two neighbours matter. The first sets secNeigPos and the second
            // replaces the own-tile default of cur.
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

            for (int i = 0; i < neighbers.Count; i++)
            {
                Vector3 curl = logicBase.CurrentTile.GetWorldPosition();
                Vector3 other = neighbers[i].logicBase.CurrentTile.GetWorldPosition();


                // Skips a neighbour whose objTilesRef already includes this tile, because that
                // neighbour made the connector between the two.
                if (neighbers[i].objTilesRef != null && neighbers[i].objTilesRef.tiles.Contains(logicBase.CurrentTile))
                    continue;

                if (i == 0)
                    secNeigPos = other;
                if (i == 1)
                    cur = other;

                // Example: own tile (0,0,0) and neighbour (1,2,0) put the connector at (0.5,1,0),
                // turned by the angle between the two positions.
                Vector3 middlePos = curl + (other - curl) * 0.5f;
                float ang = GraphicHelper.AngleBetweenVector2(other, curl);
                GameObject g = GameObject.Instantiate(midPrefab);
                g.transform.SetParent(transform);
                g.transform.position = middlePos;
                g.transform.localEulerAngles = new Vector3(0, 0, ang);
                g.SetActive(true);
                // Reset after SetParent, which keeps world scale by default, so the connector
                // takes the prefab's local scale under this piece.
                g.transform.localScale = midPrefab.transform.localScale;

                rotate.objs.Add(g);
                rotate.tiles.Add(neighbers[i].logicBase.CurrentTile);

            }

            // Added last, so objTilesRef always ends with the own tile.
            rotate.tiles.Add(logicBase.CurrentTile);
            objTilesRef = rotate;


        }

    }

}
