/*
 * Holds the rules for an orange jar, which cannot be touched and takes hits only from neighbours.
 * It starts with two lives and asks its view to change sprite on the first hit. When a jar is
 * destroyed with events enabled, it spreads across the board to destroy touching jars that have
 * one life left. Each jar's destroyFlag keeps it from being processed twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class OrangeJarLogic : PlayObjectBaseLogic
    {
        public OrangeJarUI uiObject;
        /// <summary>
        /// Set once a jar has been counted in a chain destruction, so cycles through shared
        /// neighbours do not destroy it again.
        /// </summary>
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
            // The jar falls with 2 lives but not with 1, so a cracked jar stays fixed in place.
            return objectLives != 1;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.OrangeJar).GetComponent<OrangeJarUI>();
            return uiObject;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            if (!disableEvents)
            {
                List<Tile> repeat = new List<Tile>();
                repeat.Add(CurrentTile);
                repeat.AddRange(CurrentTile.Neighbors);
                destroyFlag = true;

                // Starting at 1 skips the jar's own tile. The list grows as the loop runs, so
                // tiles next to each destroyed jar are checked in turn, giving a flood through all
                // touching one-life jars.
                for (int i = 1; i < repeat.Count; i++)
                {
                    Tile currentTile = repeat[i];
                    // Walks backwards because destroying an object may remove it from
                    // ObjectsInTile.
                    for (int objectI = currentTile.ObjectsInTile.Count - 1; objectI >= 0; objectI--)
                    {
                        if (currentTile.ObjectsInTile[objectI].MainType == MainType && currentTile.ObjectsInTile[objectI].objectLives == 1)
                        {
                            OrangeJarLogic myObject = currentTile.ObjectsInTile[objectI] as OrangeJarLogic;
                            if (!myObject.destroyFlag)
                            {
                                currentTile.ObjectsInTile[objectI].DestroySelfDisableEffect(true, false);
                                myObject.destroyFlag = true;

                                for (int neighborI = 0;neighborI < currentTile.Neighbors.Count; neighborI++)
                                {
                                    Tile neighborTile = repeat[i].Neighbors[neighborI];
                                    if(!repeat.Contains(neighborTile))
                                    {
                                        repeat.Add(neighborTile);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            base.OnDestroy(disableEvents);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // The check runs before base.OnHit, so it sees the lives count this hit started from;
            // only the first of the two hits changes the sprite.
            if (uiObject != null && objectLives == 2)
            {
                uiObject.ChangeSprite();
            }

            base.OnHit(hitter, counter);
        }
    }
}
