/*
 * Animates the second boss character: idle clips on a random timer, an attack that fires a
 * projectile at a tile, and a health bar driven by a sprite mask. DoMagic and
 * OnPlayobjectDestroyed are called from BossCharacterBLogic. OnHitEvent updates the bar from
 * objectLives out of 15. The mask covers the lost part of the bar and starts at zero width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossCharacterBUI : PlayObjectBaseUI
    {
        Animator mator;
        public Transform firePos;
        public SpriteRenderer FillBar;
        public SpriteMask Mask;
        float maskXSize;
        float maskXScale;
        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 2);
            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
            mator.StopPlayback();
            // The first idle animation starts after a random 0.5 to 5 seconds.
            StartCoroutine(IdleAnimationsLoop(Random.Range(0.5f, 5f), 0));
            
            //setup healthbar
            maskXSize = Mask.sprite.bounds.size.x;
            maskXScale = Mask.transform.localScale.x;
            // A zero x scale hides the mask, so the bar starts full.
            Mask.transform.localScale = new Vector3(0, Mask.transform.localScale.y, 0);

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


            if (objectLogic.objectLives >= 0)
            {
                // Lives are divided by 15; 6 lives gives a fill of 0.4.
                SetHealthBar(((float)objectLogic.objectLives)/15f);
            }
            base.OnHitEvent(data, counter);
        }


        public IEnumerator DoMagic(CounterByReferance counter,Tile tile,System.Action action)
        {
            // Raised before the one-second attack wind-up and lowered only when the projectile
            // lands and the action has run.
            counter.counter++;
            mator.Play("attack");
            yield return new WaitForSeconds(1f);

            //Create Smoke Fx
            Audio.instance.playSound("BlockBlast2-cubechange");
            GameObject effectClone = ReferanceHandler.Get(ReferanceHandler.instance.BossProjectileTrail);
            effectClone.transform.position = firePos.transform.position;
            
            CurveLerp lerp = effectClone.GetComponent<CurveLerp>();
            lerp.bendMultiplyP = 0.5f;
            lerp.bendMultiplyN = -1;
            lerp.duration = 0.6f;

            // The spaceship replacement runs only on arrival at the tile.
            lerp.Show(tile.GetPosition(), false,()=>{
                action();
                counter.counter--;
            });

            effectClone.SetActive(true);
            TrailRenderer trail = effectClone.GetComponent<TrailRenderer>();
            // Clearing the trail stops a pooled effect from drawing a streak from its last
            // position.
            trail.Clear();
            yield return new WaitForSeconds(1f);
            // One second after firing, the animator switches to the "empty" state.
            mator.Play("empty");
        }


        IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);
            int animIndex = lastAnimIndex;
            while (animIndex == lastAnimIndex)
            {
                // The integer Random.Range excludes its upper bound, so this yields 1 or 2;
                // together with the loop condition the idle clips alternate after the first one.
                animIndex = Random.Range(1, 3);
            }
            string animName = "idle" + animIndex;
            float animDuration = 0f;
            foreach (AnimationClip clip in mator.runtimeAnimatorController.animationClips)
            {
                if (clip.name.Equals(animName))
                {
                    animDuration = clip.length;
                    break;
                }
            }

            mator.Play(animName);
            yield return new WaitForSeconds(animDuration);
            mator.StopPlayback();
            // Restarts itself with a 5 to 10 second delay.
            StartCoroutine(IdleAnimationsLoop(Random.Range(5f, 10f), animIndex));
        }

        void SetHealthBar(float fillPrecent)
        {
            var min = 0f;
            var max = 1f;
            var range = max - min;

            fillPrecent = fillPrecent > 1 ? 1 : fillPrecent;
            fillPrecent = fillPrecent < 0 ? 0 : fillPrecent;

            // At fill 1 the mask has zero width at -maskXSize/2; at fill 0 it spans maskXScale
            // centred at 0; 0.4 gives scale 0.6 times maskXScale at x = -0.2 times maskXSize.
            Mask.transform.localPosition = new Vector3(-maskXSize*0.5f+maskXSize*0.5f*((1-fillPrecent)*range+min),0,0);
            Mask.transform.localScale = new Vector3(maskXScale*((1-fillPrecent)*range+min), Mask.transform.localScale.y,0);
        }

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic)
        {
            if (incomingObjectLogic == null) { return; }

            // Only normal cubes get a flying sprite.
            if (incomingObjectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE) { return; }


            Vector3 startingPos = transform.position;
            GameObject curveObjectClone = Instantiate(ReferanceHandler.instance.CurveSprite);
            curveObjectClone.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            curveObjectClone.transform.localScale = Vector3.one;

            GameObject cubeObjectClone = new GameObject();
            Sprite itemSprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            cubeObjectClone.transform.SetParent(curveObjectClone.transform);
            cubeObjectClone.transform.localScale = GraphicHelper.GetScaleToTileSize(itemSprite, 1) * GetComponentInParent<Canvas>().transform.lossyScale.x;
            cubeObjectClone.transform.localPosition = Vector3.zero;
            cubeObjectClone.SetActive(true);
            cubeObjectClone.AddComponent<SpriteRenderer>().sprite = itemSprite;
            cubeObjectClone.GetComponent<SpriteRenderer>().sortingOrder = 4;

            CurveLerp curveLerp = curveObjectClone.GetComponent<CurveLerp>();

            curveLerp.endScale = 0.5f;
            curveLerp.duration = 0.5f;
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = 0.5f;


            // Flies from the cube's tile to this boss, ending at half scale after 0.5 seconds.
            curveLerp.Show(startingPos, true);
        }
    }
}
