/*
 * Draws a straight line of one to three jar tiles and the jars flying off it. Position sorts the
 * logic's CurrentTiles in place by ascending Y, so the logic class sees the same order. It then
 * picks an end, middle or single piece for each tile, places it, and records which piece belongs
 * to which tile. TakeHit looks up the hit tile's piece, detaches its "jar" child into a
 * curve-animated container and flings it downward. ShowExplosion plays one explode effect per
 * tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace MatchThreeTwo
{
public class JarLineBoxesUI : PlayObjectBaseUI
{
    public SpriteRenderer MainSprite;


    public SpriteRenderer HorizontalLeft;
    public SpriteRenderer HorizontalRight;
    public SpriteRenderer HorizontalMiddle;
    public SpriteRenderer VerticalUp;
    public SpriteRenderer VerticalDown;
    public SpriteRenderer VerticalMiddle;
    public SpriteRenderer One;

    /// <summary>
    /// Maps each tile to its visual piece. It is filled by Position and read by TakeHit, so
    /// Position must run before any hit.
    /// </summary>
    private Dictionary<Tile, Transform> tilePartsDic = new Dictionary<Tile, Transform>();

    
    public override void Init()
    {
        base.Init();
        this.transform.SetParent(Board.instance.BoardParent, false);
        this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
        gameObject.SetActive(true);
    }

    public override void Position(Vector3 position)
    {
        base.Position(position);

        // A bubble sort by Y that swaps neighbouring tiles until a full pass makes no swap. For
        // example, Y values 2, 0, 1 become 0, 1, 2.
        bool changedOrder = false;
        do
        {
            changedOrder = false;
            for (int i = objectLogic.CurrentTiles.Count - 1; i >= 1; i--)
            {
                Tile tile = objectLogic.CurrentTiles[i];
                Tile lastTile = objectLogic.CurrentTiles[i - 1];
                if (tile.GetY() < lastTile.GetY())
                {
                    changedOrder = true;
                    objectLogic.CurrentTiles[i - 1] = tile;
                    objectLogic.CurrentTiles[i] = lastTile;
                }
            }
        }
        while (changedOrder);

        int tilesCount = objectLogic.CurrentTiles.Count;
        // The line counts as vertical when the first two sorted tiles share X. A single tile
        // counts as not vertical, but the One piece overrides that choice.
        bool isVertical = tilesCount > 1 && objectLogic.CurrentTiles[0].GetX() == objectLogic.CurrentTiles[1].GetX();
        Vector3[] positions = new Vector3[tilesCount];
        Transform[] parts = new Transform[tilesCount];
        for (int i = 0; i < tilesCount; i++)
        {
            positions[i] = GraphicHelper.GetPositionInBoardWorld(objectLogic.CurrentTiles[i].GetX(), objectLogic.CurrentTiles[i].GetY());

            // For vertical lines, two tiles take Down and Up, and three take Down, Middle and Up.
            // Horizontal lines use Left, Middle and Right in the same way. A fourth tile would get
            // no piece.
            if (i == 0 && isVertical)
            {
                parts[i] = VerticalDown.transform;
            }
            if (i == 1 && isVertical)
            {
                parts[i] = i == tilesCount - 1 ? VerticalUp.transform : VerticalMiddle.transform;
            }
            if (i == 2 && isVertical)
            {
                parts[i] = VerticalUp.transform;
            }

            if (i == 0 && !isVertical)
            {
                parts[i] = HorizontalLeft.transform;
            }
            if (i == 1 && !isVertical)
            {
                parts[i] = i == tilesCount - 1 ? HorizontalRight.transform : HorizontalMiddle.transform;
            }
            if (i == 2 && !isVertical)
            {
                parts[i] = HorizontalRight.transform;
            }

            if (tilesCount == 1)
            {
                parts[i] = One.transform;
            }
        }


        for (int i = 0; i < tilesCount; i++)
        {
            parts[i].transform.position = positions[i];
            parts[i].gameObject.SetActive(true);
            // Dictionary.Add throws on a key that is already present, so each tile can be
            // registered only once for this UI.
            tilePartsDic.Add(objectLogic.CurrentTiles[i], parts[i]);
        }


    }

    public void TakeHit(Tile tile)
    {
         // The hit tile must be a key from Position, and its piece needs a child named "jar".
         SpriteRenderer spr = tilePartsDic[tile].Find("jar").GetComponent<SpriteRenderer>();
        spr.sortingOrder = 10;
        GameObject pooledObj = spr.gameObject;
        Vector3 localScale = pooledObj.transform.lossyScale;
        GameObject container = Instantiate(ReferanceHandler.instance.CurveSprite);
        container.transform.position = pooledObj.transform.position;
        container.transform.localScale = Vector3.one;
        // The container is unparented and has unit scale, so applying the old lossyScale as the
        // local scale keeps the jar the same size after reparenting.
        pooledObj.transform.SetParent(container.transform);
        pooledObj.transform.localScale = localScale;
        pooledObj.transform.localPosition = Vector3.zero;
        pooledObj.SetActive(true);
        float spread = 4;
        Vector3 target = this.transform.position;
        target.y = -10;
        // The float Range includes its maximum here, so the offset falls between −2 and about
        // +2.04 around the jar's x.
        target.x = target.x + spread * (UnityEngine.Random.Range(0f,1.01f)) - spread * .5f;
        container.GetComponent<CurveLerp>().Show(target, true, null);
        Audio.instance.playSound("BlockBlast2-glasshit", .05f);
    }

    public void ShowExplosion()
    {
        for (int i = 0; i < objectLogic.CurrentTiles.Count; i++){
            ExplodeEffect ee = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            ee.gameObject.SetActive(true);
            ee.transform.position = GraphicHelper.GetPositionInBoardWorld(objectLogic.CurrentTiles[i].GetX(), objectLogic.CurrentTiles[i].GetY());
            ee.transform.localScale = this.transform.lossyScale;
            // Every effect uses the first child sprite found and the whole object's scale, not the
            // scale of each piece.
            ee.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
        }
    }
}
}
