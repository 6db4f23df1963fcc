/*
 * Defines a rocketship board object that charges by collecting cubes of its own color and then
 * blasts a line of tiles. RocketshipLogic listens to the game's destroyed-object events and counts
 * matching cubes. After ten it arms itself, and on the fall-down-finish step it puts its tile on
 * the repeat-hit list. RocketshipUI flies a copy of each collected cube into the rocket and grows
 * a masked fill bar to show progress. When the object has no lives left, the UI spawns the
 * vertical rocket effect and destroys itself. A static flag, cleared when each move finishes, lets
 * at most one rocketship arm per move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MatchThreeTwo
{
    public class RocketshipLogic : PlayObjectBaseLogic
    {
        RocketshipUI uiObject;
        /// <summary>
        /// Shared by every rocketship: set when one arms and cleared in OnMoveFinish. A second
        /// rocketship that reaches zero in the same move has to wait for a later matching cube
        /// after the move ends.
        /// </summary>
        static bool oneDestroyed = false;
        bool canExplode = false;
        /// <summary>
        /// Counts down once per matching cube. The UI receives cubesToCollect / 10 as its fill
        /// value, so the starting 10 and that divisor go together.
        /// </summary>
        int cubesToCollect = 10;
        public RocketshipLogic()
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            PlayobjectDestroyedEvent newEvent = new PlayobjectDestroyedEvent();
            newEvent.referance = this;
            // The priority is the rocket's current Y coordinate. It is read when the event system
            // asks for it rather than at creation, so it follows the tile if the tile changes.
            newEvent.getPriotiy = delegate () { return CurrentTile.GetY(); };
            newEvent.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(newEvent);
            // Keyed by this instance so that Explode can later remove exactly its own entry.
            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }
        void OnMoveFinish()
        {
            oneDestroyed = false;
        }
        void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            bool isCubes = objectLogic.MainType == PlayObjectType.NORMAL_CUBE || objectLogic.MainType == PlayObjectType.CUBE_CHANGE_COLOR;
            // fillConsumed marks a destroyed cube as already counted. When several same-color
            // rocketships listen, each cube feeds only the first one that handles it.
            if (isCubes && SubType == objectLogic.SubType && !objectLogic.fillConsumed)
            {
                objectLogic.fillConsumed = true;
                cubesToCollect--;
                if (uiObject != null)
                {
                    uiObject.OnPlayobjectDestroyed(objectLogic, ((float)cubesToCollect / 10f));
                }


                // The count can go below zero. A rocket blocked by oneDestroyed keeps counting,
                // and its next matching cube after the move ends arms it.
                if (cubesToCollect <= 0 && !oneDestroyed)
                {
                    oneDestroyed = true;
                    canExplode = true;
                    forceHitOnFinishMatch = true;
                    // Arming removes this rocket's own destroyed-event entry, so it stops taking
                    // cubes. The loop stops at the first entry that refers to it.
                    for (int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
                    {

                        if (GameHandler.instance.OnPlayobjectDestroyedEvents[i].referance == this)
                        {
                            GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(i); break;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Runs on fall-down finish. It returns true only when the rocket is armed and this is not
        /// an ignore pass. In that case it unregisters itself, so it fires once, and queues its
        /// tile to be hit again.
        /// </summary>
        bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove || !canExplode)
            {
                return false;
            }
            GameHandler.instance.OnFallDownFinish.Remove(this);
            repeatHitTiles.Add(this.CurrentTile);
            return true;

        }

        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override CanBeHitTypes GetCanBeHitType()
        {
            // EXPLODE_BEFORE is reported only after arming; before that the rocket cannot be hit
            // at all.
            return canExplode ? CanBeHitTypes.EXPLODE_BEFORE : CanBeHitTypes.NONE;
        }
        public override float GetHitDistanceDelay()
        {
            return 0.05f;
        }
        public override bool GetIsHitAsBoost()
        {
            return true;
        }
        public override bool GetIsFallDown()
        {
            return false;
        }
        public override List<Tile> GetHitableTiles()
        {
            // When armed, the result is every tile Board.GetRowX returns for this tile's X
            // coordinate; when unarmed, it is only the rocket's own tile.
            return canExplode ? Board.instance.GetRowX(this.CurrentTile.GetX()) : new List<Tile>() { this.CurrentTile };
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Rocketship).GetComponent<RocketshipUI>();
            return uiObject;
        }


    }
    public class RocketshipUI : PlayObjectBaseUI
    {
        public Sprite[] ColorSprites;
        public SpriteRenderer MainSprite;
        public SpriteRenderer FillBar;
        public SpriteRenderer BackBar;
        public SpriteMask Mask;
        float maskYSize;
        float maskYScale;
        Vector3 barSourcePosition;
        public override void Init()
        {
            // SubType is treated as 1-based: SubType 1 picks index 0 of ColorSprites and of the
            // fill color table.
            Sprite sprite = ColorSprites[((int)objectLogic.SubType) - 1];
            MainSprite.sprite = sprite;
            base.Init();
            this.FillBar.color = ReferanceHandler.instance.CubeMissleFillColors[((int)objectLogic.SubType) - 1];
            this.BackBar.color = ReferanceHandler.instance.CubeMissleFillColors[((int)objectLogic.SubType) - 1];
            this.transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            maskYSize = Mask.sprite.bounds.size.y;
            maskYScale = Mask.transform.localScale.y;
            // The mask starts with zero height, so the bar looks empty. Its original Y size, Y
            // scale and position are kept as the reference for later fill updates.
            Mask.transform.localScale = new Vector3(1, 0, 0);
            barSourcePosition = Mask.transform.localPosition;
            // Each rocket gets a fresh sorting layer, shared by the fill bar and the mask's custom
            // range (orders 0 to 20), so the mask acts only on this rocket's own bar.
            int id = GameHandler.instance.GetNewLayerId();
            FillBar.sortingLayerID = SortingLayerHelper.GetID(id);
            Mask.isCustomRangeActive = true;
            Mask.frontSortingLayerID = SortingLayerHelper.GetID(id);
            Mask.backSortingLayerID = SortingLayerHelper.GetID(id);
            Mask.frontSortingOrder = 20;
            Mask.backSortingOrder = 0;
        }
        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            StartCoroutine(OnPlayobjectDestroyedC(incomingObjectLogic, fillPrecent));
        }
        IEnumerator OnPlayobjectDestroyedC(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            bool projectileArrive = false;
            // The target is captured at the start; the flying cube copy travels from the destroyed
            // cube's tile to this position.
            Vector3 curveSpinTo = this.transform.position;
            GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            effect.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            effect.transform.localScale = Vector3.one;
            var copy = new GameObject();
            Sprite sprite = ReferanceHandler.instance.Items[((int)incomingObjectLogic.SubType) - 1];
            copy.transform.SetParent(effect.transform);
            // The copy is scaled to one tile, then multiplied by the parent canvas's world X
            // scale.
            copy.transform.localScale = GraphicHelper.GetScaleToTileSize(sprite, 1f) * this.transform.GetComponentInParent<Canvas>().transform.lossyScale.x;
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = sprite;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 4;
            CurveLerp cl = effect.GetComponent<CurveLerp>();
            cl.endScale = 0.5f;
            cl.duration = 0.5f;
            cl.bendMultiplyP = 0.5f;
            cl.bendMultiplyN = 0.5f;
            
            
            cl.Show(curveSpinTo, true, () => projectileArrive = true);

            // Polls once per frame until CurveLerp's finish callback sets the flag, so the bar
            // updates only after the cube lands.
            while (!projectileArrive)
            {
                
                yield return null;
            }
            // The incoming value is the fraction still to collect, clamped to 0..1. The mask's
            // height factor is (1 - value) * 0.82 + 0.18, running from 0.18 with everything left
            // to 1 with nothing left. Example: after 3 collected the value is 0.7, so the factor
            // is 0.3 * 0.82 + 0.18 = 0.426. That gives a Y scale of 0.426 * maskYScale and a Y
            // offset of -0.5 * maskYSize + 0.213 * maskYSize. A negative count clamps to 0 and
            // gives a full bar.
            float startf = 0.18f;
            float endf = 1f;
            float delta = endf - startf;
            fillPrecent = fillPrecent > 1 ? 1 : fillPrecent;
            fillPrecent = fillPrecent < 0 ? 0 : fillPrecent;
            Mask.transform.localPosition = new Vector3(barSourcePosition.x, barSourcePosition.y + -maskYSize * 0.5f + maskYSize * 0.5f * ((1f - fillPrecent) * delta + startf), 0);
            Mask.transform.localScale = new Vector3(1, maskYScale * ((1f - fillPrecent) * delta  + startf), 0);
            StartCoroutine(OnCantClick(new CounterByReferance()));
        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // Only the final hit triggers the blast. The counter is raised and handed to the
            // RocketEffect before this object is hidden and destructed.
            if (objectLogic.objectLives == 0)
            {
                counter.counter++;
                var effectVertical = ReferanceHandler.Get(ReferanceHandler.instance.CubeVerticalRocketEffect);
                effectVertical.transform.position = this.transform.position;
                effectVertical.SetActive(true);
                effectVertical.GetComponent<RocketEffect>().Counter = counter;
                this.gameObject.SetActive(false);
                Audio.instance.playSound("BlockBlast-Rocket",0.05f);
                Destruct(false);
            }

        }
    }
}
