/*
 * Animates boss A. It plays random idle clips, shows remaining lives through a sprite mask over a
 * fill bar, fires a projectile at a tile when the logic casts, and pulls destroyed normal cubes
 * into itself. Init saves the mask's sprite width and x scale and then zeroes the x scale;
 * SetHealthBar later widens the mask from those saved values as lives fall from 15. DoMagic keeps
 * the shared counter raised from the start of the attack until the projectile's arrival callback
 * has run the logic's action.
 */
using UnityEngine;
using System;
using System.Collections;

namespace BlockBlastTwo
{
	public class BossCharacterAUI : PlayObjectBaseUI
	{
        private Animator mator;

        public Transform firePos;
        public SpriteRenderer FillBar;
        public SpriteMask Mask;
        private float maskXSize;
        private float maskXScale;

        public override void Init()
		{
			base.Init();
			transform.SetParent (Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize (GetComponentInChildren<SpriteRenderer> ().sprite, 2f);
			BreakEffect.instance.Cache (GetComponentInChildren<SpriteRenderer>().sprite);
			gameObject.SetActive(true);

            // An Animator must exist among the children. The first idle clip starts after a random
            // 0.5 to 15 seconds.
            mator = GetComponentInChildren<Animator>();
            mator.StopPlayback();
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(0.5f, 15f), 0));

            // Width and scale are saved before the scale is zeroed, because SetHealthBar scales
            // from the saved value.
            maskXSize = Mask.sprite.bounds.size.x;
            maskXScale = Mask.transform.localScale.x;
            Mask.transform.localScale = new Vector3(0f, Mask.transform.localScale.y, 0f);
        }
		
		public override void Position(Vector3 position)
		{
			float num = Board.instance.GetTileSize() * 0.5f;
			transform.localPosition = position + new Vector3(num, num, offsetZ);
		}

		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				BreakEffect.instance.transform.position = transform.position;
				BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
			}
			if(objectLogic.objectLives >= 0)
            {
                // Lives divided by 15 give the fill fraction; for example, 9 lives give 0.6.
                SetHealthBar(objectLogic.objectLives / 15f);
            }
			base.OnHitEvent(data, counter);
		}

        public IEnumerator DoMagic(CounterByReferance counter, Tile tile, Action action)
        {
            // The counter is raised before the first wait, so it covers both the windup and the
            // flight. The arrival callback lowers it again after running the action.
            counter.counter++;
            mator.Play("BossCharacterAAttack");
            yield return new WaitForSeconds(0.5f);
            Audio.instance.playSound("BlockBlast2-cubechange", 0.05f);
            // The projectile leaves from firePos and curves onto the tile in 0.6 seconds. Its
            // trail is cleared after activation so that it starts at firePos.
            GameObject effectClone = ReferanceHandler.Get(ReferanceHandler.instance.BossProjectileTrail);
            effectClone.transform.position = firePos.transform.position;
            CurveLerp lerp = effectClone.GetComponent<CurveLerp>();
            lerp.bendMultiplyP = 0.5f;
            lerp.bendMultiplyN = -1f;
            lerp.duration = 0.6f;
            lerp.Show(tile.GetPosition(), false, () => { action(); counter.counter--; });
            effectClone.SetActive(true);
            TrailRenderer trail = effectClone.GetComponent<TrailRenderer>();
            trail.Clear();
        }

        private IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);
            // The index is redrawn until it differs from the previous one, so the same idle clip
            // never plays twice in a row. The first call passes 0.
            int animIndex = lastAnimIndex;
            while (animIndex == lastAnimIndex)
            {
                animIndex = RandomManager.GetRandom(1, 3);
            }

            string animName = "BossCharacterAIdle" + animIndex;

            float animDuration = 0f;
            // Clip length is looked up by name; if no clip matches, the wait is zero.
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

            // Each run starts the next one after 5 to 15 seconds, so the chain continues for as
            // long as this object runs coroutines.
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(5f, 15f), animIndex));
        }

        private void SetHealthBar(float fillPrecent)
        {
            float resultMin = 0f;
            float resultMax = 1f;
            float newRange = resultMax - resultMin;

            //outside 1-0 percent is not valid, incoming input is overly.
            fillPrecent = fillPrecent > 1f ? 1f : fillPrecent;
            fillPrecent = fillPrecent < 0f ? 0f : fillPrecent;

            //NC(((NMI - NMA) * (RMax - RMin)) / (OMax - OMin)) + RMin
            Mask.transform.localPosition = new Vector3(-(maskXSize * 0.5f) + ((maskXSize * 0.5f)  * (((1f - fillPrecent) * newRange) + resultMin)), 0f, 0f);
            // With newRange 1 and resultMin 0, the mask's x scale is maskXScale * (1 - f), and its
            // x position, set just above, is -w/2 + w/2 * (1 - f) for sprite width w. Full lives
            // give scale 0 at -w/2; 6 lives (f = 0.4) give 0.6 of the saved scale at x = -0.2w.
            Mask.transform.localScale = new Vector3(maskXScale * ((1f - fillPrecent) * newRange) + resultMin, Mask.transform.localScale.y, 0f);
        }

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic)
        {
            if (incomingObjectLogic == null || incomingObjectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
            {
                return;
            }

            Vector3 destination = transform.position;

            // A copy of the destroyed cube's sprite flies from its tile to the boss over 0.5
            // seconds.
            GameObject go = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            go.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            go.transform.localScale = Vector3.one;
            GameObject child = new GameObject();
            // Items is indexed by SubType minus one.
            Sprite childSprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            child.transform.SetParent(go.transform);
            child.transform.localScale = GraphicHelper.GetScaleToTileSize(childSprite, 1f) * GetComponentInParent<Canvas>().transform.lossyScale.x;
            child.transform.localPosition = Vector3.zero;
            child.SetActive(true);
            SpriteRenderer childSpriteRenderer = child.AddComponent<SpriteRenderer>();
            childSpriteRenderer.sprite = childSprite;
            child.GetComponent<SpriteRenderer>().sortingOrder = 4;

            CurveLerp curve = go.GetComponent<CurveLerp>();
            curve.endScale = 0.5f;
            curve.duration = 0.5f;
            curve.bendMultiplyP = 0.5f;
            curve.bendMultiplyN = 0.5f;

            curve.Show(destination);
        }
    }
}
