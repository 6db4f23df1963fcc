/*
 * Chain visual. OnCreate picks a sprite by colour and sizes it. AfterGridCreated turns the Holder
 * toward linked neighbours and places a connector halfway to each one. Each piece records in
 * objTilesRef the tiles it joined, so a neighbour that runs later sees the shared link and does
 * not draw it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ChainAndLockUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;

        public Transform Holder;

        public Sprite[] sprites;

        public GameObject midPrefab;

        public ObjTilesRef objTilesRef;

        

        public override void OnCreate()
        {
            // A uses sprite 0 and is then shrunk to 0.6 of ball size. Other colours use sprite 1
            // at full size.
            MainSprite.sprite = sprites[logicBase.ColorType == BallBaseLogic.BallObjectColor.A ? 0 : 1];
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);
            if (logicBase.ColorType == BallBaseLogic.BallObjectColor.A)
            {
                MainSprite.transform.localScale *= 0.6f;
            }

            base.OnCreate();
        }

        public override void AfterGridCreated()
        {

            SetGraphic();

            base.AfterGridCreated();
        }

        private void SetGraphic()
        {

            List<ChainAndLockUI> neighbers = new List<ChainAndLockUI>();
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
                            if (neighbers.Contains(b.GetUI() as ChainAndLockUI))
                                continue;
                            neighbers.Add(b.GetUI() as ChainAndLockUI);

                        }

                    }
                }
            }

            Vector3 cur = logicBase.CurrentTile.GetWorldPosition();
            Vector3 secNeigPos = Vector3.zero;

            // The angle runs from the first neighbour to the second. The own tile fills in for a
            // missing second, and Vector3.zero for a missing first.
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

                // If the neighbour's objTilesRef lists this tile, that neighbour already drew this
                // link. A null objTilesRef means the neighbour has not run SetGraphic yet.
                if (neighbers[i].objTilesRef!=null && neighbers[i].objTilesRef.tiles.Contains(logicBase.CurrentTile))
                    continue;

                if (i == 0)
                    secNeigPos = other;
                if (i == 1)
                    cur = other;

                // Midpoint of the two tile centres. Own tile at (0,0,0) and neighbour at (2,0,0)
                // gives (1,0,0).
                Vector3 middlePos = curl + (other - curl) * 0.5f;
                float ang = GraphicHelper.AngleBetweenVector2(other, curl);
                GameObject g = GameObject.Instantiate(midPrefab);
                // SetParent keeps world scale by default, so the prefab's local scale is reapplied
                // afterwards to make the connector scale with this piece.
                g.transform.SetParent(transform);
                g.transform.position = middlePos;
                g.transform.localEulerAngles = new Vector3(0, 0, ang);
                g.SetActive(true);
                g.transform.localScale = midPrefab.transform.localScale;

                rotate.objs.Add(g);
                rotate.tiles.Add(neighbers[i].logicBase.CurrentTile);

            }

            // The own tile is added last, after every neighbour tile a connector was drawn to.
            rotate.tiles.Add(logicBase.CurrentTile);
            objTilesRef = rotate;

        }

    }

    /// <summary>
    /// Pairs the connector objects a piece created with the tiles they join.
    /// </summary>
    public class ObjTilesRef
    {
        public List<object> objs = new List<object>();
        public List<Tile> tiles = new List<Tile>();
    }
}
