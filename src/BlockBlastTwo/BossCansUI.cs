/*
 * Draws the can boss and removes one numbered bottle per hit, throwing it off the board on a
 * curve, while destroyed normal cubes fly into it. Init must run after the logic has set its
 * lives, because it collects one child per life, named bottle1 to bottleN, in that order.
 * CreateHitEffect then takes the bottle whose list index equals the lives left. The bottle removed
 * therefore follows the countdown rather than being random.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BlockBlastTwo
{
	public class BossCansUI : PlayObjectBaseUI
	{
        List<GameObject> bottles = new List<GameObject>();

        public override void Init()
		{
			base.Init();
			transform.SetParent(Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 2f);
			BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);
			gameObject.SetActive(true);

            Transform[] transforms = GetComponentsInChildren<Transform>(true);
            // With 14 lives this looks for bottle1 through bottle14. A name that is not found is
            // skipped, which leaves the list shorter than the lives count.
            for(int i = 1; i <= objectLogic.objectLives; i++)
            {
                for(int ii = 0; ii < transforms.Length; ii++)
                {
                    // Equals is used rather than Contains, so bottle1 does not also match bottle10
                    // to bottle14.
                    if(transforms[ii].name.Equals("bottle" + i))
                    {
                        bottles.Add(transforms[ii].gameObject);
                        // Only the first child with each name is taken.
                        break;
                    }
                }
            }
        }

		public override void Position(Vector3 position)
		{
			float num = Board.instance.GetTileSize() * 0.5f;
			transform.localPosition = position + new Vector3(num, num, offsetZ);
		}

		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			// The break effect plays only when lives are at zero and the logic has not disabled
			// it.
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				BreakEffect.instance.transform.position = transform.position;
				BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
			}
			if(objectLogic.objectLives >= 0)
            {
                CreateHitEffect();
            }
			base.OnHitEvent(data, counter);
		}

        public void CreateHitEffect()
        {
            if (bottles.Count == 0)
            {
                return;
            }

            // The index is the current lives value. If lives have already dropped to 13 on the
            // first hit, index 13 is bottle14, the last entry, and each later hit again takes the
            // last remaining entry.
            GameObject bottle = bottles[objectLogic.objectLives];
            bottles.RemoveAt(objectLogic.objectLives);

            GameObject go = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            // World scale is saved before reparenting and restored as the local scale, so the
            // bottle does not change size on its carrier.
            Vector3 scale = bottle.transform.lossyScale;
            bottle.transform.SetParent(go.transform);
            bottle.transform.localPosition = Vector3.zero;
            bottle.transform.localScale = scale;
            SpriteRenderer spr = bottle.GetComponent<SpriteRenderer>();
            spr.sortingOrder += 10; //fix order in sorting layer;
            Audio.instance.playSound("BlockBlast2-bottlehit", 0.05f);
            go.transform.position = transform.position;
            go.transform.localScale = Vector3.one;

            float randomDistanceX = 4f;
            Vector3 desitnation = transform.position;
            desitnation.y = -10f;
            // The bottle lands at world y -10, with x between 2 left and 2.04 right of the boss.
            desitnation.x += (randomDistanceX * UnityEngine.Random.Range(0f, 1.01f)) - (randomDistanceX * 0.5f);

            CurveLerp lerp = go.GetComponent<CurveLerp>();
            lerp.Show(desitnation);
        }

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic)
        {
            if (incomingObjectLogic == null || incomingObjectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
            {
                return;
            }

            Vector3 destination = transform.position;

            GameObject go = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            go.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            go.transform.localScale = Vector3.one;
            GameObject child = new GameObject();
            // The sprite comes from Items at SubType minus one, so the cube's subtype selects it.
            Sprite childSprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            child.transform.SetParent(go.transform);
            // Tile-size scale times the canvas's world x scale gives the copy board-cube size.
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
