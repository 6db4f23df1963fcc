/*
 * Draws the colored toaster and its toasts. Init chooses the toaster and toast sprites from the
 * piece's subtype, then sizes and places the piece. CreateToast plays the toast sound and reports
 * the objective first. It then pops the toast up, settles it, pauses, and either destroys it or
 * curves it to the objective display. A static timestamp, separate from the all-colors toaster's,
 * limits the arrival sparkle to one per half second across every colored toaster.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ToasterColorUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject toastPrefab;
        public Sprite[] ColorSprites;
        /// <summary>
        /// Shared across instances of this class only, so simultaneous arrivals show at most one
        /// sparkle every 0.5 s.
        /// </summary>
        static float lastObjectiveSparkleEffectTime = 0;
        public override void Init()
        {
            base.Init();

            // Without a tile the piece is not parented, scaled or activated.
            if (objectLogic.CurrentTile == null)
                return;

            // The two arrays are indexed differently; subtype 1, for example, reads
            // ColorSprites[0] and ToasterToast[1].
            MainSprite.sprite = ColorSprites[(int)objectLogic.SubType - 1];
            // Sets the sprite on the prefab itself, so every toast cloned later from it shows this
            // color.
            toastPrefab.GetComponentInChildren<SpriteRenderer>(true).sprite = ReferanceHandler.instance.ToasterToast[(int)objectLogic.SubType];
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            this.gameObject.SetActive(true);
        }

        public IEnumerator CreateToast(System.Func<Vector3> reduceObjectiveAction)
        {
            Audio.instance.playSound("BlockBlast2-toast", 0.05f);

            // Reporting the objective here counts it before the toast moves; with no callback, the
            // target is unused.
            Vector3 curveSpinTo = reduceObjectiveAction == null ? Vector3.zero : reduceObjectiveAction();
            GameObject clone = Instantiate(toastPrefab);
            clone.transform.SetParent(toastPrefab.transform.parent);
            clone.transform.localScale = toastPrefab.transform.localScale;
            clone.SetActive(true);

            // For tile size s, the toast starts 0.5 s above the toaster, rises to 2 s above it in
            // 0.15 s, then settles back to 1.5 s above it in 0.05 s.
            Vector3 startPosition = this.transform.position + new Vector3(0, Board.instance.GetWorldTileSize() * 0.5f, 0);
            Vector3 midPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.5f, 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1f, 0);

            float durationA = 0.15f;
            float durationB = 0.05f;

            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationA;
                normalize = normalize > 1 ? 1 : normalize;

                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }

            startTime = Time.time;
            normalize = 0;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationB;
                normalize = normalize > 1 ? 1 : normalize;

                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }

            yield return new WaitForSeconds(0.3f);

            if (reduceObjectiveAction == null)
                Destroy(clone);
            else
            {
                // Under the unit-scale curve object, using the clone's world scale as its local
                // scale keeps its visible size.
                Vector3 cloneLocalScale = clone.transform.lossyScale;
                MainAndSub mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                GameObject curveObject = Instantiate(ReferanceHandler.instance.CurveSprite);
                curveObject.transform.localScale = Vector3.one;
                curveObject.transform.position = clone.transform.position;
                clone.transform.SetParent(curveObject.transform);
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = cloneLocalScale;

                SpriteRenderer[] clonechilds = clone.GetComponentsInChildren<SpriteRenderer>(true);
                // Raises sorting by 10 so the flying toast draws over the board.
                foreach (SpriteRenderer s in clonechilds) s.sortingOrder += 10;

                CurveLerp.Add(mainAndSub, clone);
                float objectivesWidth = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
                float myWidth = curveObject.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
                CurveLerp lerp = curveObject.GetComponent<CurveLerp>();
                // Shrinks toward the objective icon; an objective width of 60 against a sprite
                // width of 120 gives an end scale of 0.5.
                lerp.endScale = objectivesWidth / myWidth;
                lerp.startScale = 1;

                System.Action effectAction = new System.Action(() =>
                {
                    if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                        return;
                    GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                    effect.transform.position = curveSpinTo;
                    effect.SetActive(true);
                    lastObjectiveSparkleEffectTime = Time.time;
                });

                // The sparkle fires at the objective when the curve finishes, unless one already
                // fired within the last 0.5 s.
                lerp.Show(curveSpinTo, true, effectAction);
            }
        }
    }
}
