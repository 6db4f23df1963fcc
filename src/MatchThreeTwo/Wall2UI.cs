/*
 * The visual side of the two-tile counting wall. It picks a dynamite sprite by sub type, sizes
 * itself to two tiles and shifts its position by half a tile. When the logic reports a consumed
 * cube, it updates the number and flies a copy of that cube's sprite from the cube's tile to the
 * counter text. When a hit lands with no lives left, it plays an explode effect, a particle and a
 * sound, then passes the hit on to the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class Wall2UI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer DynamiteSprite;
        public TextMesh Text;
        public Sprite[] DynamiteSprites;

        public override void Init()
        {
            // The index is the sub type minus one, so sub type 3 uses element 2. This runs before
            // base.Init.
            Sprite dynamiteSprite = DynamiteSprites[(int)objectLogic.SubType - 1];
            DynamiteSprite.sprite = dynamiteSprite;
            // The count text is drawn one sorting order above the dynamite so it stays on top.
            Text.GetComponent<Renderer>().sortingOrder = DynamiteSprite.sortingOrder + 1;
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 2);
            gameObject.SetActive(true);
        }

        public override void Position(Vector3 position)
        {
            // Shifts the wall half a tile right and up. For example, a tile size of 100 adds 50 on
            // x and y, while the inherited z offset is kept.
            float offset = Board.instance.GetTileSize() * .5f;
            transform.localPosition = position + new Vector3(offset, offset, offsetZ);
        }

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic, int countLeft)
        {
            StartCoroutine(OnPlayobjectDestroyedC(incomingObjectLogic, countLeft));
        }

        private IEnumerator OnPlayobjectDestroyedC(PlayObjectBaseLogic incomingObjectLogic, int countLeft)
        {
            // The number updates before the flight starts, so it drops as soon as the cube leaves.
            UpdateCount(countLeft);

            Vector3 curveSpinTo = Text.transform.position;
            GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            effect.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            effect.transform.localScale = Vector3.one;
            GameObject copy = new GameObject();
            // The cube sprite is chosen the same way, by sub type minus one.
            Sprite sprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            copy.transform.SetParent(effect.transform);
            // The copy is scaled to one tile, then multiplied by the parent canvas's world x
            // scale.
            copy.transform.localScale = GraphicHelper.GetScaleToTileSize(sprite, 1) * transform.GetComponentInParent<Canvas>().transform.lossyScale.x;
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = sprite;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 8;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.endScale = .5f;
            curveLerp.duration = 0.5f;
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = 0.5f;
            // The landing callback is empty, so nothing waits for the flight; the coroutine ends
            // one frame later.
            curveLerp.Show(curveSpinTo, true, () =>
            {
            });

            yield return null;
        }

        public void UpdateCount(int count)
        {
            Text.text = count.ToString();
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The effects play only on the hit that leaves zero lives. base.OnHitEvent runs for
            // every hit.
            if (objectLogic.objectLives == 0)
            {
                ExplodeEffect explodeEffect = ReferanceHandler.Get
                    (ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explodeEffect.gameObject.SetActive(true);
                explodeEffect.transform.position = transform.position;
                explodeEffect.transform.localScale = transform.lossyScale;
                explodeEffect.ShowEffect
                    (GetComponentInChildren<SpriteRenderer>().sprite, false);

                GameObject particle = ReferanceHandler.Get
                    (ReferanceHandler.instance.BombExplodeParticle);
                particle.transform.position = transform.position;
                particle.SetActive(true);

                Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
            }

            base.OnHitEvent(data, counter);
        }
    }
}
