/*
 * Holds the game-side state of one board piece: its type and color, the tile or tiles it sits on,
 * its remaining lives, and a record for each tile of the last logic pass that hit it. SetTypes
 * hooks the piece into GameHandler's move-finish event and OnDestroy unhooks it, so the two
 * bracket a piece's active life. SetTile keeps the tiles' enter/exit calls and the
 * LastLogicCountHit keys in step. A hit is first filtered by GetCanBeHit, using the virtual
 * GetCanBeHitType, then OnHit either replaces the piece with a recolored copy or spends a life and
 * destroys the piece at zero. Listeners are reached only through the events, and subclasses change
 * behavior by overriding the virtual getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    [Serializable]
    public class PlayObjectBaseLogic
    {
        public static int FakeHitCount;
        public int MyFakeHitCount;
        public int customID;
        /// <summary>
        /// start variables region
        /// </summary>

        public int objectLives = 1;
        public bool createdFromSaveState;



        /// <summary>
        /// Set by SetTypes. OnHit reuses it when it recreates the piece in a new color, and
        /// GetScore and GetIsBlockerEase branch on it.
        /// </summary>
        public PlayObjectType MainType;
        /// <summary>
        /// Compared with the hitter's SubType when the piece only accepts SAME_COLOR hits.
        /// </summary>
        public PlayObjectColor SubType;
        public PlayObjectColor HitSubType;
        /// <summary>
        /// For a multi-tile piece this ends up as the first element of the list given to
        /// SetTile(List), because that method walks the list backwards.
        /// </summary>
        public Tile CurrentTile;
        /// <summary>
        /// Assigned only by SetTile(List), which stores the caller's list reference itself.
        /// SetTile(null) walks it to send an exit to every occupied tile.
        /// </summary>
        public List<Tile> CurrentTiles;
        /// <summary>
        /// Maps each occupied tile to the GameHandler.LogicCount of the last hit on it, or -1 when
        /// the tile was entered but not yet hit. Entries are added on enter and removed on exit, so
        /// only tiles the piece currently occupies are tracked.
        /// </summary>
        public Dictionary<Tile, int> LastLogicCountHit = new Dictionary<Tile, int>();
        public PlayObjectBaseLogic flagForColorDestroy;
        public bool disableBreakEffect;
        /// <summary>
        /// Supplies the piece's UI on demand. When it is left null, GetUI returns null instead of
        /// throwing.
        /// </summary>
        public Func<PlayObjectBaseUI> GetUIFunc;
        /// <summary>
        /// Set by OnHit on a recolored replacement. OnMoveFinishRestoreFlag clears it when a move
        /// finishes, as long as the piece is still subscribed.
        /// </summary>
        public bool hitByPlayerMove;
        public bool forceHitOnFinishMatch;
        public bool fillConsumed;
        /// <summary>
        /// end vars region
        /// </summary>
        public override string ToString()
        {
            
            // Prints "null" coordinates for a piece without a tile, so logging a detached piece
            // does not dereference null.
            string xStr = CurrentTile == null ? "null" : CurrentTile.GetX().ToString();
            string yStr = CurrentTile == null ? "null" : CurrentTile.GetY().ToString();
            return "PlayObjectBaseLogic tile " + xStr + "," + yStr + " type " + MainType + " " + SubType;

        }

        /// <summary>
        /// NONE and NON_SHAPES_MATCH are aliases with the same values as NON and BOOST, so a check
        /// for NON or BOOST in GetCanBeHit also matches them. Only NON, SAME_COLOR and BOOST are
        /// filtered there; every other value lets the hit through.
        /// </summary>
        public enum CanBeHitTypes
        {
            ALL, SAME_COLOR, BOOST, NON, COLOR, EXPLODE_BY_NEIGHBOR, EXPLODE_BEFORE, ANY, NOT_WITH_BOMB, BY_CHAIN_HITTER,
            NONE = NON, NON_SHAPES_MATCH = BOOST
        }
        /// <summary>
        /// The values are explicit and grouped: core types sit below 100, EMPTY_TILE is 100, and
        /// the larger obstacle set starts at 1001. Unity serializes enum fields by their integer
        /// value, so renumbering an entry would remap stored MainType data.
        /// </summary>
        public enum PlayObjectType
        {
            EMPTY_TILE = 100, NON = 0, NORMAL_CUBE = 1, MISSLE_HORIZONTAL = 2, MISSLE_VERTICAL = 3, BOMB = 4, COLOR_DESTROY = 5, COLOR_SWITCH = 6,
            BOX = 7, LEGO_WHITE = 8, BUBBLE = 9, FRONT_ICE = 10, JAIL = 11, SPREADING = 12, TOY = 13,
            LEGO_COLOR_A = 1001, LEGO_COLOR_B = 1002, LEGO_COLOR_C = 1003, LEGO_COLOR_D = 1004, LEGO_COLOR_E = 1005, LEGO_COLOR_F = 1006, CUBE_CHANGE_COLOR = 1007,
            JAR_COLOR_A = 1008, JAR_COLOR_B = 1009, JAR_COLOR_C = 1010, JAR_COLOR_D = 1011, JAR_COLOR_E = 1012, JAR_COLOR_F = 1013, JAR_ALL_COLOR = 1014,
            ROCKET_CUBE_COLOR_A=1015, ROCKET_CUBE_COLOR_B=1016, ROCKET_CUBE_COLOR_C=1017, ROCKET_CUBE_COLOR_D=1018, ROCKET_CUBE_COLOR_E=1019, ROCKET_CUBE_COLOR_F=1020,
            BOMB_CUBE_COLOR_A = 1021,BOMB_CUBE_COLOR_B= 1022, BOMB_CUBE_COLOR_C= 1023, BOMB_CUBE_COLOR_D= 1024, BOMB_CUBE_COLOR_E= 1025, BOMB_CUBE_COLOR_F= 1026,
            BOSS_CHARACTAER_A=1027, BOSS_BOTTLE_COLOR= 1028, BUBBLE_MACHINE= 1029, ICE_MACHINE= 1030, DIAMOND_VALUT =1031, SOAP_A =1032, SOAP_B =1033, TOASTER_ALL_COLORS= 1034,
            TOASTER_COLOR_A = 1035,TOASTER_COLOR_B = 1036,TOASTER_COLOR_C= 1037,TOASTER_COLOR_D= 1038, BOOST_CRATE= 1039,PENGUINE_ICE= 1040,MOVING_PIG=1041,TOY_MACHINE=1042,
            CHICK_EGG=1043, CRYSTAL_BALL_A=1044, CRYSTAL_BALL_B=1045, CRYSTAL_BALL_C=1046, CRYSTAL_BALL_D=1047, CRYSTAL_BALL_E=1048, MONEY_VAULT=1049, BALL = 1050, DUCK = 1051, CHOCOLATE_EGG = 1052, CHOCOLATE_EGG_MACHINE = 1053, BOMB_CRATE = 1054,SHAVSHEVET = 1055,HELICOPTER= 1056, SPACESHIP = 1057, BIRD_CLOCK_HOUSE = 1058, BALL_MACHINE = 1059, RABIT_HAT= 1060, COLOR_BOTTLE = 1061, BOSS_CHARACTAER_B= 1062, PINK_CANDY = 1063, CLAM = 1064, ORANGE_JAR = 1065, BALLOON_MACHINE = 1066, BALLOON_A = 1067, BALLOON_B = 1068, BALLOON_C = 1069, BALLOON_D = 1070, BALLOON_E = 1071,
            KIWI =1072, MOLE = 1073, COLOR_BOX_A = 1074, COLOR_BOX_B = 1075, COLOR_BOX_C = 1076, COLOR_BOX_D = 1077, COLOR_BOX_E = 1078, BIRD_HEART_HOUSE = 1079, LIGHTBULB = 1080, JELLY = 1081, ROCKETSHIP_A=1082, ROCKETSHIP_B=1083, ROCKETSHIP_C=1084, ROCKETSHIP_D=1085, ROCKETSHIP_E=1086, CANS = 1087, BOWLING = 1088, COLOR_RINGS = 1089, SQUIDE = 1090,
            WALL_A= 1091, WALL_B= 1092,WALL_C= 1093, WALL_D= 1094, WALL_E= 1095, CHAINS= 1096, JAR_LINE_BOXS= 1097, LIGHT_WALL= 1098, RAILS= 1099
        }

        /// <summary>
        /// NON is 0, the default for an unset field. OnHit also uses NON to mean "no color switch
        /// applies".
        /// </summary>
        public enum PlayObjectColor
        {
            NON = 0, A = 1, B = 2, C = 3, D = 4, E = 5, F = 6
        }
        public enum ZOrder
        {
            MIDDLE = 0, FRONT = 1
        }

        /// <summary>
        /// Each event is raised through a small wrapper method that checks for null first, so a
        /// piece with no listeners attached is valid. UIDestroyed clears every one of these events.
        /// </summary>
        public event Action<CounterByReferance> OnCantClickEvent;
        public event Action<HitTreeData, CounterByReferance> OnHitEvent;
        public event Action OnMoveDownFinishEvent;
        public event Action<int> OnChangeCubeSignEvent;
        public event Action<Vector3, CounterByReferance, bool> OnMoveToCenterEvent;
        public event Action<CounterByReferance> OnShowCreationEffectEvent;
        public event Action<bool, bool> OnDestroySelfDisableEffectEvent;
        public event Action<bool> OnBoostCombineEffectEvent;

        /// <summary>
        /// These are the defaults for an ordinary single-tile piece: touchable, falling, not a
        /// boost, hit by anything, and never hit by or hitting neighbors. Subclasses override
        /// individual getters instead of setting flags.
        /// </summary>
        public virtual Vector2Int[] GetTileSize() { return new Vector2Int[] { new Vector2Int(0, 0) }; }
        public virtual bool GetCanBeTouched() { return true; }
        public virtual bool GetIsBlockTileTouch() { return false; }
        public virtual bool GetIsMain() { return true; }
        public virtual bool GetIsBoost() { return false; }
        public virtual bool GetIsOneTileSwitchBoost() { return false; }
        public virtual bool GetIsHitAsBoost() { return false; }
        public virtual bool GetIsFallDown() { return true; }
        public virtual bool GetIsFallDownVerticalOnly() { return false; }
        public virtual bool GetIsBlockFallDown() { return false; }
        public virtual bool GetCanBeHitByNeighbor() { return false; }
        public virtual bool GetCanHitNeighbor() { return false; }
        public virtual CanBeHitTypes GetCanBeHitType() { return CanBeHitTypes.ALL; }
        public virtual int GetDestroyPriority() { return 0; }
        public virtual float GetHitDistanceDelay() { return 0.1f; }
        public virtual int GetSpreadPriority() { return -1; }
        public virtual bool GetNeverBeDestroyed() { return false; }
        public virtual bool CanBeUsedForShapesMatch() { return false; }
        public virtual bool GetIsIgnoreColorSwitch() { return false; }

        /// <summary>
        /// Subscribes to GameHandler's move-finish event on every call. OnDestroy removes one
        /// subscription, so calling this once per piece keeps the two balanced.
        /// </summary>
        public void SetTypes(PlayObjectType mainType, PlayObjectColor subType)
        {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishRestoreFlag;
            MainType = mainType;
            SubType = subType;
        }

        /// <summary>
        /// Leaving a tile sends OnPlayObjectExit and drops that tile's hit record; entering sends
        /// OnPlayObjectEnter and starts the record at -1. Passing null detaches the piece from all
        /// its tiles, but CurrentTile keeps its old reference.
        /// </summary>
        public void SetTile(Tile tile)
        {
            if (CurrentTile != null)
            {
                CurrentTile.OnPlayObjectExit(this);
                if (LastLogicCountHit.ContainsKey(CurrentTile))
                {
                    LastLogicCountHit.Remove(CurrentTile);
                }
            }
            if (tile != null)
            {
                tile.OnPlayObjectEnter(this);
                CurrentTile = tile;
                // An existing entry is kept, so re-entering the same tile does not reset its hit
                // record.
                if (!LastLogicCountHit.ContainsKey(tile))
                {
                    LastLogicCountHit.Add(tile, -1);
                }
            }
            else
            {
                // The null form also exits each tile in CurrentTiles, which is how multi-tile
                // pieces leave the board.
                if (CurrentTiles != null)
                {
                    for (int i = 0; i < CurrentTiles.Count; i++)
                    {
                        CurrentTiles[i].OnPlayObjectExit(this);
                        if (LastLogicCountHit.ContainsKey(CurrentTiles[i]))
                        {
                            LastLogicCountHit.Remove(CurrentTiles[i]);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Only the single CurrentTile is exited before the new tiles are entered; tiles in the
        /// previous CurrentTiles list are not walked. A null list throws at tiles.Count.
        /// </summary>
        public void SetTile(List<Tile> tiles)
        {

            if (CurrentTile != null)
            {
                CurrentTile.OnPlayObjectExit(this);
                if (LastLogicCountHit.ContainsKey(CurrentTile))
                {
                    LastLogicCountHit.Remove(CurrentTile);
                }
            }

            // The loop runs backwards and overwrites CurrentTile each time, so tiles [t0, t1, t2]
            // are entered in the order t2, t1, t0, and CurrentTile ends as t0. With an empty list,
            // nothing is entered and CurrentTile still points at the tile that was just exited.
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                var tile = tiles[i];
                tile.OnPlayObjectEnter(this);
                CurrentTile = tile;
                if (!LastLogicCountHit.ContainsKey(tile))
                {
                    LastLogicCountHit.Add(tile, -1);
                }

            }

            CurrentTiles = tiles;
        }


        /// <summary>
        /// The default is a one-element list holding CurrentTile. That element is null if the piece
        /// has never been placed.
        /// </summary>
        public virtual List<Tile> GetHitableTiles()
        {
            return new List<Tile>() { CurrentTile };
        }
        /// <summary>
        /// Empty hook that subclasses can override to act before a hit.
        /// </summary>
        public virtual void PreOnHit(HitTreeData hitter, CounterByReferance counter)
        {

        }

        /// <summary>
        /// Returns true when the tile is tracked and its stored pass differs from
        /// GameHandler.LogicCount, which means the piece has not yet been hit on that tile in this
        /// pass. For example, with LogicCount 5 a fresh -1 gives true; after SetLogicHitCountOnTile
        /// stores 5 it gives false until LogicCount changes. Untracked tiles always give false.
        /// </summary>
        public bool GetLogicHitCountOnTile(Tile tile)
        {
           
            if (LastLogicCountHit.ContainsKey(tile))
            {
              
                return LastLogicCountHit[tile] != GameHandler.LogicCount;
            }

            return false;

           
        }

        /// <summary>
        /// Only updates tiles already tracked by SetTile. An untracked tile is ignored, so it stays
        /// unhittable by GetLogicHitCountOnTile's test.
        /// </summary>
        public void SetLogicHitCountOnTile(Tile tile)
        {
            if (LastLogicCountHit.ContainsKey(tile))
            {
                LastLogicCountHit[tile] = GameHandler.LogicCount;
            }
            
        }

        /// <summary>
        /// Applies the piece's CanBeHitType as a filter and does not change any state; OnHit calls
        /// it first. The SAME_COLOR check reads hitter.hitData.playObject without a null test.
        /// </summary>
        public bool GetCanBeHit(HitTreeData hitter)
        {
            if (GetCanBeHitType() == CanBeHitTypes.NON)
            {
                return false;
            }

            if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType)
            {
                return false;
            }

            // Despite its name, hitParentIsBoost is true when there is no parent hit, or when the
            // parent object is neither a boost nor hit-as-boost. hitIsBoost has the same sense for
            // the hitter itself.
            bool hitParentIsBoost = hitter.parent == null || hitter.parent.hitData == null || (
                !hitter.parent.hitData.playObject.GetIsBoost() &&
                !hitter.parent.hitData.playObject.GetIsHitAsBoost()
                );

            bool hitIsBoost = hitter == null || hitter.hitData == null || (
                !hitter.hitData.playObject.GetIsBoost() &&
                !hitter.hitData.playObject.GetIsHitAsBoost()
                );


            // A BOOST-only piece rejects the hit when neither the hitter nor its parent is
            // boost-like, unless the hit is flagged forceBoost. For example, a plain cube match
            // yields false, while a missile hit, or a hit whose parent is a missile, passes.
            if (GetCanBeHitType() == CanBeHitTypes.BOOST && hitParentIsBoost && hitIsBoost && !hitter.hitData.forceBoost)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only the two paths below change state: replacement by a recolored copy, or loss of a
        /// life.
        /// </summary>
        public virtual void OnHit(HitTreeData hitter, CounterByReferance counter , bool ignoreCreation = false)
        {
  

            if (!GetCanBeHit(hitter))
            {
                return;
            }

            bool hitParentIsBoost = hitter.parent == null || hitter.parent.hitData == null || (
                !hitter.parent.hitData.playObject.GetIsBoost() &&
                !hitter.parent.hitData.playObject.GetIsHitAsBoost()
                );

            bool hitIsBoost = hitter == null || hitter.hitData == null || (
                !hitter.hitData.playObject.GetIsBoost() &&
                !hitter.hitData.playObject.GetIsHitAsBoost()
                );

            var colorToTransform = PlayObjectColor.NON;

            
            // A boost-like parent of type COLOR_SWITCH takes precedence over the hitter itself, so
            // the color comes from the parent when both qualify.
            if(!hitParentIsBoost && hitter.parent.hitData.playObject.MainType == PlayObjectType.COLOR_SWITCH)
            {
                colorToTransform = hitter.parent.hitData.playObject.SubType;
            }
            else if (!hitIsBoost && hitter.hitData.playObject.MainType == PlayObjectType.COLOR_SWITCH)
            {
                colorToTransform = hitter.hitData.playObject.SubType;
            }

           


            // When a color switch applies, no life is spent and OnHitEvent is not raised. The
            // piece is swapped for a new object of the same MainType in the switch's color.
            if (colorToTransform != PlayObjectColor.NON && !GetIsIgnoreColorSwitch())
            {
                var newCube = Board.instance.CommonCreateNewPlayObject(CurrentTile, MainType, colorToTransform);
                newCube.OnShowCreationEffect(new CounterByReferance());
                // Stamps the current logic pass on the new object so GetLogicHitCountOnTile
                // returns false for it on this tile, and the same pass cannot hit the replacement.
                newCube.SetLogicHitCountOnTile(CurrentTile);
                newCube.hitByPlayerMove = true;
                // This forced destroy runs with events disabled, so the old piece reports no
                // destruction, objective progress or score.
                DestroySelfDisableEffect(true, true);
                
            }
            else
            {



                // The piece is destroyed only when the count reaches exactly 0 after a hit. With
                // objectLives 3, the third hit goes 1 → 0 and destroys it. A piece that starts at
                // 0 drops to -1 and is never destroyed this way.
                objectLives--;
                if (OnHitEvent != null)
                {
                    OnHitEvent(hitter, counter);

                }
                if (objectLives == 0)
                {
                    OnDestroy(false);
                }
            }



        }

        /// <summary>
        /// Reports the new piece to LevelObjectives. It is a separate step from SetTypes and
        /// SetTile.
        /// </summary>
        public virtual void OnCreate()
        {
            LevelObjectives.instance.OnPlayobjectCreated(this);
        }
        void OnMoveFinishRestoreFlag()
        {
            hitByPlayerMove = false;
        }
        /// <summary>
        /// With events enabled, it reports the piece to GameHandler and LevelObjectives and scores
        /// at CurrentTile's position before detaching. That needs a non-null CurrentTile.
        /// </summary>
        protected virtual void OnDestroy(bool disableEvents)
        {
            if (!disableEvents)
            {
                GameHandler.instance.OnPlayobjectDestroyed(this);
                LevelObjectives.instance.OnPlayobjectDestroyed(this);
                GameHandler.instance.OnScoreMade(CurrentTile.GetPosition(), GetScore());
            }

            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishRestoreFlag;
            // The cast picks the single-tile overload, whose null branch exits every tile the
            // piece occupies.
            SetTile((Tile)null);
        }

        /// <summary>
        /// Returns 10 for a NORMAL_CUBE and 40 for any other type.
        /// </summary>
        int GetScore()
        {
            var score = 10;
            if (MainType != PlayObjectType.NORMAL_CUBE)
            {
                score = 40;
            }
            return score;
        }

        public void OnCantClick(CounterByReferance counter)
        {
            if (OnCantClickEvent != null)
            {
                OnCantClickEvent(counter);
            }
        }

        public virtual void OnMoveDownFinish()
        {
            if (OnMoveDownFinishEvent != null)
            {
                OnMoveDownFinishEvent();
            }
        }

        /// <summary>
        /// Default UI is a copy of the NormalCube prefab. Unity's GetComponent returns null if the
        /// prefab lacks a PlayObjectBaseUI.
        /// </summary>
        public virtual PlayObjectBaseUI CreatePlayObjectUI()
        {

            return MonoBehaviour.Instantiate(PrefabsReferance.instance.NormalCube).GetComponent<PlayObjectBaseUI>();
        }

        /// <summary>
        /// Multiplies the straight-line distance in tile units from the given tile to CurrentTile
        /// by GetHitDistanceDelay. For example, tile (2,3) and current tile (5,7) are 5 apart, and
        /// with the default 0.1 the delay is 0.5.
        /// </summary>
        public virtual float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return Vector2.Distance(new Vector2(tile.GetX(), tile.GetY()), new Vector2(CurrentTile.GetX(), CurrentTile.GetY())) * GetHitDistanceDelay();

        }

        public void OnChangeCubeSign(int nearMatchColorsCount)
        {
            if (OnChangeCubeSignEvent != null)
            {
                OnChangeCubeSignEvent(nearMatchColorsCount);
            }
        }

        public void MoveToCenter(Vector3 center, CounterByReferance counter, bool userSwipe)
        {
            if (OnMoveToCenterEvent != null)
            {
                OnMoveToCenterEvent(center, counter, userSwipe);
            }
        }

        public void OnShowCreationEffect(CounterByReferance counter)
        {
            if (OnShowCreationEffectEvent != null)
            {
                OnShowCreationEffectEvent(counter);
            }
        }

        public void OnBoostCombineEffect(bool isClicked)
        {
            if (OnBoostCombineEffectEvent != null)
            {
                OnBoostCombineEffectEvent(isClicked);
            }
        }

        /// <summary>
        /// Listeners are always notified. The logic-side destroy, including tile exit and
        /// unsubscribing, happens only when force is true; otherwise the piece stays on the board.
        /// </summary>
        public virtual void DestroySelfDisableEffect(bool force, bool disableEvents = false)
        {
           
            if (OnDestroySelfDisableEffectEvent != null)
            {
                OnDestroySelfDisableEffectEvent(force, disableEvents);
            }

            if (force)
            {
                OnDestroy(disableEvents);
            }
        }

        /// <summary>
        /// Drops all listeners at once, so no later wrapper call reaches a destroyed UI.
        /// </summary>
        public virtual void UIDestroyed()
        {

            OnCantClickEvent = null;
            OnHitEvent = null;
            OnMoveDownFinishEvent = null;
            OnChangeCubeSignEvent = null;
            OnMoveToCenterEvent = null;
            OnShowCreationEffectEvent = null;
            OnDestroySelfDisableEffectEvent = null;
            OnBoostCombineEffectEvent = null;
        }

        public PlayObjectBaseUI GetUI()
        {
            return GetUIFunc == null ? null : GetUIFunc();
        }
        /// <summary>
        /// True for a fixed set of obstacle types: BOX, LEGO_WHITE, FRONT_ICE, JAIL, SPREADING, the
        /// LEGO, JAR, CRYSTAL_BALL, BALLOON and COLOR_BOX color variants, and several single types.
        /// The method is not virtual, so a new type is counted only if a branch for it is added
        /// here.
        /// </summary>
        public bool GetIsBlockerEase()
        {
            if(MainType == PlayObjectType.BOX)
            {
                return true;
            }else if (MainType == PlayObjectType.LEGO_WHITE)
            {
                return true;
            }else if (MainType == PlayObjectType.FRONT_ICE)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAIL)
            {
                return true;
            }
            else if (MainType == PlayObjectType.SPREADING)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_A)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_B)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_C)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_D)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_E)
            {
                return true;
            }
            else if (MainType == PlayObjectType.LEGO_COLOR_F)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_A)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_B)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_C)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_D)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_E)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_COLOR_F)
            {
                return true;
            }
            else if (MainType == PlayObjectType.JAR_ALL_COLOR)
            {
                return true;
            }
            else if (MainType == PlayObjectType.PENGUINE_ICE)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CHICK_EGG)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALL)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CHOCOLATE_EGG)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BOMB_CRATE)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CRYSTAL_BALL_A)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CRYSTAL_BALL_B)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CRYSTAL_BALL_C)
            {
                return true;
            }else if (MainType == PlayObjectType.CRYSTAL_BALL_D)
            {
                return true;
            }else if (MainType == PlayObjectType.CRYSTAL_BALL_E)
            {
                return true;
            }else if (MainType == PlayObjectType.KIWI)
            {
                return true;
            }else if (MainType == PlayObjectType.ORANGE_JAR)
            {
                return true;
            }
            else if (MainType == PlayObjectType.CLAM)
            {
                return true;
            }
            else if (MainType == PlayObjectType.PINK_CANDY)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOTTLE)
            {
                return true;
            }
            else if (MainType == PlayObjectType.SPACESHIP)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALLOON_A)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALLOON_B)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALLOON_C)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALLOON_D)
            {
                return true;
            }
            else if (MainType == PlayObjectType.BALLOON_E)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOX_A)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOX_B)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOX_C)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOX_D)
            {
                return true;
            }
            else if (MainType == PlayObjectType.COLOR_BOX_E)
            {
                return true;
            }else if (MainType == PlayObjectType.LIGHTBULB)
            {
                return true;;
            }
            return false;
        }
    }
}
