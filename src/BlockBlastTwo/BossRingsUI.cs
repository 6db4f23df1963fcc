/*
 * Draws a boss built from four rings and, on OnHitByColor, removes the ring tied to that color and
 * slides the rings behind it forward into the gap. Init parents the view to the board, scales it
 * to twice the tile size and builds ringsOrder. ringsOrder stays index-aligned with colorOrder, so
 * the color at index i picks the ring at index i. Each hit removes one entry from both lists
 * together. OnHitEvent adds a spin-fall break effect on the last life before the base handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class BossRingsUI : PlayObjectBaseUI
    {
        public GameObject BlueRing;
        public GameObject GreenRing;
        public GameObject YellowRing;
        public GameObject RedRing;
        private List<GameObject> ringsOrder;

        /// <summary>
        /// Maps colors to rings by index: B picks Red, A picks Yellow, D picks Green and C picks
        /// Blue. A color stops matching once its ring has been removed.
        /// </summary>
        private List<PlayObjectBaseLogic.PlayObjectColor> colorOrder = new List<PlayObjectBaseLogic.PlayObjectColor>()
        { 
            PlayObjectBaseLogic.PlayObjectColor.B,
            PlayObjectBaseLogic.PlayObjectColor.A, 
            PlayObjectBaseLogic.PlayObjectColor.D,
            PlayObjectBaseLogic.PlayObjectColor.C
        };

        public override void Init()
        {
            base.Init();
            // Passing false keeps local coordinates, so the localPosition set in Position is
            // relative to the board parent.
            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, sizeMultiplyVal: 2);

            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);

            gameObject.SetActive(true);

            // Built here, not as a field initializer, because it reads the serialized ring fields.
            // Its order must match colorOrder.
            ringsOrder = new List<GameObject>() {RedRing,YellowRing,GreenRing,BlueRing};
        }



        public override void Position(Vector3 position)
        {
            // Shifts the object half a tile right and up from the given position. With tile size
            // 1, it sits at position + (0.5, 0.5, offsetZ).
            float tileSize = Board.instance.GetTileSize() * 0.5f;
            transform.localPosition = position + new Vector3(tileSize, tileSize, offsetZ);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The break effect plays only on the final hit, and only when the logic has not
            // disabled it. The base handling runs in every case.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);              
            }
            base.OnHitEvent(data, counter);
        }

        public IEnumerator OnHitByColor(PlayObjectBaseLogic.PlayObjectColor color,CounterByReferance counter)
        {

            // A color with no ring left ends the coroutine without touching the counter.
            if (!colorOrder.Contains(color))
            {
                yield break;
            }

            // The counter is held only while the ring shakes and is hidden. It is released before
            // the 0.1 s slide starts.
            counter.counter++;
            int collectionSpot = colorOrder.IndexOf(color);
            GameObject linkDie = ringsOrder[collectionSpot];

            linkDie.GetComponent<Animator>().Play("Shake3");
            yield return new WaitForSeconds(0.4f);
            linkDie.SetActive(false);
            counter.counter--;

            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.1f;
            Dictionary<GameObject,Vector3> startPositions = new Dictionary<GameObject, Vector3>();
            Dictionary<GameObject, Vector3> endPositions = new Dictionary<GameObject, Vector3>(); 
    
            bool disable = true;
            // disable stays true while rings are active and turns false at the first inactive
            // ring, which is the one just hidden. Each later ring then moves to the position of
            // the ring before it. Example with [Red, Yellow, Green, Blue] and Yellow hit: Green
            // moves to Yellow's spot and Blue moves to Green's.
            for (int i = 0; i < ringsOrder.Count; i++)
            {
                if (disable)
                {
                    disable = ringsOrder[i].activeSelf;
                }
                else
                {
                    startPositions.Add(ringsOrder[i], ringsOrder[i].transform.localPosition);
                    endPositions.Add(ringsOrder[i], ringsOrder[i-1].transform.localPosition);
                }
            }
            

            // Removal must wait until after the loop, because the loop needs the hidden ring as a
            // slide target.
            ringsOrder.Remove(linkDie);
            colorOrder.Remove(color);

            // If the hit ring was last in line, nothing behind it needs to move.
            if (startPositions.Count == 0) yield break;            
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                // Clamping to 1 makes the final frame land exactly on the target positions.
                normalize = normalize > 1 ? 1 : normalize;

                foreach (GameObject g in startPositions.Keys)
                {
                    g.transform.localPosition = Vector3.Lerp(startPositions[g],endPositions[g], normalize);
                }
                yield return null;
            }
        }
    }
}
