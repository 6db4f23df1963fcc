/*
 * An ice machine that counts hits and, after three, covers the usable tiles around it with front
 * ice at the end of a fall-down pass. OnHit raises a counter capped at 3 and shows it on the UI,
 * and the fall-down callback registered in OnCreate spends that counter. The machine reports
 * GetNeverBeDestroyed and starts with objectLives of one million.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class IceMachineLogic : PlayObjectBaseLogic
    {
        int hitted;

        IceMachineUI uiObject;

        public override void OnCreate()
        {
            base.OnCreate();

            GameHandler.instance.OnFallDownFinish.Add(this, CreateIce);
            objectLives = 1000000;
        }

        bool CreateIce(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Nothing happens before the third hit or when ignoreCreationAndMove is set; the hit
            // count is kept for a later pass.
            if (ignoreCreationAndMove || hitted < 3)
            {
                return false;
            }

            // Reset before spawning, so the next round of ice needs three new hits.
            hitted = 0;

            List<Tile> alls = Board.instance.GetAroundTiles(CurrentTile, 1);

            for (int i = alls.Count - 1; i >= 0; i--)
            {
                // Drops missing tiles, tiles already holding two objects, the machine's own tile,
                // and tiles whose only object can't be touched. Walking backwards keeps RemoveAt
                // from skipping entries.
                if (!alls[i].IsExist() || alls[i].ObjectsInTile.Count == 2
                    || alls[i] == CurrentTile
                    || (alls[i].ObjectsInTile.Count == 1 && alls[i].GetTouchableObject(true) == null))
                {
                    alls.RemoveAt(i);
                    continue;
                }
            }

            System.Action action = () =>
            {
                for (int i = 0; i < alls.Count; i++)
                {
                    var result = Board.instance.CommonCreateNewPlayObject(alls[i], PlayObjectType.FRONT_ICE);
                }
            };

            if (uiObject != null)
            {
                // With a UI, the coroutine receives the counter, the chosen tiles and the action;
                // without one, the ice appears at once.
                uiObject.StartCoroutine(uiObject.CreateIce(counter, alls, action));
            }
            else
            {
                action();
            }

            // Returns false in every case, even after spawning ice.
            return false;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            hitted++;
            // Capped at 3, so a fourth hit before the ice spawns leaves the count at 3.
            hitted = hitted > 3 ? 3 : hitted;
            if (uiObject != null)
            {
                uiObject.OnHit(hitted);
            }

            base.OnHit(hitter, counter);
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetNeverBeDestroyed()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject uiPrefab = MonoBehaviour.Instantiate(PrefabsReferance.instance.IceMachine);
            uiObject = uiPrefab.GetComponent<IceMachineUI>();
            return uiObject;
        }
    }
}
