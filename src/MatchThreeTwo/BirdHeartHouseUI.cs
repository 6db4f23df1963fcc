/*
 * Bird-house visual that animates a bird clone. The bird rises from the house's top edge to 1.5
 * tiles above it in 0.15 seconds and drops back to one tile in 0.05 seconds. After a 0.3-second
 * pause it flies along a curve to the objective, scaling to the objective's width. A static
 * timestamp shared by all houses limits how often the sparkle effect plays at the objective.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class BirdHeartHouseUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject birdPrefab;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shared by all instances, so birds landing within half a second of each other produce a
        /// single sparkle.
        /// </summary>
        static float lastObjectiveSparkleEffectTime = 0;
        public IEnumerator CreateBird(Vector3 objectivePosition)
        {
            var clone = Instantiate(birdPrefab);
            clone.transform.SetParent(birdPrefab.transform.parent);
            clone.transform.localScale = birdPrefab.transform.localScale;
            clone.SetActive(true);
            Vector3 startPosition = transform.position + new Vector3(0, Board.instance.GetWorldTileSize () * 0.5f ,0);
            Vector3 midPosition = startPosition + new Vector3(0 , Board.instance.GetWorldTileSize() * 1.5f , 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.0f, 0);
            float durationA = 0.15f;
            float durationB = 0.05f;
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationA;
                normalize = normalize > 1f ? 1f : normalize;
                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationB;
                normalize = normalize > 1f ? 1f : normalize;
                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }
            yield return new WaitForSeconds(0.3f);
            // A target at or near the origin means there is nowhere to fly, so the clone is
            // destroyed instead.
            bool activateCurveSpin = Vector3.Distance(objectivePosition , Vector3.zero) > 0.01f;
            if (!activateCurveSpin)
            {
                Destroy(clone);
                yield break;
            }
            GameObject temp = Instantiate(ReferanceHandler.instance.CurveSprite);
            temp.transform.position = clone.transform.position;
            temp.transform.localScale = Vector3.one;
            // The bird is reparented under the curve object so it moves with it. Its scale comes
            // from the prefab's world scale because the new parent has unit scale.
            clone.transform.SetParent(temp.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = birdPrefab.transform.lossyScale;
            clone.SetActive(true);

            float objectiveWidth = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
            float currentWidth = temp.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
            var lerp = temp.GetComponent<CurveLerp>();
            // The end scale makes the bird's width match the objective's; for example, objective
            // width 0.5 and bird width 1 give 0.5.
            lerp.endScale = objectiveWidth / currentWidth;
            lerp.startScale = 1;
            lerp.rotationSpeed = 0;
            Action action = () => 
            {
                // Skips the sparkle if another one played less than 0.5 seconds ago.
                if(Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                {
                    return;
                }
                var effect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                effect.transform.position = objectivePosition;
                effect.SetActive(true);
                lastObjectiveSparkleEffectTime = Time.time;
            };
            lerp.Show(objectivePosition, true, action);
        }
    }

}
