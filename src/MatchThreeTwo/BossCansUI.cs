/*
 * Draws a two-tile boss made of bottle sprites and animates a bottle or a cube each time it is
 * hit. Init collects the bottle children in name order, one per starting life. OnHitEvent plays
 * the break effect at zero lives and then throws one bottle off through CreateHitEffect.
 * CreateHitEffect takes bottles from the end of the list as lives fall. OnPlayobjectDestroyed,
 * which the logic side calls, flies a copy of a destroyed normal cube's sprite from its tile to
 * the boss.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossCansUI : PlayObjectBaseUI
    {
        /// <summary>
        /// Bottles still attached to the boss, in order bottle1, bottle2, and so on;
        /// CreateHitEffect removes entries, so its count shrinks with each hit.
        /// </summary>
        List<GameObject> bottles = new List<GameObject> { };


        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            // Scales the first child sprite to span two tiles.
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 2);
            gameObject.SetActive(true);

            // The true argument includes inactive children, so bottles hidden in the prefab are
            // still found.
            Transform[] allTransforms = GetComponentsInChildren<Transform>(true);
            // Looks for children named "bottle1" up to "bottleN", where N is objectLives at this
            // moment; a missing name is skipped, so the list can be shorter than N.
            for (int i = 1; i <= objectLogic.objectLives; i++)
            {
                for (int j = 0; j < allTransforms.Length; j++)
                {
                    if(allTransforms[j].name.Equals("bottle"+i))
                    {
                        bottles.Add(allTransforms[j].gameObject);
                        break;
                    }
                }
            }

        }

        public override void Position(Vector3 position)
        {
            //By default we mantain the last position.
            float halfTile = Board.instance.GetTileSize() * 0.5f;
            // For position (0,0,z) and a tile size of 1 the object sits at (0.5, 0.5, offsetZ).
            transform.localPosition = position + new Vector3(halfTile, halfTile, offsetZ);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The explosion uses the boss's own sprite and world scale, and only plays when lives
            // reach exactly zero and the break effect is enabled.
            if (objectLogic.objectLives == 0  && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect explodeObjectClone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explodeObjectClone.gameObject.SetActive(true);
                explodeObjectClone.transform.position = transform.position;
                explodeObjectClone.transform.localScale = transform.lossyScale;
                explodeObjectClone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);

            }


            // Runs on every hit that leaves lives at zero or above, including the final one.
            if (objectLogic.objectLives >= 0)
            {
                CreateHitEffect();
            }
            base.OnHitEvent(data, counter);
        }

        public void CreateHitEffect()
        {
            // Once every bottle is gone, a hit produces no flying bottle.
            if (bottles.Count == 0)
            {
                return;
            }
            // The index is the current objectLives, so bottles come off from the end; with 2 lives
            // left the third entry is taken and removed.
            GameObject BottleClone = bottles[objectLogic.objectLives];
            bottles.RemoveAt(objectLogic.objectLives);

            //Create Bottle
            GameObject curveObjectClone = Instantiate(ReferanceHandler.instance.CurveSprite);
            Vector3 bottleScale = BottleClone.transform.lossyScale;
            // The bottle's world scale is saved first and reapplied as its local scale under the
            // new curve object, so it keeps its size after reparenting.
            BottleClone.transform.SetParent(curveObjectClone.transform);
            BottleClone.transform.localPosition = Vector3.zero;
            BottleClone.transform.localScale = bottleScale;
            var bottleSprite = BottleClone.GetComponent<SpriteRenderer>();
            // Adding 10 to the sorting order draws the falling bottle above the board.
            bottleSprite.sortingOrder = bottleSprite.sortingOrder + 10;

            Audio.instance.playSound("BlockBlast2-bottlehit");
            //Final transform
            curveObjectClone.transform.position = transform.position;
            curveObjectClone.transform.localScale = Vector3.one;


            //lerp attributes
            float offset = 4;
            Vector3 endPosition = transform.position;
            endPosition.y = -10;
            // With offset 4, a random value r in [0, 1.01] gives an x shift of 4r - 2, from -2 to
            // about +2.04; r = 0.5 lands straight below the boss at y = -10.
            endPosition.x += offset*Random.Range(0f,1.01f)-offset*0.5f;


            curveObjectClone.GetComponent<CurveLerp>().Show(endPosition, true);
        }


        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic)
        {
            // Null input and any object that is not a normal cube produce no animation.
            if (incomingObjectLogic == null) { return; }

            if (incomingObjectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE) { return; }


            Vector3 startingPos = transform.position;
            GameObject curveObjectClone = Instantiate(ReferanceHandler.instance.CurveSprite);
            curveObjectClone.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            curveObjectClone.transform.localScale = Vector3.one;

            GameObject cubeObjectClone = new GameObject();
            // Item sprites are indexed by the sub type's integer value minus one.
            Sprite itemSprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            cubeObjectClone.transform.SetParent(curveObjectClone.transform);
            // One tile's scale, multiplied by the x scale of the parent canvas.
            cubeObjectClone.transform.localScale = GraphicHelper.GetScaleToTileSize(itemSprite, 1)*GetComponentInParent<Canvas>().transform.lossyScale.x;
            cubeObjectClone.transform.localPosition = Vector3.zero;
            cubeObjectClone.SetActive(true);
            cubeObjectClone.AddComponent<SpriteRenderer>().sprite = itemSprite;
            cubeObjectClone.GetComponent<SpriteRenderer>().sortingOrder = 4;

            CurveLerp curveLerp = curveObjectClone.GetComponent<CurveLerp>();

            curveLerp.endScale = 0.5f;
            curveLerp.duration = 0.5f;
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = 0.5f;


            // The curve starts at the destroyed cube's tile and ends at the boss, shrinking to
            // half scale over 0.5 seconds.
            curveLerp.Show(startingPos, true);
        }
    }
}
