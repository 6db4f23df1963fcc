/*
 * A duck that alternates between hittable and protected on every finished move. Unlike the vault,
 * it starts with canExplode true, so it can be hit before the first move finishes and closes
 * afterwards.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class DuckLogic : PlayObjectBaseLogic
    {
        DuckUI uiObject;

        bool canExplode = true;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        private void OnMoveFinish()
        {
            canExplode = !canExplode;
            if (uiObject != null)
            {
                uiObject.ToggleState(canExplode);
            }
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            // Reports NON while closed so hits skip it; while open it also takes hits from
            // neighbours.
            return canExplode ? CanBeHitTypes.NORMAL : CanBeHitTypes.NON;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject uiPrefab = MonoBehaviour.Instantiate(PrefabsReferance.instance.Duck);
            uiObject = uiPrefab.GetComponent<DuckUI>();
            return uiObject;
        }
    }
}
