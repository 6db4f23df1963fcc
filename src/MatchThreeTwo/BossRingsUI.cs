/*
 * Shows the four rings of the rings boss and removes one for each colour hit. colorOrder and
 * ringsOrder are matched by index, and entries are removed from both together so they stay
 * aligned. After a ring shakes and hides, the rings behind it slide forward one slot over 0.1
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayObjectColor = MatchThreeTwo.PlayObjectBaseLogic.PlayObjectColor;

namespace MatchThreeTwo
{
    public class BossRingsUI : PlayObjectBaseUI
    {
        public GameObject BlueRing;
        public GameObject GreenRing;
        public GameObject YellowRing;
        public GameObject RedRing;
        List<GameObject> ringsOrder;
        /// <summary>
        /// Matched by index with ringsOrder: B to RedRing, A to YellowRing, D to GreenRing, C to
        /// BlueRing.
        /// </summary>
        List<PlayObjectColor> colorOrder = new List<PlayObjectColor>(){PlayObjectColor.B,PlayObjectColor.A,PlayObjectColor.D,PlayObjectColor.C};
        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 2);
            gameObject.SetActive(true);

            // Built in Init because the ring fields are assigned on the instantiated prefab.
            ringsOrder = new List<GameObject>(){RedRing,YellowRing,GreenRing,BlueRing};
        }

        public override void Position(Vector3 position)
        {
            //By default we mantain the last position.
            float halfTile = Board.instance.GetTileSize() * 0.5f;
            transform.localPosition = position + new Vector3(halfTile, halfTile, offsetZ);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0  && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect explodeObjectClone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explodeObjectClone.gameObject.SetActive(true);
                explodeObjectClone.transform.position = transform.position;
                explodeObjectClone.transform.localScale = transform.lossyScale;
                explodeObjectClone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }


            base.OnHitEvent(data, counter);
        }


        public IEnumerator OnHitByColor(PlayObjectColor color, CounterByReferance counter)
        {
            // Colours already removed are ignored.
            if(!colorOrder.Contains(color))
            {
                yield break;
            }

            // Held only through the shake and hide; the slide afterwards is not waited on.
            counter.counter++;



            int index = colorOrder.IndexOf(color);

            GameObject ring = ringsOrder[index];
            Animator animator = ring.GetComponent<Animator>();

            animator.Play("Shake3");
            yield return new WaitForSeconds(0.4f);
            ring.SetActive(false);

            counter.counter--;
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.1f;

            Dictionary<GameObject, Vector3> startPositions = new Dictionary<GameObject, Vector3>();
            Dictionary<GameObject, Vector3> endPositions = new Dictionary<GameObject, Vector3>();
            bool disable = true;
            // Active rings before the hidden one leave the flag true. At the hidden ring it turns
            // false, and every later ring moves to the position of the ring before it. With Yellow
            // hit, Green moves to Yellow's spot and Blue to Green's.
            for (int i = 0 ;i<ringsOrder.Count;i++)
            {
                if(disable)
                {
                    disable = ringsOrder[i].activeSelf;
                }else
	            {
                    startPositions.Add(ringsOrder[i],ringsOrder[i].transform.localPosition);
                    endPositions.Add(ringsOrder[i],ringsOrder[i-1].transform.localPosition);
                }
            }


            // Removal comes after the slide targets are computed, because the hidden ring's
            // position is the first target.
            ringsOrder.Remove(ring);
            colorOrder.Remove(color);
            // When the last ring in order was hit, nothing slides.
            if(startPositions.Count == 0)
            {
                yield break;
            }

            while(normalize<1f)
            {
                normalize = (Time.time - startTime) / duration;
                // Capped at 1 so the final frame lands exactly on the end positions.
                normalize = normalize > 1f ? 1f : normalize;
                foreach(GameObject go in startPositions.Keys)
                {
                    go.transform.localPosition = Vector3.Lerp(startPositions[go], endPositions[go], normalize);
                }
                
                yield return null;
            }
        }


    }
}
