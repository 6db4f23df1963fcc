/*
 * Draws a coloured jar and its breaking effects. Init picks the jar sprite and the shard sprite
 * from SubType, paints every layer with the shard sprite, then parents the jar to the board and
 * scales it to one tile. On a hit, a jar with no lives left spawns an explode effect unless break
 * effects are disabled. A jar that survives hides its layers from the top down to its remaining
 * life count and starts a no-click cooldown. Every hit also throws ten falling shards, which come
 * from a static pool keyed by sprite and shared by all jars.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MatchThreeTwo
{
public class JarColorUI : PlayObjectBaseUI
{
    public SpriteRenderer MainSprite;
    public GameObject[] CubesLayers;
	public Sprite[] SpriteEffectBreak;
	/// <summary>
	/// Shared by every jar instance, with one list of shard containers per break sprite. Entries
	/// are reused when inactive, and destroyed entries are pruned by internalGet.
	/// </summary>
	private static Dictionary<Sprite, List<GameObject>> Pool = new Dictionary<Sprite, List<GameObject>>();
    public override void Init()
    {
        base.Init();
        if (objectLogic.CurrentTile != null)
        {
            // SubType is used as one-based here, so SubType 1 selects index 0 of both JarColors
            // and SpriteEffectBreak.
            Sprite sprite = ReferanceHandler.instance.JarColors[(int)objectLogic.SubType-1];
            MainSprite.sprite = sprite;
            for (int i = 0; i < CubesLayers.Length; i++)
            {
                SpriteRenderer[] spreit = CubesLayers[i].GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spreiteRenderer in spreit)
                {
                    spreiteRenderer.sprite = SpriteEffectBreak[(int)objectLogic.SubType - 1];
                }               
            }
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
        }
        gameObject.SetActive(true);
    }
    public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
    {

        // With lives at zero the jar is breaking; the explode effect takes its sprite from the
        // first child renderer found.
        if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
        {
            ExplodeEffect ee = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            ee.gameObject.SetActive(true);
            ee.transform.position = this.transform.position;
            ee.transform.localScale = this.transform.lossyScale;
            ee.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);

        }
        else if (objectLogic.objectLives > 0)
        {
			// Hides every layer whose index is at or above the remaining lives: with 3 layers and
			// 1 life, layers 2 and 1 go off and only layer 0 stays visible.
			for (int i = CubesLayers.Length - 1; i >= objectLogic.objectLives; i--)
            {
                CubesLayers[i].SetActive(false);
            }
			
			StartCoroutine(OnCantClick(counter));
			
        }
		// Runs on every hit, including the breaking one, before the base handling.
		CreateHitEffect();
        base.OnHitEvent(data, counter);
    }
	
	public void CreateHitEffect()
	{
		Audio.instance.playSound("BlockBlast2-glasshit", .05f);
		Audio.instance.playSound("BlockBlast2-jarfallitems", .05f);
        // The size is taken from the first layer's renderer so that new shards match the jar's
        // on-screen size.
        Vector3 localScale = CubesLayers[0].GetComponentInChildren<SpriteRenderer>().transform.lossyScale;
        for (var i = 0; i < 10; i++)
		{
			Sprite sprite = SpriteEffectBreak[(int)objectLogic.SubType - 1];
			// internalGet always creates the Pool entry for this sprite, so adding a new container
			// to Pool[sprite] after a miss cannot fail on a missing key.
			GameObject pooledObj = internalGet(sprite);
			if (pooledObj == null){
				pooledObj = Instantiate(ReferanceHandler.instance.CurveSprite);
				GameObject g = new GameObject();
				g.transform.SetParent(pooledObj.transform);
				g.transform.localScale = localScale;
                g.transform.localPosition = Vector3.zero;
				g.SetActive(true);
				g.AddComponent<SpriteRenderer>().sprite = sprite;
				g.GetComponent<SpriteRenderer>().sortingOrder = 3;
				Pool[sprite].Add(pooledObj);
			}
            // The position and scale are reset on each use, because a reused container keeps
            // whatever state its last flight left.
            pooledObj.transform.position = this.transform.position;
            pooledObj.transform.localScale = Vector3.one;
			float spread = 4;
			Vector3 target = this.transform.position;
			target.y = -10;
			// Spreads the ten shards evenly over 4 world units centred on the jar: i = 0 lands at
			// x − 2, i = 9 at x + 2, in steps of 4/9.
			target.x = target.x + spread * (i /(float)9) - spread * .5f;
			pooledObj.GetComponent<CurveLerp>().Show(target, false, null);
		}
	}
	
	
	private static GameObject internalGet(Sprite sprite){
		if (!Pool.ContainsKey(sprite)){
			Pool.Add(sprite, new List<GameObject>());
		}
		// Scans backwards so that removing a destroyed entry does not shift an index that is still
		// to be checked. It returns the last inactive container, or null when every container is
		// busy.
		for (int i = Pool[sprite].Count - 1; i >= 0; i--){
			if (Pool[sprite][i] != null){
				if (!Pool[sprite][i].activeSelf){
					return Pool[sprite][i];
				}
			} else {
				Pool[sprite].Remove(Pool[sprite][i]);
			}
		}
		return null;
	}	
}
}
