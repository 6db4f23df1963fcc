/*
 * Defines a soap object that, once hit during a move, spreads bubbles to itself and the tiles
 * around it after the board finishes falling. As in SoapALogic, each instance tracks a hit flag
 * cleared at move end. The first instance created registers one static fall-down handler, and all
 * instances join a shared list. The handler builds the target tile list for each hit soap and
 * hands it to SoapBUI. SoapBUI flies one bubble per tile and creates all bubbles when the last
 * flight lands; without a UI they are created at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{
    public class SoapBLogic : PlayObjectBaseLogic
    {
        bool hitted = false;
        SoapBUI uiObject;
        /// <summary>
        /// Set by the first soap created, so the static handler is registered once; that soap also
        /// clears the shared list.
        /// </summary>
        public static bool staticEventManaged = false;
        public static List<SoapBLogic> logics = new List<SoapBLogic>();
        public SoapBLogic()
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 1000000;
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this,CreateBubble);
            }
            logics.Add(this);
        }
        void OnMoveFinish()
        {
            hitted = false;
        }
        static bool CreateBubble(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }

            bool anyHitted = false;
            for (int i = logics.Count - 1; i >= 0; i--)
            {
                var logic = logics[i];
                if (!logic.hitted)
                {
                    continue;
                }
                // A neighbor is dropped when the tile does not exist, already holds two objects,
                // or holds one object that is not touchable. Example: a neighbor with a single
                // untouchable object is skipped. An existing empty tile, or one holding a single
                // touchable cube, stays.
                List<Tile> aroundTiles = Board.instance.GetAroundTiles(logic.CurrentTile);
                for(int j = aroundTiles.Count - 1; j >= 0; j--)
                {
                    if (!aroundTiles[j].IsExist() || aroundTiles[j].ObjectsInTile.Count == 2 || (aroundTiles[j].ObjectsInTile.Count == 1 && aroundTiles[j].GetTouchableObject() == null))
                    {
                        aroundTiles.RemoveAt(j);
                    }
                }

                // The soap's own tile is always a target; it is added once if GetAroundTiles did
                // not already include it.
                if (!aroundTiles.Contains(logic.CurrentTile))
                {
                    aroundTiles.Add(logic.CurrentTile);
                }
                // Creates one bubble per tile in list order; with a UI, this runs only after the
                // last flight lands.
                Action action = () =>
                {
                    for(int j = 0; j < aroundTiles.Count; j++)
                    {
                        var newBubble = Board.instance.CommonCreateNewPlayObject(aroundTiles[j], PlayObjectType.BUBBLE, PlayObjectColor.NON, false);
                    }
                };
                if (logic.uiObject != null)
                {
                    logic.uiObject.CreateBubble(counter, aroundTiles, action);
                }
                else
                {
                    // Without a UI, the soap is removed and every bubble is created in the same
                    // call.
                    logic.DestroySelfDisableEffect(true, false);
                    action();
                }
                anyHitted = true;
            }
            return anyHitted;
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            hitted = true;
            base.OnHit(hitter, counter, ignoreCreation);
        }
        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.SoapB).GetComponent<SoapBUI>();
            return uiObject;
        }
    }
    public class SoapBUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }

        public void CreateBubble(CounterByReferance counter, List<Tile> aroundTiles, Action action)
        {
            // Raised once for the whole group. It is lowered at once when there are no tiles,
            // otherwise by the last flight's callback.
            counter.counter++;
            if (aroundTiles.Count == 0)
            {
                counter.counter--;
            }
            for (int i = 0; i < aroundTiles.Count; i++)
            {
                GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                var copy = new GameObject();
                copy.transform.SetParent(effect.transform);
                copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble, 1f);
                copy.transform.localPosition = Vector3.zero;
                copy.SetActive(true);
                copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Bubble;
                copy.GetComponent<SpriteRenderer>().sortingOrder = 3;
                effect.transform.position = this.transform.position;
                effect.transform.localScale = Vector3.one;
                CurveLerp cl = effect.GetComponent<CurveLerp>();
                cl.bendMultiplyP = 0.5f;
                cl.bendMultiplyN = -1f;
                cl.duration = 0.6f;
                cl.startScale = 0.4f;
                cl.endScale = 1f;
                // The loop index is copied so that each callback sees its own value rather than
                // the shared loop variable.
                int index = i;
                cl.Show(aroundTiles[i].GetPosition(), true, () => { 
                    
                    // Only the flight with the highest index lowers the counter and creates the
                    // bubbles. Example: three tiles start three flights, and the one sent to tile
                    // 2 creates all three bubbles; the other callbacks do nothing.
                    if (index == aroundTiles.Count-1)
                    {
                        counter.counter--;
                        action.Invoke();
                    }
                });
                effect.SetActive(true);
            }
            // The soap is removed immediately, while the flights are still in the air.
            objectLogic.DestroySelfDisableEffect(true,false);
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);

        }

    }
}
