/*
 * Shows a rocket whose sprite follows its orientation. On the hit that ends its lives, it raises
 * the shared counter and hands that counter to a pooled vertical or horizontal rocket effect. It
 * then hides itself, plays the rocket sound and destructs. When the effect is disabled, hits go
 * straight to the base handling instead. The creation and move-to-center events from the logic
 * each start a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace BlockBlastTwo {
    public class MissleUI : PlayObjectBaseUI {
        public SpriteRenderer MainSprite;

        bool disableEffect;

        public override void Init() {
            base.Init();

            objectLogic.OnShowCreationEffectEvent += (CounterByReferance counter) =>
            {
                StartCoroutine(OnShowCreationEffectEventC(counter));
            };
            objectLogic.OnMoveToCenterEvent += (Vector3 center, CounterByReferance counter) =>
            {
                StartCoroutine(OnMoveToCenterEventC(center, counter));
            };

            MainSprite.sprite = objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ? ReferanceHandler.instance.RocketHorzFull : ReferanceHandler.instance.RocketVertFull;
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            gameObject.SetActive(true);
        }

        public override void OnDestroySelfDisableEffect(bool force, bool disableEvents) {
            disableEffect = true;
            base.OnDestroySelfDisableEffect(force, disableEvents);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter) {
            // Only this path reaches base.OnHitEvent; a normal hit that leaves lives does nothing
            // here.
            if (disableEffect) {
                base.OnHitEvent(data, counter);
                return;
            }

            if (objectLogic.objectLives == 0) {
                // Raised before the effect receives the counter, which the effect then holds.
                counter.counter++;

                GameObject effect = objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL ? ReferanceHandler.Get(ReferanceHandler.instance.VerticalRocketEffect) : ReferanceHandler.Get(ReferanceHandler.instance.HorizontalRocketEffect);
                effect.transform.position = transform.position;
                effect.SetActive(true);
                effect.GetComponent<RocketEffect>().Counter = counter;

                gameObject.SetActive(false);

                Audio.instance.playSound("BlockBlast-Rocket", 0.05f);

                Destruct();
            }
        }

        IEnumerator OnShowCreationEffectEventC(CounterByReferance counter) {
            counter.counter++;
            int order = MainSprite.sortingOrder;
            // Lifts the rocket to sorting order 4 for creationEffectDuration, then restores the
            // saved order; the counter stays raised for exactly that time.
            MainSprite.sortingOrder = 4;
            yield return new WaitForSeconds(creationEffectDuration);
            MainSprite.sortingOrder = order;
            counter.counter--;
        }

    }
}
