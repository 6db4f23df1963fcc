/*
 * Board rails that carry the pieces sitting on them one tile along a chain each time pieces finish
 * falling. Every rail adds itself to a static list, and the first one created while
 * staticEventManaged is false becomes the main rail and registers the shared MoveObject handler.
 * After each move, the main rail runs InitDirection, which walks the chain recursively, giving
 * each rail a MoveTo neighbor and choosing its sprite. MoveObject then moves the main object of
 * every rail tile to that rail's MoveTo tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class RailsLogic : PlayObjectBaseLogic
    {
        RailsUI uiObject = null;
        public override void OnCreate()
        {
            base.OnCreate();
            // Every rail subscribes, but OnMoveFinish acts only on the main rail.
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 1000000;
            // The first rail created while the flag is false clears any rails left in the static
            // list, registers MoveObject keyed by itself, and becomes main.
            if (!staticEventManaged)
            {
                staticEventManaged = true;

                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, MoveObject);
                main = true;
            }
            logics.Add(this);
        }

        void OnMoveFinish()
        {
            if (main)
            {
                InitDirection();
            }
        }
        /// <summary>
        /// Collects the neighbor tiles that hold a RAILS object and requires exactly two of them;
        /// otherwise it logs an error and returns. A main rail first points the first found
        /// neighbor back at itself. Each neighbor not already pointing here becomes this rail's
        /// MoveTo if that is still null, and the walk recurses into it. Example: main A with
        /// neighbors B and C sets B to A, then A to C, then C to its next neighbor D, and so on
        /// until the walk reaches B, which is already set. Pieces therefore cycle A to C to D and
        /// on through B back to A. Once MoveTo is set, later calls only recompute the sprite.
        /// </summary>
        void InitDirection()
        {
            List<Tile> foundTiles = new List<Tile>();
            List<int> removeNumbers = new List<int>();
            for (int n = 0; n < CurrentTile.Neighbors.Count; n++) 
            {
                for (int h = 0; h < CurrentTile.Neighbors[n].ObjectsInTile.Count; h++)
                {
                    if (CurrentTile.Neighbors[n].ObjectsInTile[h].MainType == PlayObjectType.RAILS)
                    {
                        foundTiles.Add(CurrentTile.Neighbors[n]);
                    }
                }
            }
            if (foundTiles.Count != 2)
            {
                Debug.LogError("RAILS ERROR");
                return;
            }
            if (main)
            {
                for (int n = 0; n < foundTiles[0].ObjectsInTile.Count; n++)
                {
                    if (foundTiles[0].ObjectsInTile[n].MainType == PlayObjectType.RAILS)
                    {
                        (foundTiles[0].ObjectsInTile[n] as RailsLogic).MoveTo = CurrentTile;
                    }
                }
            }
            for (int a = 0; a < foundTiles.Count; a++)
            {
                for (int b = 0; b < foundTiles[a].ObjectsInTile.Count; b++)
                {
                    if (foundTiles[a].ObjectsInTile[b].MainType == PlayObjectType.RAILS)
                    {
                        if ((foundTiles[a].ObjectsInTile[b] as RailsLogic).MoveTo == CurrentTile)
                        {
                            continue;
                        }
                        if (MoveTo == null)
                        {
                            MoveTo = foundTiles[a];
                            (foundTiles[a].ObjectsInTile[b] as RailsLogic).InitDirection();
                        }
                    }
                }
            }
            // Note the swap: x holds the GetY difference and y holds the GetX difference.
            Vector2Int relR = new Vector2Int(foundTiles[0].GetY() - CurrentTile.GetY(), foundTiles[0].GetX() - CurrentTile.GetX());
            Vector2Int relB = new Vector2Int(foundTiles[1].GetY() - CurrentTile.GetY(), foundTiles[1].GetX() - CurrentTile.GetX());
            bool isVertical = false;
            bool isHorizontal = false;
            float angel = 0;
            // Opposite neighbors in either order mark a straight piece; the angle stays 0.
            if (relR.x == 1 && relR.y == 0 && relB.x == -1 && relB.y == 0)
            {
                isHorizontal = true;
            }
            if (relR.x == -1 && relR.y == 0 && relB.x == 1 && relB.y == 0)
            {
                isHorizontal = true;
            }
            if (relR.x == 0 && relR.y == -1 && relB.x == 0 && relB.y == 1)
            {
                isVertical = true;
            }
            if (relR.x == 0 && relR.y == 1 && relB.x == 0 && relB.y == -1)
            {
                isVertical = true;
            }
            // rotate
            if (relR.x == 1 && relR.y == 0 && relB.x == 0 && relB.y == -1)
            {
                angel = 180;
            }
            if (relR.x == 0 && relR.y == -1 && relB.x == 1 && relB.y == 0)
            {
                angel = 180;
            }
            if (relR.x == -1 && relR.y == 0 && relB.x == 0 && relB.y == -1)
            {
                angel = 270;
            }
            if (relR.x == 0 && relR.y == -1 && relB.x == -1 && relB.y == 0)
            {
                angel = 270;
            }
            if (relR.x == -1 && relR.y == 0 && relB.x == 0 && relB.y == 1)
            {
                angel = 0;
            }
            if (relR.x == 0 && relR.y == 1 && relB.x == -1 && relB.y == 0)
            {
                angel = 0;
            }
            if (relR.x == 1 && relR.y == 0 && relB.x == 0 && relB.y == 1)
            {
                angel = 90;
            }
            if (relR.x == 0 && relR.y == 1 && relB.x == 1 && relB.y == 0)
            {
                angel = 90;
            }
            if (uiObject != null)
            {
                uiObject.SetSprite(isVertical, isHorizontal, angel);
            }
        }

        /// <summary>
        /// Returns false without moving anything when ignoreCreationAndMove is set. The main object
        /// of every rail tile is captured before any move, so moving one object cannot change what
        /// another rail carries. OnTakeOver cancels any landing bounce still running before the
        /// move animation starts. Returns true whenever the list holds at least one rail, even if
        /// no rail carries an object.
        /// </summary>
        static bool MoveObject(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }
            bool returnValue = false;
            List<PlayObjectBaseLogic> objectsOnRails = new List<PlayObjectBaseLogic>();
            for (int a = 0; a < logics.Count; a++)
            {
                objectsOnRails.Add(logics[a].CurrentTile.GetMainObject());
            }
            for (int a = logics.Count - 1; a >= 0; a--)
            {
                RailsLogic l = logics[a];
                Tile curTile = l.CurrentTile;
                PlayObjectBaseLogic objectLogic = objectsOnRails[a];
                if (objectLogic != null)
                {
                    objectLogic.SetTile(l.MoveTo);
                    if (objectLogic.GetUI() != null)
                    {
                        objectLogic.GetUI().OnTakeOver();
                        GameHandler.instance.StartCoroutine(GameHandler.instance.MoveObjectToTile(objectLogic.GetUI(), 0, counter));
                    }
                }
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Static state shared by all rails. Every rail's OnCreate appends to logics, and the list
        /// is cleared only when a new main rail is chosen.
        /// </summary>
        public static bool staticEventManaged = false;
        public static List<RailsLogic> logics = new List<RailsLogic>();
        bool main = false;
        /// <summary>
        /// The tile that this rail's object moves to, set by InitDirection.
        /// </summary>
        public Tile MoveTo = null;
        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override bool GetIsFallDown()
        {
            return false;
        }

        public override bool GetIsMain()
        {
            return false;
        }
        public override bool GetIsIgnoreColorSwitch()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Rails).GetComponent<RailsUI>();
            return uiObject;
        }
    }
}
