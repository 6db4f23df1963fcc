/*
 * Models a two-life jar that can't be touched but is damaged by neighboring matches; its first hit
 * asks the UI to switch to the candy sprite. It falls straight down only, and does not fall while
 * at exactly one life. When destroyed with events on, it walks outward over neighboring tiles and
 * destroys each connected same-type object at one life. The destroyFlag on each jar stops it from
 * being handled twice.
 */
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class OrangeJarLogic : PlayObjectBaseLogic
    {
        public OrangeJarUI uiObject;
        public bool destroyFlag;
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 2;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDown()
        {
            return objectLives != 1;
        }
        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = UnityEngine.Object.Instantiate(PrefabsReferance.instance.OrangeJar).GetComponent<OrangeJarUI>();
            return uiObject;
        }
        protected override void OnDestroy(bool disableEvents)
        {
            if (!disableEvents)
            {
                List<Tile> affectedTiles = new List<Tile>();
                affectedTiles.Add(CurrentTile);
                affectedTiles.AddRange(CurrentTile.Neighbors);
                destroyFlag = true;
                // Index 0 is the jar's own tile and is skipped. The list grows while the loop
                // runs, so tiles added below are visited in the same pass, spreading the chain
                // tile by tile.
                for (int j = 1; j < affectedTiles.Count; j++)
                {
                    Tile currentTile = affectedTiles[j];
                    for (int i = currentTile.ObjectsInTile.Count - 1; i >= 0; i--)
                    {
                        if (currentTile.ObjectsInTile[i].MainType == MainType && currentTile.ObjectsInTile[i].objectLives == 1)
                        {
                            OrangeJarLogic orange = currentTile.ObjectsInTile[i] as OrangeJarLogic;
                            if (!(orange.destroyFlag))
                            {
                                currentTile.ObjectsInTile[i].DestroySelfDisableEffect(true, false);
                                orange.destroyFlag = true;
                                // A tile is added only if it isn't listed yet, so each tile is
                                // visited at most once. Only neighbors of tiles where a jar was
                                // just destroyed are added.
                                for (int x = 0; x < currentTile.Neighbors.Count; x++)
                                {
                                    Tile neighborTile = affectedTiles[j].Neighbors[x];
                                    if (!affectedTiles.Contains(neighborTile))
                                    {
                                        affectedTiles.Add(neighborTile);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            base.OnDestroy(disableEvents);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            // The sprite switch happens only while lives are still 2, before base.OnHit runs, so
            // it fires on the first hit.
            if (uiObject != null && objectLives == 2)
            {
                uiObject.ChangeSprite();
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
