/*
 * A change-colour modifier recolours the main ball in its tile after every move. On the
 * move-finish event it replaces that ball with a normal bubble of the next colour and plays a
 * creation effect. It subscribes in its constructor and unsubscribes on destroy and on fall, so a
 * removed modifier stops reacting.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class ChangeColorLogic : BallBaseLogic
    {
         
        public ChangeColorLogic()
        {
            // Subscribing here means GameHandler.instance must exist before any instance is
            // constructed.
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.ALL;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.CHANGE_COLOR);
            return g.GetComponent<BallBaseUI>();
        }

        public void OnMoveFinishEvent(CounterByReferance counter)
        {
            // Colours cycle from 1 to MaxColor. With MaxColor 4, colour 2 becomes 3 and colour 4
            // wraps to 1.
            int colorToSet = (int)CurrentTile.GetMainBall().ColorType;
            colorToSet++;
            if (colorToSet > GameHandler.instance.MaxColor)
                colorToSet = 1;
            BallBaseLogic.BallObjectColor color = (BallBaseLogic.BallObjectColor)colorToSet;


            // The old ball is removed before the new one is created in the same tile.
            CurrentTile.GetMainBall().ForceDestroy(true,true);

            GameGrid.CommonCreateBall(BallBaseLogic.BallObjectType.NORMAL_BUBBLE, color, CurrentTile);



            GameObject g = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
            g.transform.SetParent(GetUI().transform.parent);
            g.transform.position = GetUI().transform.position;
            g.SetActive(true);
        }

        protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }

        override public void OnFall(CounterByReferance counter, int lowestY)
        {

            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;

            base.OnFall(counter, lowestY);
        }

    }
}
