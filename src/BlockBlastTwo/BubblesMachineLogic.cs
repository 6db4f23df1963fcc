/*
 * Bubble machines that, after being hit, each launch one bubble onto a random eligible tile when
 * the board finishes falling. Every machine joins the static logics list. The first one registers
 * the shared static CreateBubble handler for all of them. OnHit sets an instance's hitted flag,
 * and OnMoveFinishEvent clears it, so CreateBubble acts only for machines still flagged when it
 * runs. Huge lives and GetNeverBeDestroyed keep machines on the board.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class BubblesMachineLogic : PlayObjectBaseLogic
    {
        bool hitted;
        BubblesMachineUI uiObject;
        public BubblesMachineLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();

            // The first machine created while staticEventManaged is false clears the shared list
            // and registers one handler. That one call then serves every machine.
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, CreateBubble);
            }
           
            logics.Add(this);

            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            // A life count this large effectively never reaches zero from hits.
            objectLives = 1000000;
        }

        private void OnMoveFinish()
        {
            hitted = false;
        }

        static bool CreateBubble(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {

            // Every path of this handler returns false.
            if (ignoreCreationAndMove)
            {
                return false;
            }

            List<Tile> proccesTiles =
                Board.instance.GetTilesAllColors(withSpecialCubes: true);

            // Walks backwards so RemoveAt(i) doesn't shift tiles not yet visited. A tile is
            // dropped if any object in it is a bubble, if it holds more than one object, or if a
            // neighbor holds a bubble machine. The break leaves the object loop because tile i is
            // gone. A tile with no objects is kept.
            for (int i = proccesTiles.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < proccesTiles[i].ObjectsInTile.Count; j++)
                {

                    bool neightborHasBubbleMachine = false;
                    List<Tile> nTiles = proccesTiles[i].Neighbors;
                    for (int k = 0; k < nTiles.Count && !neightborHasBubbleMachine; k++)
                    {
                        for (int l = 0; l < nTiles[k].ObjectsInTile.Count && !neightborHasBubbleMachine; l++)
                        {
                            if (nTiles[k].ObjectsInTile[l].MainType ==
                                PlayObjectType.BUBBLE_MACHINE)
                            {
                                neightborHasBubbleMachine = true;
                            }
                        }
                    }

                    if (proccesTiles[i].ObjectsInTile[j].MainType == PlayObjectType.BUBBLE ||
                        proccesTiles[i].ObjectsInTile.Count > 1 || neightborHasBubbleMachine)
                    {
                        proccesTiles.RemoveAt(i);
                        break;
                    }
                }
            }

            if (proccesTiles.Count == 0)
            {
                return false;
            }

            // Counts only machines that have a view, so their launches stagger by 0.2 s each.
            int delayIndex = 0;
            for (int i = 0; i < logics.Count; i++)
            {
                BubblesMachineLogic logic = logics[i];
                if (!logic.hitted) continue;

                // When more machines were hit than there are free tiles, the extra machines spawn
                // nothing.
                if (proccesTiles.Count == 0) continue;

                Tile rtile = proccesTiles[RandomManager.GetRandom(0, proccesTiles.Count)];
                // Removing the chosen tile keeps two machines from targeting the same tile.
                proccesTiles.Remove(rtile);

                // Creation is wrapped so the view can run it when the projectile lands. Without a
                // view, it runs at once.
                System.Action action = () =>
                {
                    PlayObjectBaseLogic x = 
                    Board.instance.CommonCreateNewPlayObject(rtile, PlayObjectType.BUBBLE, 
                        PlayObjectColor.NON, false, true, 0, false);
                };

                if (logic.uiObject != null)
                {
                    logic.uiObject.StartCoroutine(logic.uiObject.CreateBubble(counter, rtile, action, delayIndex));
                    delayIndex++;
                }
                else
                {
                    action();
                }
            }
            return false;
        }

        /// <summary>
        /// Shared across all machines and cleared only when the static handler is registered.
        /// </summary>
        static public List<BubblesMachineLogic> logics = new List<BubblesMachineLogic>();
        static public bool staticEventManaged;

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // Read by CreateBubble after the fall-down finishes.
            hitted = true;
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
            GameObject uobj = Object.Instantiate(PrefabsReferance.instance.BubbleMachine);
            uiObject = uobj.GetComponent<BubblesMachineUI>();
            return uiObject;
        }
    }
}
