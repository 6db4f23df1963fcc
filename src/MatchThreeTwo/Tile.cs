/*
 * Represents one board cell and keeps the list of pieces it currently holds. Init runs once per
 * tile, after Create has supplied coordinates and existence data for every tile. It links the tile
 * to its neighbours and to the nearest existing tiles above and below, places and scales it on the
 * board, and builds edge and corner border sprites. Hits come in through SetDirectHitData and
 * ActHitTilesData and spread to neighbours through OnHitByNeighbor. Flags and pending data shared
 * by these calls are reset either when the hit action finishes or when GameHandler raises its
 * recursive fall-finished event. The remaining queries read ObjectsInTile to answer falling, hint,
 * shuffle, spreading, match and objective-progress questions for the board logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TileData = BlockBlastTwo.TileData;

namespace MatchThreeTwo
{
    public class Tile : MonoBehaviour
    {
        public static int SearchIndex;
        public int RecursiveSearchCounter;
        /// <summary>
        /// Supplies X, Y and Exist. Create must set it before Init or any GetX, GetY or IsExist
        /// call, including calls made from neighbouring tiles' Init.
        /// </summary>
        public TileData tileData;
        /// <summary>
        /// Entries are kept unique by OnPlayObjectEnter. List order matters, because GetMainObject,
        /// GetObjectForHint and GetTouchableObject all return the first entry that qualifies.
        /// </summary>
        public List<PlayObjectBaseLogic> ObjectsInTile = new List<PlayObjectBaseLogic>();
        public SpriteRenderer TileImage;
        /// <summary>
        /// Computed in SetNeighbors. It is true when no existing tile was found within 12 cells
        /// straight above this one.
        /// </summary>
        public bool IsCreationSpot;
        /// <summary>
        /// Computed in SetNeighbors. It is true when no existing tile was found within 12 cells
        /// straight below this one.
        /// </summary>
        public bool IsBottomSpot;
        /// <summary>
        /// The nearest existing tile above, found by SetNeighbors, which skips missing and
        /// non-existing cells. TileUnder is the reverse link, and it is written by the lower tile's
        /// SetNeighbors, not by this tile's.
        /// </summary>
        public Tile TileAbove;
        public Tile TileUnder;
        /// <summary>
        /// Holds whatever Board.GetTile(..., false) returns for the four orthogonal cells, in the
        /// order right, left, up, down. HitNeighbors and the objective count walk this list.
        /// </summary>
        public List<Tile> Neighbors = new List<Tile>();
        /// <summary>
        /// Holds every border renderer created by SetBoarders, so that SetGraphicsWC can recolour
        /// them later.
        /// </summary>
        List<Transform> borders = new List<Transform>();
        /// <summary>
        /// Latch set by the first OnDirectHit, after which further calls return at once.
        /// </summary>
        bool TileHittedDirect;
        /// <summary>
        /// Set when the tile takes a hit, either in the ActHitTilesData action or in a successful
        /// OnHitByNeighbor. It stays set until OnFallDownFinish, so that within one cascade a
        /// neighbour's splash cannot hit this tile again.
        /// </summary>
        bool TileHittedByNeighbor;
        public bool IsBig;
        /// <summary>
        /// Guards Init so that setup and the event subscription happen only once. Later Init calls
        /// only clear the tile's pieces.
        /// </summary>
        bool inited;

        public Texture2D edgeTexture;

        /// <summary>
        /// Produces debug text: coordinates, the creation-spot flag, and the main and sub type of
        /// each held object in list order.
        /// </summary>
        public override string ToString()
        {
            string objsText = "objs " + ObjectsInTile.Count+" ";
            for (int i = 0; i < ObjectsInTile.Count; i++)
                objsText += (" " + ObjectsInTile[i].MainType + " " + ObjectsInTile[i].SubType);
            return "tile " + GetX() + "," + GetY() + " crt " + IsCreationSpot+ " "+ objsText;
        }
        public void Create(TileData data)
        {
            this.tileData = data;
        }
        /// <summary>
        /// The order of steps matters. SetBoarders reads TileImage.sprite, which SetPosition
        /// replaces, so it must run after SetPosition. SetNeighbors reads other tiles' IsExist, so
        /// every tile needs Create before the first Init.
        /// </summary>
        public void Init()
        {
            if(inited == false)
            {
                inited = true;
                SetGraphics();
                SetNeighbors();
                SetPosition();
                SetBoarders();
                // Subscribed only on the first Init, so the handler never runs twice per event. It
                // clears TileHittedByNeighbor after each fall.
                GameHandler.instance.OnFallDownFinishRecursive += OnFallDownFinish;
            }
            else
            {
                // Iterates from the end so that indices stay valid if destroying an object removes
                // it from ObjectsInTile during the loop.
                for (int i = ObjectsInTile.Count-1; i >= 0; i--)
                {
                    ObjectsInTile[i].DestroySelfDisableEffect(true, true);
                }
            }
        }

        public void CreatePlayObject(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType = PlayObject.PlayObjectType.NONE)
        {

        }

        /// <summary>
        /// Parents the tile to the board, places it by grid coordinates, and scales it so its
        /// sprite spans exactly one tile size. For example, with a tile size of 100, an X of 0 and
        /// a board width of 800, x = -400 + 0 + 50 = -350, which is the centre of the first column.
        /// The same formula applies to y.
        /// </summary>
        private void SetPosition()
        {
            IsBig = false;
            float multiY = 1f;

            float tileSize = Board.instance.GetTileSize();
            // Passing false keeps the local values set below, rather than preserving the current
            // world position.
            transform.SetParent(Board.instance.BoardParent, false);
            // The ratio of tile size to sprite bounds makes the rendered sprite exactly one tile
            // wide. The scale is recomputed after the sprite swap because the new sprite's bounds
            // can differ.
            float scaleX = tileSize / TileImage.sprite.bounds.size.x;
            float scaleY = (tileSize / TileImage.sprite.bounds.size.y) * multiY;
            transform.localScale = new Vector3(scaleX, scaleY, 0);

            float x = -(Board.instance.BoardParent.sizeDelta.x / 2f) + (tileSize * GetX()) + (tileSize * 0.5f);
            float yOfs = 0.5f;
            float y = -(Board.instance.BoardParent.sizeDelta.y / 2f) + (tileSize * GetY()) + (tileSize * yOfs);
            transform.localPosition = new Vector3(x, y, -1);
            
            TileImage.sprite = Board.instance.EmptyImage.GetComponent<SpriteRenderer>().sprite;
            TileImage.drawMode = SpriteDrawMode.Sliced;
            // A new material copied from the shared one, so the SetMatVals values set here change
            // only this tile's material and not other users of the shared material.
            TileImage.material = new Material(Board.instance.EmptyImage.GetComponent<SpriteRenderer>().sharedMaterial);
            SetMatVals(TileImage.material, 4f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);
            scaleX = tileSize / TileImage.sprite.bounds.size.x;
            scaleY = (tileSize / TileImage.sprite.bounds.size.y) * multiY;
            transform.localScale = new Vector3(scaleX, scaleY, 0);
        }

        /// <summary>
        /// Writes four floats to the material under the shader property names _X, _Y, _W and _H.
        /// Every border piece and the tile body are told apart only by these values.
        /// </summary>
        private void SetMatVals(Material mat, float x, float y, float w, float h)
        {
            mat.SetFloat("_X", x);
            mat.SetFloat("_Y", y);
            mat.SetFloat("_W", w);
            mat.SetFloat("_H", h);
        }

        /// <summary>
        /// Snapshots filled by CachePosition. GetPosition and GetLocalPositionForPlayObject return
        /// them, and they read as zero vectors until CachePosition has been called after placement.
        /// </summary>
        Vector3 cachedPosition;
        Vector3 cachedLocalPosition;

        public void CachePosition()
        {
            cachedPosition = transform.position;
            cachedLocalPosition = transform.localPosition;
        }
        private void SetGraphics()
        {
            // Non-existing cells keep their GameObject but draw no body. SetBoarders also returns
            // early for them.
            TileImage.enabled = IsExist();
        }
        /// <summary>
        /// Colours the tile in a checker pattern. Position is bucketed into block indices, and
        /// cells whose X and Y indices share parity get TileColors[0], while the others get
        /// TileColors[1]. For example, indices (0,0) and (1,1) get colour 0, and (1,0) gets colour
        /// 1.
        /// </summary>
        public void SetGraphicsSS()
        {
            int BlockX = (int)(transform.localPosition.x / 80f) + 4;
            int BlockY = (int)(transform.localPosition.y / 80f) + 4;
            bool isTileEven = (BlockX % 2 == 0 && BlockY % 2 == 0) || (BlockX % 2 == 1 && BlockY % 2 == 1);
            Color tileColor = isTileEven ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1];

            TileImage.color = tileColor;
            // GetComponentsInChildren includes the tile's own renderer first, so index 1 is the
            // first child renderer, and at least one child renderer must exist. Only that one gets
            // the border colour, while SetGraphicsWC colours every entry in borders.
            TileImage.GetComponentsInChildren<SpriteRenderer>()[1].color = ReferanceHandler.instance.BoarderColor;
        }
        public void SetGraphicsWC()
        {
            int BlockX = (int)(transform.localPosition.x / 80f) + 4;
            int BlockY = (int)(transform.localPosition.y / 80f) + 4;
            bool isTileEven = (BlockX % 2 == 0 && BlockY % 2 == 0) || (BlockX % 2 == 1 && BlockY % 2 == 1);
            TileImage.color = isTileEven ? WebCreatorGraphicPool.instance.TileColors[0] : WebCreatorGraphicPool.instance.TileColors[1];
            for (int i = 0; i < borders.Count; i++)
                borders[i].GetComponent<SpriteRenderer>().color = WebCreatorGraphicPool.instance.BoarderColor;
        }
        /// <summary>
        /// Adds a child sprite for each open side and corner. A side is open when
        /// Board.GetTile(..., true) returns null there. An outer corner needs both adjoining sides
        /// and the diagonal open. An inner corner piece is added where a side is open but the
        /// diagonal cell beyond it is present.
        /// </summary>
        private void SetBoarders()
        {
            

            if (IsExist() == false)
            {
                return;
            }

            bool boarderLeft = Board.GetTile(GetX() - 1, GetY(), true) == null;
            bool boarderRight = Board.GetTile(GetX() + 1, GetY(), true) == null;
            bool boarderTop = Board.GetTile(GetX(), GetY() + 1, true) == null;
            bool boarderBottom = Board.GetTile(GetX(), GetY() - 1, true) == null;
            bool boarderLTC = boarderLeft && boarderTop && Board.GetTile(GetX() - 1, GetY() + 1, true) == null;
            bool boarderRTC = boarderRight && boarderTop && Board.GetTile(GetX() + 1, GetY() + 1, true) == null;
            bool boarderLBC = boarderBottom && boarderLeft && Board.GetTile(GetX() - 1, GetY() - 1, true) == null;
            bool boarderRBC = boarderBottom && boarderRight && Board.GetTile(GetX() + 1, GetY() - 1, true) == null;
            bool boarderLTAC = boarderLeft && Board.GetTile(GetX() - 1, GetY() + 1, true) != null;
            bool boarderLBAC = boarderLeft && Board.GetTile(GetX() - 1, GetY() - 1, true) != null;
            bool boarderRTAC = boarderRight && Board.GetTile(GetX() + 1, GetY() + 1, true) != null;
            bool boarderRBAC = boarderRight && Board.GetTile(GetX() + 1, GetY() - 1, true) != null;

            float size = TileImage.sprite.bounds.size.x;
            // Equals one full sprite width. For a sprite 1 unit wide, side pieces sit 1 unit from
            // the centre, which is the neighbouring cell's position in the tile's local space.
            float boarderSize = size * 0.5f + size * 0.5f;

            // Side pieces sort two below the tile body. Outer and inner corner pieces sort one
            // below it, so corners draw over sides.
            int zOrder = -2;

            int zOrder2 = -1;

            int zOrderTop = -1;

            float mult = 1;

            if (boarderLeft)
            {
                Vector3 localPos = new Vector3(-boarderSize, 0, 0);
                // Accessing sr.material gives this renderer its own material instance, so each
                // piece keeps its own SetMatVals values.
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 2f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);
                
                borders.Add(sr.transform);
                // Compares the tile sprite's local size with the new piece's world bounds after
                // parenting. Multiplying by lossyScale.y then sets the piece's local scale to
                // match one tile. The same steps repeat for every piece below.
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale1 = sr.transform.localScale;
                _scale1.x = boundsXDif * sr.transform.lossyScale.y;
                _scale1.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale1;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderRight)
            {
                Vector3 localPos = new Vector3(boarderSize, 0, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 6f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderTop)
            {
                Vector3 localPos = new Vector3(0, boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 4f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderBottom)
            {
                Vector3 localPos = new Vector3(0, -boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 4f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderLTC)
            {
                Vector3 localPos = new Vector3(-boarderSize, boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder2;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 2f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderRTC)
            {
                Vector3 localPos = new Vector3(boarderSize, boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder2;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 6f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderLBC)
            {
                Vector3 localPos = new Vector3(-boarderSize, -boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder2;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 2f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderRBC)
            {
                Vector3 localPos = new Vector3(boarderSize, -boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrder2;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 6f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            // This inner corner piece is drawn at half scale and moved toward the edge. For a
            // sprite 1 unit wide, its position becomes (-0.75, 0.25), on the left side near the
            // upper corner.
            if (boarderLTAC)
            {
                Vector3 localPos = new Vector3(-boarderSize, boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrderTop;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 11f / 18f, 11f / 18f, 1f / 18f, 1f / 18f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x *0.5f;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y*0.5f ;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y;
                _scale.y = boundsYDif * sr.transform.lossyScale.y;
                sr.transform.localScale = _scale;
                localPos.x *= 0.75f;
                localPos.y *= 0.25f;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderLBAC)
            {
                Vector3 localPos = new Vector3(-boarderSize, -boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrderTop;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 11f / 18f, 1f / 3f, 1f / 18f, 1f / 18f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y*0.5f;
                _scale.y = boundsYDif * sr.transform.lossyScale.y * 0.5f;
                sr.transform.localScale = _scale;
                localPos.x *= 0.75f;
                localPos.y *= 0.25f;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderRTAC)
            {
                Vector3 localPos = new Vector3(boarderSize, boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrderTop;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 1f / 3f, 11f / 18f, 1f / 18f, 1f / 18f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y * 0.5f;
                _scale.y = boundsYDif * sr.transform.lossyScale.y * 0.5f;
                sr.transform.localScale = _scale;
                localPos.x *= 0.75f;
                localPos.y *= 0.25f;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
            if (boarderRBAC)
            {
                Vector3 localPos = new Vector3(boarderSize, -boarderSize, 0);
                SpriteRenderer sr = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                sr.sortingOrder = TileImage.sortingOrder + zOrderTop;
                sr.transform.SetParent(transform, false);
                SetMatVals(sr.material, 1f / 3f, 1f / 3f, 1f / 18f, 1f / 18f);
                borders.Add(sr.transform);
                float boundsXDif = TileImage.sprite.bounds.size.x / sr.bounds.size.x;
                float boundsYDif = TileImage.sprite.bounds.size.y / sr.bounds.size.y;
                Vector3 _scale = sr.transform.localScale;
                _scale.x = boundsXDif * sr.transform.lossyScale.y * 0.5f;
                _scale.y = boundsYDif * sr.transform.lossyScale.y * 0.5f;
                sr.transform.localScale = _scale;
                localPos.x *= 0.75f;
                localPos.y *= 0.25f;
                sr.transform.localPosition = localPos;
                sr.transform.localScale *= mult;
            }
        }

        private void CreateBoarder(Vector3 localPosition, Vector2 sizeDelta)
        {
            Transform border = Instantiate(Board.instance.EmptyImage).transform;
            border.SetParent(transform, false);
            float scaleX = sizeDelta.x / TileImage.sprite.bounds.size.x;
            float scaleY = sizeDelta.y / TileImage.sprite.bounds.size.y;
            border.localScale = new Vector3(scaleX, scaleY, 1f);
            border.localPosition = localPosition;
            border.GetComponent<SpriteRenderer>().color = ReferanceHandler.instance.BoarderColor;
            borders.Add(border);
        }

        /// <summary>
        /// Gathers orthogonal neighbours, then scans up to 12 cells up and down the column. In the
        /// upward scan, missing or non-existing cells set IsCreationSpot, while the first existing
        /// cell becomes TileAbove, clears the flag and stops the scan. For example, on the top row
        /// every cell above is missing, so IsCreationSpot stays true.
        /// </summary>
        private void SetNeighbors()
        {
            if (Board.GetTile(GetX() + 1, GetY(), false) != null)
            {
                Neighbors.Add(Board.GetTile(GetX() + 1, GetY(), false));
            }
            if (Board.GetTile(GetX() - 1, GetY(), false) != null)
            {
                Neighbors.Add(Board.GetTile(GetX() - 1, GetY(), false));
            }
            if (Board.GetTile(GetX(), GetY() + 1, false) != null)
            {
                Neighbors.Add(Board.GetTile(GetX(), GetY() + 1, false));
            }
            if (Board.GetTile(GetX(), GetY() - 1, false) != null)
            {
                Neighbors.Add(Board.GetTile(GetX(), GetY() - 1, false));
            }
            int yPos = GetY();
            int xPos = GetX();
            for (int i = 1; i < 13; i++)
            {
                Tile tile = Board.GetTile(xPos, yPos + i, false);
                if (tile != null)
                {
                    if (tile.IsExist())
                    {
                        if (TileAbove == null)
                        {
                            TileAbove = tile;
                            tile.TileUnder = this;
                            // A gap below an existing tile does not make this a creation spot,
                            // because the flag is cleared whenever an existing tile is found
                            // above.
                            IsCreationSpot = false;
                            break;
                        }
                    }
                    else
                    {
                        IsCreationSpot = true;
                    }
                }
                else
                {
                    IsCreationSpot = true;
                }
            }
            // Mirrors the upward scan for IsBottomSpot. It ends false as soon as any existing tile
            // lies below within 12 cells.
            for (int i = 1; i < 13; i++)
            {
                Tile tile = Board.GetTile(xPos, yPos - i, false);
                if (tile != null)
                {
                    if (tile.IsExist())
                    {
                        IsBottomSpot = false;
                        break;
                    }
                    else
                    {
                        IsBottomSpot = true;
                    }
                }
                else
                {
                    IsBottomSpot = true;
                }
            }
        }
        public int GetX()
        {
            return tileData.X;
        }
        public int GetY()
        {
            return tileData.Y;
        }
        public bool IsExist()
        {
            return tileData.Exist;
        }
        public PlayObject GetUnFallingObject()
        {
            PlayObject returnObj = null;
            return returnObj;
        }
        public PlayObject GetSpreading()
        {
            return null;
        }
        /// <summary>
        /// Adds the object once. OnTileFree(this, false) is raised only when the tile now holds a
        /// main object, so entering a non-main object does not mark the tile occupied.
        /// OnTileChanged is raised on every call.
        /// </summary>
        public void OnPlayObjectEnter(PlayObjectBaseLogic playObject)
        {
            if (ObjectsInTile.Contains(playObject) == false)
                ObjectsInTile.Add(playObject);


            if (IsFree() == false)
            {
                GameHandler.instance.OnTileFree(this, false);
            }

            GameHandler.instance.OnTileChanged(this);

        }
        /// <summary>
        /// A null object or one not in the list leaves ObjectsInTile unchanged, but the free check
        /// and OnTileChanged still run.
        /// </summary>
        public void OnPlayObjectExit(PlayObjectBaseLogic playObject)
        {
            if (playObject != null)
            {
                if (ObjectsInTile.Contains(playObject))
                {
                    ObjectsInTile.Remove(playObject);
                }
            }
            // The tile is reported free whenever no main object remains, even if non-main objects
            // stay in the list.
            if (IsFree() == true && GetUnFallingObject() == null)
            {
                GameHandler.instance.OnTileFree(this, true);
            }

            GameHandler.instance.OnTileChanged(this);

        }

        /// <summary>
        /// Free means no object reports GetIsMain. Non-main objects may still be present.
        /// </summary>
        public bool IsFree()
        {
            return GetMainObject() == null;
        }
        public void OnSelect(PlayObject.PlayObjectType creationType)
        {
        }
        public void OnUnSelect()
        {
        }
        public void OnDirectHit(PlayObject.PlayObjectType creationType = PlayObject.PlayObjectType.NONE, CounterByReferance counter = null, float delay = 0, List<Tile> affectedTiles = null, PlayObject.PlayObjectColor changeToColor = default(PlayObject.PlayObjectColor), bool ignoreEffect = false)
        {
            // Only the first call has any effect. TileHittedDirect is not cleared by
            // OnFallDownFinish.
            if (TileHittedDirect)
                return;
            TileHittedDirect = true;
        }

        private bool CanHitNeighbors()
        {
            if (ObjectsInTile.Count == 0)
                return false;

            bool canHitNeighbors = true;
            return canHitNeighbors;
        }
        /// <summary>
        /// Any existing tile qualifies, whatever it holds. Non-existing tiles never qualify.
        /// </summary>
        public bool CanUseForSpreading()
        {
            if (IsExist() == false)
                return false;
            if (ObjectsInTile.Count == 0)
                return true;
            return true;
        }
        /// <summary>
        /// Returns the first main object in list order, or null when there is none.
        /// </summary>
        public PlayObjectBaseLogic GetMainObject()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
                if (ObjectsInTile[i].GetIsMain())
                    return ObjectsInTile[i];

            return null;
        }
        /// <summary>
        /// When the user clicked, any object that blocks tile touch makes the whole tile give null,
        /// and walls give null in every case. Otherwise it returns the first cube, missile, bomb,
        /// colour switch or colour-changing cube found.
        /// </summary>
        public PlayObjectBaseLogic GetObjectForHint(bool userClicked)
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (userClicked)
                {
                    if(ObjectsInTile[i].GetIsBlockTileTouch())
                        return null;
                }
            }
            if (IsWall())
                return null;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.BOMB
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR
                    )
                    return ObjectsInTile[i];
            }
            return null;
        }
        /// <summary>
        /// Uses the same touch-block and wall rules as GetObjectForHint, but returns the first
        /// object that reports GetCanBeTouched.
        /// </summary>
        public PlayObjectBaseLogic GetTouchableObject(bool userClicked = false)
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (userClicked)
                {
                    if (ObjectsInTile[i].GetIsBlockTileTouch())
                        return null;
                }

            }
            if (IsWall())
                return null;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetCanBeTouched())
                    return ObjectsInTile[i];
            }
            return null;
        }
        /// <summary>
        /// A tile counts as a wall if any held object is one of the five wall types.
        /// </summary>
        public bool IsWall()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_A ||
                    ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_B ||
                    ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_C ||
                    ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_D ||
                    ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_E)
                    return true;
            return false;
        }
        /// <summary>
        /// Passes the failed click on to every held object with the shared counter.
        /// </summary>
        public void OnCantClick(CounterByReferance counter)
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
                ObjectsInTile[i].OnCantClick(counter);
        }

        /// <summary>
        /// The smallest parent delay that GetHitableTiles has accepted since the last hit action
        /// finished. 9999 serves as the starting value, and the ActHitTilesData action restores it.
        /// </summary>
        public float lowestParentDelay = 9999;
        /// <summary>
        /// Only a call whose delay is no larger than any earlier one collects tiles, and later
        /// calls with a larger delay get an empty list. For example, after 0.3 is accepted, a call
        /// with 0.5 returns empty and a call with 0.2 collects again. An empty tile returns an
        /// empty list but still lowers the stored delay.
        /// </summary>
        public List<Tile> GetHitableTiles(float parentDelay)
        {
            List<Tile> hitableTiles = new List<Tile>();
            if (parentDelay <= lowestParentDelay)
            {
                lowestParentDelay = parentDelay;
                for (int i = 0; i < ObjectsInTile.Count; i++)
                {
                    // A jail, or any object refusing a hit on this tile, limits the result to this
                    // tile alone and drops tiles gathered from earlier objects.
                    if (IsJail() || ObjectsInTile[i].GetLogicHitCountOnTile(this) == false)
                    {
                        return new List<Tile>() { this };
                    }

                    // Merges every object's hit tiles into one list, keeping each tile once.
                    List<Tile> canHit = ObjectsInTile[i].GetHitableTiles();
                    for (int j = 0; j < canHit.Count; j++)
                    {
                        if (hitableTiles.Contains(canHit[j]) == false)
                            hitableTiles.Add(canHit[j]);
                    }
                }
            }
            return hitableTiles;
        }

        public HitTreeData pendingHitData;
        float pendingDelay;
        /// <summary>
        /// Keeps the hit with the smallest delay. The first call is always accepted, a smaller
        /// delay replaces the stored hit, and an equal or larger one is rejected. For example, 0.2
        /// is stored, 0.1 replaces it and 0.3 returns false. The return value tells the caller
        /// whether this hit will be the one applied.
        /// </summary>
        public bool SetDirectHitData(HitTreeData data, float delay)
        {
            if (pendingHitData==null || delay < pendingDelay)
            {
                pendingHitData = data;
                pendingDelay = delay;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies the stored pending hit. The counter is raised now and lowered only at the end of
        /// the action, so it counts hits that are still running, including delayed ones.
        /// SetDirectHitData must have stored data first, because the action reads pendingHitData
        /// and its parent.
        /// </summary>
        public void ActHitTilesData(CounterByReferance counter, bool ignoreCreation)
        {
            counter.counter++;
            Action action = () =>
            {
                // Set before hitting so that splash coming back from neighbours during this hit is
                // ignored until the fall finishes.
                TileHittedByNeighbor = true;
                bool canHitNeighbors = false;

                // Only objects at the highest destroy priority are hit. Because the maximum starts
                // at 0, only objects at priority 0 or above can be chosen. For example, with
                // priorities 2 and 1 on the tile, only the priority 2 object is hit.
                int priority = 0;
                for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    if (ObjectsInTile[i].GetDestroyPriority() > priority)
                        priority = ObjectsInTile[i].GetDestroyPriority();
                }
                for (int i = ObjectsInTile.Count-1; i >= 0; i--)
                {

                    if (ObjectsInTile[i].GetDestroyPriority() == priority)
                    {
                        if (ObjectsInTile[i].GetCanHitNeighbor())
                        {
                            canHitNeighbors = true;
                        }
                        // PreOnHit runs for every object at the top priority, even those that then
                        // refuse the hit.
                        ObjectsInTile[i].PreOnHit(pendingHitData, counter);
                        if (ObjectsInTile[i].GetCanBeHit(pendingHitData))
                        {
                            // GetLogicHitCountOnTile decides whether the object may take another
                            // hit on this tile, and SetLogicHitCountOnTile records this one before
                            // OnHit.
                            if (ObjectsInTile[i].GetLogicHitCountOnTile(this))
                            {
                                ObjectsInTile[i].SetLogicHitCountOnTile(this);
                                ObjectsInTile[i].OnHit(pendingHitData, counter, ignoreCreation);

                            }
                        }
                    }
                }

                bool skip = false;
                // A hit whose parent came from a colour switch does not spread to neighbours, even
                // when a hit object could spread it.
                if (pendingHitData.parent.hitData != null)
                {
                    var lastTile = pendingHitData.parent.hitData.playObject;
                    skip = lastTile.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH;
                }
                if (canHitNeighbors&& skip == false)
                {
                    HitNeighbors(counter, pendingHitData);
                }
                
                // Clears the pending state and the delay gate so the tile can take part in the
                // next hit tree.
                pendingHitData = null;
                pendingDelay = 0;
                lowestParentDelay = 9999;

                counter.counter--;
            };
            
            // A positive delay waits in a coroutine on this component. In logic-only mode it runs
            // at once, so simulated hits resolve synchronously.
            if (pendingDelay > 0)
            {
                if (GameHandler.instance.OnlyLogic == false)
                    StartCoroutine(DelayAction(pendingDelay, action));
                else
                    action.Invoke();
            }
            else
                action.Invoke();
        }
        /// <summary>
        /// Passes the same hit data and counter to every neighbour. Each neighbour's own
        /// TileHittedByNeighbor flag stops repeats.
        /// </summary>
        void HitNeighbors(CounterByReferance counter, HitTreeData data)
        {
            
            for(int i = 0; i < Neighbors.Count; i++)
            {
                Neighbors[i].OnHitByNeighbor(counter, data);
            }
        }
        /// <summary>
        /// The first pass runs PreOnHit on objects that accept neighbour hits and finds their top
        /// destroy priority. The second pass hits only objects at that priority. The flag is set
        /// only when an object is actually hit, so a tile with nothing hittable can still take a
        /// later neighbour's hit.
        /// </summary>
        public void OnHitByNeighbor(CounterByReferance counter, HitTreeData data)
        {
            if (TileHittedByNeighbor)
                return;
            int priority = 0;
            for (int i = ObjectsInTile.Count-1; i >= 0; i--)
            {
                if (ObjectsInTile[i].GetCanBeHitByNeighbor() == false)
                    continue;
                ObjectsInTile[i].PreOnHit(data, counter);
                if (ObjectsInTile[i].GetDestroyPriority() > priority)
                    priority = ObjectsInTile[i].GetDestroyPriority();
            }
            for (int i = ObjectsInTile.Count-1; i >= 0; i--)
            {
                if (ObjectsInTile[i].GetCanBeHitByNeighbor() == false)
                    continue;
                if (ObjectsInTile[i].GetCanBeHit(data))
                {
                    if (ObjectsInTile[i].GetDestroyPriority() == priority && ObjectsInTile[i].GetLogicHitCountOnTile(this))
                    {
                        ObjectsInTile[i].SetLogicHitCountOnTile(this);
                        
                        if (ObjectsInTile[i].GetDestroyPriority() == priority)
                        {
                            TileHittedByNeighbor = true;
                            // Neighbour hits always pass true as the third argument, unlike direct
                            // hits, which pass the caller's ignoreCreation.
                            ObjectsInTile[i].OnHit(data, counter, true);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Iterates from the end so that indices stay valid if an object leaves the tile while
        /// moving.
        /// </summary>
        public void OnMoveToCenter(Vector3 center, CounterByReferance counter, bool userSwipe)
        {
            for (int i = ObjectsInTile.Count-1; i >= 0; i--)
            {
                ObjectsInTile[i].MoveToCenter(center, counter, userSwipe);
            }
        }
        /// <summary>
        /// The delay comes from the main object, and it is 0 for a tile without one.
        /// </summary>
        public float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            PlayObjectBaseLogic main = GetMainObject();
            if (main != null)
                return main.GetUIHitDelay(tile, hitableTiles);
            return 0;
        }
        /// <summary>
        /// The WaitForSeconds enumerator lets StartCoroutine run the action after the delay.
        /// </summary>
        IEnumerator<WaitForSeconds> DelayAction(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action.Invoke();
        }

        public void ChangeCubeSign(int nearMatchColorsCount)
        {
            var main = GetMainObject();
            if (main != null)
            {
                main.OnChangeCubeSign(nearMatchColorsCount);
            }
        }

        /// <summary>
        /// Returns the last object in list order that falls. Any object that blocks falling makes
        /// the result null, even one later in the list. For example, with a falling cube followed
        /// by a blocking object, the result is null.
        /// </summary>
        public PlayObjectBaseLogic GetFallDownObject()
        {
            PlayObjectBaseLogic nonFallingObj = null;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetIsFallDown())
                {
                    nonFallingObj = ObjectsInTile[i];
                }
                if(ObjectsInTile[i].GetIsBlockFallDown())
                    return null;
            }
            return nonFallingObj;
        }
        /// <summary>
        /// True if any held object is a jail or chains. Such tiles limit GetHitableTiles to
        /// themselves.
        /// </summary>
        public bool IsJail()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.JAIL
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CHAINS)
                    return true;
            }
            return false;
        }

        private void OnFallDownFinish()
        {
            TileHittedByNeighbor = false;
        }

        /// <summary>
        /// Starts at 2 for an existing tile and at -1 otherwise, then takes the smallest of that
        /// and each object's priority. For example, an existing tile holding objects with
        /// priorities 3 and 1 gives 1, and an empty existing tile gives 2.
        /// </summary>
        public int GetSpreadPriority()
        {
            int priority = IsExist() ? 2 : -1;
            for (int i = 0; i < ObjectsInTile.Count; i++)
                priority = ObjectsInTile[i].GetSpreadPriority() < priority ? ObjectsInTile[i].GetSpreadPriority() : priority;
            return priority;
        }

        /// <summary>
        /// Requires an existing tile with at least one normal cube, boost or colour-changing cube.
        /// Empty tiles are excluded.
        /// </summary>
        public bool CanUseForShuffle()
        {
            if (IsExist() == false)
                return false;
            if (ObjectsInTile.Count == 0)
                return false;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE
                    || ObjectsInTile[i].GetIsBoost()
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR
                    )
                {
                    
                    return true;
                }
            }
            return false;
        }
        public Vector3 GetPosition()
        {
            return cachedPosition;
        }
        public Vector3 GetLocalPositionForPlayObject()
        {

            return cachedLocalPosition;
        }

        /// <summary>
        /// Counts objectives and easing blockers that hitting this tile would progress, returned as
        /// [objectives, ease]. Each object is stamped with the current
        /// PlayObjectBaseLogic.FakeHitCount and skipped once it matches it. As a result, calls over
        /// several tiles with the same value count each object once, and a new pass needs a new
        /// FakeHitCount.
        /// </summary>
        public int[] GetIsProgressObjectiveCompletion()
        {
            int progressObjectiveCount = 0;
            int progressEaseObjectiveCount = 0;
            bool columnCounted = false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MyFakeHitCount == PlayObjectBaseLogic.FakeHitCount)
                    continue;
                ObjectsInTile[i].MyFakeHitCount = PlayObjectBaseLogic.FakeHitCount;
                // Objects whose hit type is NON never count toward either total.
                if (ObjectsInTile[i].GetCanBeHitType() != PlayObjectBaseLogic.CanBeHitTypes.NON)
                    if(LevelObjectives.instance.IsObjective(ObjectsInTile[i]))
                        progressObjectiveCount++;


                if (ObjectsInTile[i].GetCanBeHitType() != PlayObjectBaseLogic.CanBeHitTypes.NON)
                    if (ObjectsInTile[i].GetIsBlockerEase())
                        progressEaseObjectiveCount++;

                // Tiles returned for this column that sit higher than this tile add one objective
                // for each toy or helicopter they hold. These objects are not stamped.
                List<Tile> colTilesWithOffset = columnCounted ? new List<Tile>() : Board.instance.GetRowX(GetX(), 0);
                columnCounted = true;
                for (int n = 0; n < colTilesWithOffset.Count; n++)
                {
                    if (colTilesWithOffset[n].GetY() <= GetY())
                        continue;
                    for (int j = 0; j < colTilesWithOffset[n].ObjectsInTile.Count; j++)
                    {
                        var obj = colTilesWithOffset[n].ObjectsInTile[j];
                        if (obj.MainType == PlayObjectBaseLogic.PlayObjectType.TOY || obj.MainType == PlayObjectBaseLogic.PlayObjectType.HELICOPTER)
                            progressObjectiveCount++;
                    }
                }

                // If the object can hit neighbours, neighbour objects that accept neighbour hits
                // are counted too, each stamped so it counts once. A SAME_COLOR object counts only
                // when its SubType matches this object's. For example, a red cube beside a
                // SAME_COLOR blue blocker does not count it.
                if (ObjectsInTile[i].GetCanHitNeighbor())
                {
                    for (int k = 0; k < Neighbors.Count; k++)
                    {
                        for (int m = 0; m < Neighbors[k].ObjectsInTile.Count; m++)
                        {
                            var obj = Neighbors[k].ObjectsInTile[m];
                            if (obj.GetCanBeHitByNeighbor())
                            {
                                if (obj.MyFakeHitCount == PlayObjectBaseLogic.FakeHitCount)
                                    continue;
                                obj.MyFakeHitCount = PlayObjectBaseLogic.FakeHitCount;
                                bool can = obj.GetCanBeHitType() != PlayObjectBaseLogic.CanBeHitTypes.NON;
                                if (obj.GetCanBeHitType() == PlayObjectBaseLogic.CanBeHitTypes.SAME_COLOR && ObjectsInTile[i].SubType != obj.SubType)
                                    can = false;
                                if(can)
                                    if (LevelObjectives.instance.IsObjective(obj))
                                        progressObjectiveCount++;
                                if (can)
                                    if (obj.GetIsBlockerEase())
                                        progressEaseObjectiveCount++;
                            }
                        }
                    }
                }
            }
            return new int[] { progressObjectiveCount, progressEaseObjectiveCount };
        }
        /// <summary>
        /// False for a non-existing tile or one with no TileAbove. Otherwise it asks TileAbove
        /// whether a side cell can feed it diagonally.
        /// </summary>
        public bool AboveHaveFromSides()
        {
            if (IsExist() == false || TileAbove == null)
            {
                return false;
            }
                
            return TileAbove.HaveFromSides();
        }
        /// <summary>
        /// Checks the cells at X-1 and X+1. It is true if either holds a falling object that is not
        /// limited to vertical falls. Non-existing tiles return false.
        /// </summary>
        public bool HaveFromSides()
        {
            if (IsExist() == false)
            {
                return false;
            }

            Tile rightTile = Board.GetTile(GetX() - 1, GetY(), true);
            Tile leftTile = Board.GetTile(GetX() + 1, GetY(), true);
            return (rightTile != null && rightTile.GetFallDownObject() != null && !rightTile.GetFallDownObject().GetIsFallDownVerticalOnly()) ||
                (leftTile != null && leftTile.GetFallDownObject() != null && !leftTile.GetFallDownObject().GetIsFallDownVerticalOnly());
        }
        /// <summary>
        /// Blocked means an object stops falling, or a main object does not fall itself.
        /// Non-existing and empty tiles are never blocked.
        /// </summary>
        public bool IsBlocked()
        {
            if (IsExist() == false)
            {
                return false;
            }
            if (ObjectsInTile.Count == 0)
            {
                return false;
            }

            for (int j = 0; j < ObjectsInTile.Count; j++)
            {
                PlayObjectBaseLogic obj = ObjectsInTile[j];
                if (obj.GetIsBlockFallDown() || (!obj.GetIsFallDown() && obj.GetIsMain()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Offers this tile's falling object for a diagonal move. It gives null when TileUnder, the
        /// nearest existing tile below, is free, because the object would fall straight down there.
        /// The exception is when the cell directly below is present but does not exist, since then
        /// it cannot fall straight and is offered anyway. Vertical-only objects are never offered.
        /// </summary>
        public PlayObjectBaseLogic GetFallDownObjectForSides()
        {
            Tile underTile = Board.GetTile(GetX(), GetY() - 1, false);

            bool ifSpawnWillBeStuck = underTile != null && !underTile.IsExist();
            bool isNotColumnsFirstFreeTile = TileUnder != null && (TileUnder.IsFree() && TileUnder.GetUnFallingObject() == null);
            if(isNotColumnsFirstFreeTile && !ifSpawnWillBeStuck)
                return null;
            return GetFallDownObject() != null && !GetFallDownObject().GetIsFallDownVerticalOnly()? GetFallDownObject():null;
        }
        /// <summary>
        /// Requires an existing, non-empty tile with no touch-blocking object, holding at least one
        /// normal cube, colour-changing cube or boost.
        /// </summary>
        public bool CanUseForHint()
        {
            if (IsExist() == false)
                return false;
            if (ObjectsInTile.Count == 0)
                return false;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetIsBlockTileTouch())
                    return false;
            }
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE
                    || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR
                    || ObjectsInTile[i].GetIsBoost())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Collects this tile plus the neighbours whose main object is a normal or colour-changing
        /// cube with the same SubType, and passes that set to MatchLogic.GetMatchThree with this
        /// tile as the only starter. It returns null for a non-existing tile, a tile without a main
        /// object, a main object of another type, or when no match is found. Otherwise it returns
        /// the match's starter followed by its members.
        /// </summary>
        public List<Tile> IsMatchThree()
        {
            if (IsExist() == false)
                return null;
            List<Tile> arr = new List<Tile>();
            arr.Add(this);
            var mainObj = GetMainObject();
            if (mainObj == null)
            {
                return null;
            }
            if (mainObj.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE &&
                mainObj.MainType != PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
                return null;
            for (int i = 0; i < Neighbors.Count; i++)
            {
                var obj = Neighbors[i].GetMainObject();
                if (obj == null)
                    continue;
                if (obj.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE &&
                obj.MainType != PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
                    continue;
                if (obj.SubType == mainObj.SubType)
                    arr.Add(Neighbors[i]);
            }

            MatchResult match = MatchLogic.GetMatchThree(new List<Tile>() { this }, arr);
            if (match == null)
                return null;
            List<Tile> tiles = new List<Tile>() { match.starter };
            tiles.AddRange(match.members);
            return tiles;
        }

        
    }
}
