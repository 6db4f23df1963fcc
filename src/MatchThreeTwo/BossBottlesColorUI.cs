/*
 * Shows a large boss built from child pieces. Init sizes it with the factor 2 and gathers every
 * child whose name contains "bottle", inactive ones included. Each hit with lives at zero or more
 * takes a random bottle out of that list and throws it off screen on a curve. At zero lives the
 * item explosion also plays, unless the break effect is disabled. OnPlayobjectDestroyed, called
 * from BossBottlesColorLogic.OnHit, flies a copy of a normal cube's sprite from its tile into the
 * boss.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossBottlesColorUI : PlayObjectBaseUI
    {
        /// <summary>
        /// Shrinks by one per thrown bottle; once it is empty, hits throw nothing.
        /// </summary>
        List<GameObject> bottles = new List<GameObject>();
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite,2);
            gameObject.SetActive(true);

            // Passing true includes inactive children, so hidden bottle pieces are collected too.
            var allObs = GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allObs.Length ; i++) 
            {
                if (allObs[i].name.Contains("bottle"))
                {
                    bottles.Add(allObs[i].gameObject);
                }
            }
        }


        public override void Position(Vector3 position)
        {
            // The object is shifted half a tile right and up from the given position, with offsetZ
            // as its depth.
            float offset = Board.instance.GetTileSize() * 0.5f;
            transform.localPosition = position+new Vector3(offset,offset,offsetZ);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = transform.position;
                clone.transform.localScale = transform.lossyScale;
                clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }
            // This also holds at zero lives, so the final hit throws a bottle as well as playing
            // the explosion.
            if (objectLogic.objectLives >= 0)
            {
                CreateHitEffect();
            }

            base.OnHitEvent(data, counter);
        }

        public void CreateHitEffect()
        {
            if (bottles.Count == 0)
                return;
            int index = RandomManager.GetRandom(0, bottles.Count);
            GameObject bottlePart = bottles[index];
            // Removing the entry stops the same bottle from being thrown twice.
            bottles.RemoveAt(index);
            GameObject curveClone = Instantiate(ReferanceHandler.instance.CurveSprite);
            // World scale is read before reparenting, so the bottle keeps its on-screen size under
            // the unit-scaled curve object.
            Vector3 originScale = bottlePart.transform.lossyScale;
            bottlePart.transform.SetParent(curveClone.transform);
            bottlePart.transform.localPosition = Vector3.zero;
            bottlePart.transform.localScale = originScale;
            var spriteRender = bottlePart.GetComponent<SpriteRenderer>();
            // Adding 10 to the sorting order draws the flying bottle above the board pieces.
            spriteRender.sortingOrder += 10;
            Audio.instance.playSound("BlockBlast2-bottlehit");
            curveClone.transform.position = transform.position;
            curveClone.transform.localScale = Vector3.one;
            float randomX = 4;
            Vector3 pos = transform.position;
            pos.y = -10;
            // The x offset is 4*r - 2 with r in [0, 1.01], so about -2 to +2.04 around the boss; y
            // = -10 sends the bottle below the board.
            pos.x += randomX * Random.Range(0.0f, 1.01f) - randomX * 0.5f;
            curveClone.GetComponent<CurveLerp>().Show(pos, true);
        }

       

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic)
        {
            // Only normal cubes are flown in; a null or any other type returns without an effect.
            if (incomingObjectLogic == null || incomingObjectLogic.MainType!=PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                return;
            Vector3 pos = transform.position;
            GameObject curveClone = Instantiate(ReferanceHandler.instance.CurveSprite);
            curveClone.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            curveClone.transform.localScale = Vector3.one;
            GameObject topObj = new GameObject();
            // The 1-based SubType picks the colour sprite, so SubType 1 uses Items[0].
            Sprite targetSprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            topObj.transform.SetParent(curveClone.transform);
            // The curve object is created at the root with unit scale, so the tile-size scale is
            // multiplied by the parent canvas's world x scale to match the board's on-screen size.
            topObj.transform.localScale = GraphicHelper.GetScaleToTileSize(targetSprite) * GetComponentInParent<Canvas>().transform.lossyScale.x;
            topObj.transform.localPosition = Vector3.zero;
            topObj.SetActive(true);
            topObj.AddComponent<SpriteRenderer>().sprite = targetSprite;
            topObj.GetComponent<SpriteRenderer>().sortingOrder = 4;
            var lerper = curveClone.GetComponent<CurveLerp>();
            // The copy shrinks to half size and reaches the boss's position in 0.5 s on a flatter
            // curve.
            lerper.endScale = 0.5f;
            lerper.duration = 0.5f;
            lerper.bendMultiplyP = 0.5f;
            lerper.bendMultiplyN = 0.5f;
            lerper.Show(pos,true);
        }
    }
}
