/*
 * Each instance is one cell of a grid board, positioned and scaled inside the Board's parent rect.
 * Create stores the cell's TileData, and Init, run once, sets the image, finds neighboring and
 * column tiles, places the cell, adds edge sprites where neighbors are absent, and subscribes to
 * the move-finish event. It tracks the play objects occupying the cell through enter and exit
 * calls, reports to GameHandler when the cell becomes occupied or free, and answers queries about
 * touch, falling, walls, shuffling and spreading. Hits arrive in two steps: SetDirectHitData keeps
 * the earliest pending hit, and ActHitTilesData applies it, after a delay or at once, and may pass
 * it on to neighbors. The TileHittedByNeighbor flag stops repeat neighbor hits until OnMoveFinish
 * clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class Tile : MonoBehaviour
    {

        /// <summary>
        /// Static, so one value is shared by every Tile instance, while lastSearchIndex below is
        /// held per tile.
        /// </summary>
        public static int SearchIndex;
        public int lastSearchIndex;
        /// <summary>
        /// Source of X, Y and Exist for GetX, GetY and IsExist; it must be set through Create
        /// before Init, because Init reads those values through it.
        /// </summary>
        public TileData tileData;
        public SpriteRenderer TileImage;
        /// <summary>
        /// Set in SetNeighbors: true when none of the 12 cells directly above in the same column
        /// holds an existing tile.
        /// </summary>
        public bool IsCreationSpot;
        /// <summary>
        /// Set in SetNeighbors: true when none of the 12 cells directly below in the same column
        /// holds an existing tile.
        /// </summary>
        public bool IsBottomSpot;
        /// <summary>
        /// Nearest existing tile above in the same column, looking up to 12 rows; null when there
        /// is none.
        /// </summary>
        public Tile TileAbove;
        /// <summary>
        /// Latched by the first OnDirectHit so later direct hits return early; in this class it is
        /// only ever set to true.
        /// </summary>
        private bool TileHittedDirect;
        /// <summary>
        /// Set when this tile applies its own pending hit or when a neighbor hit lands on a
        /// top-priority object here, and cleared only by OnMoveFinish, so each tile takes neighbor
        /// hits at most once per move.
        /// </summary>
        private bool TileHittedByNeighbor;
        public Texture2D edgeTexture;
        public bool IsBig = false;
        /// <summary>
        /// Filled by OnPlayObjectEnter and emptied by OnPlayObjectExit; Enter never adds the same
        /// object twice.
        /// </summary>
        public List<PlayObjectBaseLogic> ObjectsInTile = new List<PlayObjectBaseLogic>();
        /// <summary>
        /// Orthogonal tiles found once in SetNeighbors, in the order right, left, up, down; they
        /// are not filtered by IsExist.
        /// </summary>
        public List<Tile> Neighbors = new List<Tile>();
        /// <summary>
        /// Every border transform created for this tile, kept so SetGraphicsWC can recolor them
        /// later.
        /// </summary>
        private List<Transform> borders = new List<Transform>();
        /// <summary>
        /// Guards Init so the one-time setup, including the event subscription, is not repeated.
        /// </summary>
        private bool inited = false;
        /// <summary>
        /// Hit waiting to be applied by ActHitTilesData, chosen by SetDirectHitData and set back to
        /// null once applied.
        /// </summary>
        public HitTreeData pendingHitData = null;
        /// <summary>
        /// Delay paired with pendingHitData; it is compared only while a hit is pending, so its
        /// starting value of 0 does not block the first hit.
        /// </summary>
        private float pendingDelay = 0f;
        /// <summary>
        /// 9999 acts as "no parent delay seen yet"; GetHitableTiles lowers it and ActHitTilesData
        /// puts it back.
        /// </summary>
        private float lowestParentDelay = 9999f;
        /// <summary>
        /// World-position snapshot returned by GetPosition; it stays at its default until
        /// CachePosition runs.
        /// </summary>
        private Vector3 cachedPosition;
        /// <summary>
        /// Only stores the data; nothing is drawn or placed until Init is called.
        /// </summary>
        public void Create(TileData data)
        {
            tileData = data;
        }

        /// <summary>
        /// On the first call the setup order matters: SetPosition assigns the sprite to TileImage,
        /// and SetBoarders then reads that sprite's bounds and exits early for non-existing tiles.
        /// Later calls skip setup and instead destroy every object in the tile.
        /// </summary>
        public void Init()
        {
            if (!inited)
            {
                inited = true;
                SetGraphics();
                SetNeighbors();

                SetPosition();
                SetBoarders();

                // Subscribed only inside the first-call branch, so repeated Init calls do not add
                // the handler again.
                GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            }
            else
            {
                // Iterating from the end keeps the indices valid if destroying an object removes
                // it from ObjectsInTile during the loop.
                for(int i = ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    ObjectsInTile[i].DestroySelfDisableEffect(true, true);
                }
            }
        }

        public void CreatePlayObject(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType = PlayObject.PlayObjectType.LIGHTNING)
        {
            
        }

        /// <summary>
        /// Centers cell (X, Y) inside BoardParent. For example, with a sizeDelta of 800 by 800 and
        /// a tile size of 80, X = 0 gives x = -400 + 0 + 40 = -360, and X = 9 gives -400 + 720 + 40
        /// = 360; z is fixed at -1.
        /// </summary>
        private void SetPosition()
        {
            IsBig = false;

            float vert = 1f;
            bool leftNotExist = Board.GetTile(GetX(), GetY() + 1) == null;
            bool leftBNotExist = Board.GetTile(GetX(), GetY() - 1) == null;

            float newSize = Board.instance.GetTileSize();

            // worldPositionStays is false, so the localPosition set below is measured from
            // BoardParent's origin.
            transform.SetParent(Board.instance.BoardParent, false);

            float x = -(Board.instance.BoardParent.sizeDelta.x / 2f) + (newSize * GetX()) + (newSize * .5f);
            float coef = .5f;
            float y = -(Board.instance.BoardParent.sizeDelta.y / 2f) + (newSize * GetY()) + (newSize * coef);
            transform.localPosition = new Vector3(x, y, -1);

            int ik = edgeTexture.width / 9;
            TileImage.sprite = Board.instance.EmptyImage.GetComponent<SpriteRenderer>().sprite;
            TileImage.drawMode = SpriteDrawMode.Sliced;
            // A new Material built from the shared one gives each tile its own copy, so the
            // SetMatVals values written next do not change other renderers that use the shared
            // material.
            TileImage.material = new Material(Board.instance.EmptyImage.GetComponent<SpriteRenderer>().sharedMaterial);
            // Region values are in ninths: the tile uses (4/9, 4/9) with a size of 1/9, and the
            // edge and corner pieces in SetBoarders step 2/9 away from this in x, y or both.
            SetMatVals(TileImage.material, 4f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);

            // Scales the sprite so its bounds equal one cell: a sprite 0.8 units wide with a tile
            // size of 80 gets a scale of 100. vert is 1, so y is scaled the same way.
            float xScale = newSize / TileImage.sprite.bounds.size.x;
            float yScale = newSize * vert / TileImage.sprite.bounds.size.y;
            transform.localScale = new Vector3(xScale, yScale, 0f);
        }


        /// <summary>
        /// Writes the four region values to the material's _X, _Y, _W and _H float properties by
        /// name.
        /// </summary>
        void SetMatVals(Material mat, float x, float y, float w, float h)
        {
            mat.SetFloat("_X", x);
            mat.SetFloat("_Y", y);
            mat.SetFloat("_W", w);
            mat.SetFloat("_H", h);
        }

        /// <summary>
        /// Call this after the tile has its final world position, because GetPosition only returns
        /// this snapshot.
        /// </summary>
        public  void CachePosition()
        {
            cachedPosition = transform.position;
        }
        
        /// <summary>
        /// A non-existing cell keeps its GameObject but hides its image.
        /// </summary>
        void SetGraphics()
        {
            TileImage.enabled = IsExist();

            Color colorToUse = ReferanceHandler.instance.TileColors[0];
            colorToUse.a = 1f;
        }

        /// <summary>
        /// Builds a checkerboard from the local position: each 80 units is one step and 4 is added
        /// as an offset. For example, x = -360 gives (int)-4.5 = -4, plus 4 = 0, and y = -280 gives
        /// -3 + 4 = 1; the parities differ, so TileColors[1] is used.
        /// </summary>
        public void SetGraphicsSS()
        {
            int tmpx = (int)(this.transform.localPosition.x / 80f) + 4;
            int tmpy = (int)(this.transform.localPosition.y / 80f) + 4;

            // True when both indices have the same parity, which picks the first color.
            bool temp = ((tmpx % 2 == 0) && (tmpy % 2 == 0)) || ((tmpx % 2 == 1) && (tmpy % 2 == 1));

            TileImage.color = temp ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1];
        }

        /// <summary>
        /// Same checkerboard rule as SetGraphicsSS but with WebCreatorGraphicPool's colors; it also
        /// recolors every stored border.
        /// </summary>
        public void SetGraphicsWC()
        {
            int tmpx = (int)(this.transform.localPosition.x / 80f) + 4;
            int tmpy = (int)(this.transform.localPosition.y / 80f) + 4;

            bool temp = ((tmpx % 2 == 0) && (tmpy % 2 == 0)) || ((tmpx % 2 == 1) && (tmpy % 2 == 1));

            TileImage.color = temp ? WebCreatorGraphicPool.instance.TileColors[0] : WebCreatorGraphicPool.instance.TileColors[1];

            for(int i = 0; i < borders.Count; i++)
            {
                borders[i].GetComponent<SpriteRenderer>().color = WebCreatorGraphicPool.instance.BoarderColor;
            }

        }


       
       

        /// <summary>
        /// Only existing tiles get borders. An edge piece is added for each missing orthogonal
        /// neighbor. An outer corner is added when both adjacent sides and the diagonal are all
        /// missing. A half-size inner corner piece is added where a side is missing but the
        /// diagonal tile beyond it is present.
        /// </summary>
        void SetBoarders()
        {
            if (!IsExist())
                return;

            bool leftNotExist = Board.GetTile(GetX() - 1, GetY()) == null;
            bool rightNotExist = Board.GetTile(GetX() + 1, GetY()) == null;
            bool topNotExist = Board.GetTile(GetX(), GetY() + 1) == null;
            bool bottomNotExist = Board.GetTile(GetX(), GetY() - 1) == null;
            bool topLeftNotExist = leftNotExist && topNotExist &&Board.GetTile(GetX() - 1, GetY() + 1) == null;
            bool topRightNotExist = rightNotExist && topNotExist && Board.GetTile(GetX() + 1, GetY() + 1) == null;
            bool bottomLeftNotExist = bottomNotExist && leftNotExist && Board.GetTile(GetX() - 1, GetY() - 1) == null;
            bool bottomRightNotExist = bottomNotExist && rightNotExist && Board.GetTile(GetX() + 1, GetY() - 1) == null;
            bool specialTopLeft = leftNotExist && Board.GetTile(GetX() - 1, GetY() + 1) != null;
            bool specialBottomLeft = leftNotExist && Board.GetTile(GetX() - 1, GetY() - 1) != null;
            bool specialTopRight = rightNotExist && Board.GetTile(GetX() + 1, GetY() + 1) != null;
            bool specialBottomRight = rightNotExist && Board.GetTile(GetX() + 1, GetY() - 1) != null;



            float xx = TileImage.sprite.bounds.size.x;
            float yy = TileImage.sprite.bounds.size.y;
            // This equals the full sprite width, so pieces sit one whole sprite away from the
            // center; that is the adjacent cell in the tile's local space.
            float boarderRadius = xx * 0.5f + xx * 0.5f;
            Vector2 boarderSize = new Vector2(xx, xx);

            float extraScale = 1f;


            // Edges draw two orders below the tile image and corners one below, so corners cover
            // edges and the tile covers both.
            int specialCornerSorting = -2;
            int extraTopSorting = -1;
            int extraBottomSorting = -1;

            if (leftNotExist) //left
            {
                Vector3 localPosition = new Vector3(-boarderRadius, 0);
                // Each piece is a new copy of EmptyImage parented to the tile, so it moves and
                // scales with the tile and is destroyed along with it.
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + specialCornerSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Left edge region: one ninth to the left of the tile's own (4/9, 4/9) region.
                SetMatVals(boarder.material, 2f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);

                borders.Add(boarder.transform);
                // boarder.bounds is in world space, so multiplying by lossyScale.y below cancels
                // the world scaling. What remains is the tile sprite's size over the border
                // sprite's size, which makes the piece match the tile in local space when the x
                // and y world scales are equal.
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                // extraScale is 1 here, so this leaves the scale unchanged.
                boarder.transform.localScale *= extraScale;
            }
            if (rightNotExist) //right
            {
                Vector3 localPosition = new Vector3(boarderRadius, 0);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + specialCornerSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Right edge region: (6/9, 4/9).
                SetMatVals(boarder.material, 6f / 9f, 4f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (topNotExist) //top
            {
                Vector3 localPosition = new Vector3(0, boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + specialCornerSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Top edge region: (4/9, 6/9).
                SetMatVals(boarder.material, 4f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (bottomNotExist) //bottom
            {
                Vector3 localPosition = new Vector3(0, -boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + specialCornerSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Bottom edge region: (4/9, 2/9).
                SetMatVals(boarder.material, 4f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            // Outer corner: needs the left side, the top side and the top-left diagonal all
            // missing.
            if (topLeftNotExist) //top left
            {
                Vector3 localPosition = new Vector3(-boarderRadius, boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                // Corner pieces use order -1, one above the edge pieces at -2.
                boarder.sortingOrder = this.TileImage.sortingOrder + extraTopSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Region values combine the left and top offsets: (2/9, 6/9).
                SetMatVals(boarder.material, 2f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (topRightNotExist) //top right
            {
                Vector3 localPosition = new Vector3(boarderRadius, boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraTopSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 6f / 9f, 6f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (bottomLeftNotExist) //bottom left
            {
                Vector3 localPosition = new Vector3(-boarderRadius, -boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraBottomSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 2f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (bottomRightNotExist) //bottom right
            {
                Vector3 localPosition = new Vector3(boarderRadius, -boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraBottomSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 6f / 9f, 2f / 9f, 1f / 9f, 1f / 9f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y;
                scale.y = yScale * boarder.transform.lossyScale.y;
                boarder.transform.localScale = scale;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;

            }


            // Inner corner: the left side is missing but a tile exists at the top-left diagonal,
            // so the outline turns the corner here.
            if (specialTopLeft) //top left
            {
                Vector3 localPosition = new Vector3(-boarderRadius, boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraTopSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                // Inner corner regions are in eighteenths, with a size of 1/18: 11/18 or 6/18 on
                // each axis depending on the corner.
                SetMatVals(boarder.material, 1f / 18f * 11f, 1f / 18f * 11f, 1f / 18f, 1f / 18f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                // Half the size of an edge piece.
                scale.x = xScale * boarder.transform.lossyScale.y * 0.5f;
                scale.y = yScale * boarder.transform.lossyScale.y * 0.5f;
                boarder.transform.localScale = scale;

                // Pulls the piece in from the diagonal cell to beside the tile's left edge, near
                // its top. For example, with a radius of 0.8 the position becomes (-0.6, 0.2).
                localPosition.x = localPosition.x * 0.75f; ;
                localPosition.y = localPosition.y * 0.25f; ;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            if (specialBottomLeft) //bottom left
            {
                // Same inner-corner rule as above, for a missing left side with a tile at the
                // bottom-left diagonal.
                Vector3 localPosition = new Vector3(-boarderRadius, -boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraBottomSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 1f / 18f * 11f, 1f / 18f * 6f, 1f / 18f, 1f / 18f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y * 0.5f;
                scale.y = yScale * boarder.transform.lossyScale.y * 0.5f;
                boarder.transform.localScale = scale;

                localPosition.x = localPosition.x * 0.75f; ;
                localPosition.y = localPosition.y * 0.25f; ;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }




            // Inner corner for a missing right side with a tile at the top-right diagonal.
            if (specialTopRight) //top right
            {
                Vector3 localPosition = new Vector3(boarderRadius, boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraTopSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 1f / 18f * 6f, 1f / 18f * 11f, 1f / 18f, 1f / 18f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y * 0.5f;
                scale.y = yScale * boarder.transform.lossyScale.y * 0.5f;
                boarder.transform.localScale = scale;

                localPosition.x = localPosition.x * 0.75f; ;
                localPosition.y = localPosition.y * 0.25f; ;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }
            // Inner corner for a missing right side with a tile at the bottom-right diagonal.
            if (specialBottomRight) //bottom right
            {
                Vector3 localPosition = new Vector3(boarderRadius, -boarderRadius);
                SpriteRenderer boarder = Instantiate(Board.instance.EmptyImage).GetComponent<SpriteRenderer>();
                boarder.sortingOrder = this.TileImage.sortingOrder + extraBottomSorting;
                boarder.transform.SetParent(transform, false);
                int ik = edgeTexture.width / 9;
                SetMatVals(boarder.material, 1f / 18f * 6f, 1f / 18f * 6f, 1f / 18f, 1f / 18f);
                borders.Add(boarder.transform);
                float xScale = TileImage.sprite.bounds.size.x / boarder.bounds.size.x;
                float yScale = TileImage.sprite.bounds.size.y / boarder.bounds.size.y;
                Vector3 scale = boarder.transform.localScale;
                scale.x = xScale * boarder.transform.lossyScale.y * 0.5f;
                scale.y = yScale * boarder.transform.lossyScale.y * 0.5f;
                boarder.transform.localScale = scale;

                localPosition.x = localPosition.x * 0.75f; ;
                localPosition.y = localPosition.y * 0.25f; ;
                boarder.transform.localPosition = localPosition;
                boarder.transform.localScale *= extraScale;
            }

        }


        /// <summary>
        /// Copies a width-by-height block of edgeTexture, starting at pixel (x, y), into a new
        /// texture one pixel at a time. GetPixel needs the source texture to be readable, and Apply
        /// uploads the pixels. The result is a sprite with a center pivot at 100 pixels per unit.
        /// </summary>
        Sprite createShape(int x, int y, int width, int height)
        {
            Texture2D newTexture = new Texture2D(width, height);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newTexture.SetPixel(j, i, edgeTexture.GetPixel(x + j, y + i));
                }
            }
            newTexture.Apply();

            Sprite createdSprite = Sprite.Create(newTexture, new Rect(0.0f, 0.0f, newTexture.width, newTexture.height), new Vector2(0.5f, 0.5f), 100.0f);

            return createdSprite;
        }

        /// <summary>
        /// Places a border of the given size: the scale is sizeDelta over the tile sprite's bounds.
        /// The border takes ReferanceHandler's border color and is stored in borders so the WC
        /// recolor reaches it.
        /// </summary>
        void CreateBoarder(Vector3 localPosition, Vector2 sizeDelta)
        {
            Transform boarder = Instantiate(Board.instance.EmptyImage).transform;
            boarder.SetParent(transform, false);
            float xScale = sizeDelta.x / TileImage.sprite.bounds.size.x;
            float yScale = sizeDelta.y / TileImage.sprite.bounds.size.y;
            boarder.localScale = new Vector3(xScale, yScale, 1f);
            boarder.transform.localPosition = localPosition;
            boarder.GetComponent<SpriteRenderer>().color = ReferanceHandler.instance.BoarderColor;
            

            borders.Add(boarder);
        }

        /// <summary>
        /// Must run before SetPosition and SetBoarders inside Init, but only needs Board.GetTile to
        /// find the surrounding cells. Each orthogonal lookup is made twice, once to test and once
        /// to add.
        /// </summary>
        void SetNeighbors()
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

            int upIterator = GetY();
            int sideIterator = GetX();
            // Scans up to 12 rows upward. Gaps are skipped: if Y+1 is missing and Y+2 exists, the
            // first pass sets IsCreationSpot to true and the second sets TileAbove to Y+2 and
            // resets it to false. IsCreationSpot ends true only if no existing tile is found.
            for (int i = 1; i < 13; i++)
            {
                Tile tileToUse = Board.GetTile(sideIterator, upIterator + i, false);
                if (tileToUse != null && tileToUse.IsExist() && TileAbove == null)
                {
                    TileAbove = tileToUse;

                    IsCreationSpot = false;
                    break;
                }
                else if((tileToUse == null || !tileToUse.IsExist()) && TileAbove == null)
                {
                    IsCreationSpot = true;
                }
            }

            // Same scan downward for IsBottomSpot; this direction records no tile reference.
            for (int i = 1; i < 13; i++)
            {
                Tile tileToUse = Board.GetTile(sideIterator, upIterator - i, false);
                if (tileToUse != null && tileToUse.IsExist())
                {
                    IsBottomSpot = false;
                    break;
                }
                else if((tileToUse == null || !tileToUse.IsExist()))
                {
                    IsBottomSpot = true;
                }
            }
        }

        /// <summary>
        /// These three getters read tileData directly, so they need Create to have been called
        /// first.
        /// </summary>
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


        /// <summary>
        /// Returns null as written, so the null check in OnPlayObjectExit always passes.
        /// </summary>
        public PlayObject GetUnFallingObject()
        {
            PlayObject toRet = null;
           
            return toRet;
        }
      
        public PlayObject GetSpreading()
        {
            return null;
        }

        /// <summary>
        /// The occupied report (false) goes to GameHandler on every enter while a main object is
        /// present, including when the tile was already occupied.
        /// </summary>
        public  void OnPlayObjectEnter(PlayObjectBaseLogic playObject)
        {
            if (!ObjectsInTile.Contains(playObject))
                ObjectsInTile.Add(playObject);

            if (!IsFree())
                GameHandler.instance.OnTileFree(this, false);
        }

        /// <summary>
        /// Once no main object remains, the tile is reported free (true) to GameHandler.
        /// </summary>
        public  void OnPlayObjectExit(PlayObjectBaseLogic playObject)
        {
            if (playObject != null && ObjectsInTile.Contains(playObject))
                ObjectsInTile.Remove(playObject);
           

            if (IsFree()) //set null
            {
               if(GetUnFallingObject() == null)
                    GameHandler.instance.OnTileFree(this, true);
                
            }
        }

        /// <summary>
        /// Only main objects count: a tile holding only objects whose GetIsMain is false is free.
        /// </summary>
        public bool IsFree()
        {
            return GetMainObject() == null;
        }

        //Select part
        public void OnSelect(PlayObject.PlayObjectType creationType)
        {
        }

        public void OnUnSelect()
        {
        }

        /// <summary>
        /// Only latches TileHittedDirect; a second direct hit returns at once.
        /// </summary>
        public void OnDirectHit(PlayObject.PlayObjectType creationType, CounterByReferance counter, float delay, List<Tile> affectedTiles, PlayObject.PlayObjectColor changeToColor, bool ignoreEffect)
        {
            if (TileHittedDirect)
                return;

            TileHittedDirect = true;
        }


        /// <summary>
        /// An empty tile cannot hit its neighbors; any tile with at least one object can.
        /// </summary>
        bool CanHitNeighbors()
        {
            if (ObjectsInTile.Count == 0)
                return false;

            bool toRet = true;

            return toRet;

        }

        /// <summary>
        /// Any existing tile qualifies, empty or not; a non-existing tile never does.
        /// </summary>
        public bool CanUseForSpreading()
        {
            if (!IsExist())
                return false;

            if (ObjectsInTile.Count == 0)
                return true;

            return true;
        }

        /// <summary>
        /// Returns the first main object in list order, or null.
        /// </summary>
        public PlayObjectBaseLogic GetMainObject()
        {
            for(int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetIsMain())
                    return ObjectsInTile[i];
            }

            return null;
        }

        /// <summary>
        /// For user clicks, any object that blocks tile touch makes the whole tile untouchable.
        /// Walls are untouchable for every kind of call. Otherwise the first object that can be
        /// touched is returned.
        /// </summary>
        public PlayObjectBaseLogic GetTouchableObject(bool userClicked = false)
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetIsBlockTileTouch() && userClicked)
                    return null;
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
        /// True if any object is one of the five wall types.
        /// </summary>
        public bool IsWall()
        {
            for(int i = 0; i <ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_A || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_B || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_C || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_D || ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.WALL_E) 
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the counter to every object in the tile.
        /// </summary>
        public void OnCantClick(CounterByReferance counter)
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                ObjectsInTile[i].OnCantClick(counter);
            }
        }

        /// <summary>
        /// Returns the union of every object's hitable tiles without duplicates. It only expands
        /// when parentDelay is no larger than the lowest delay seen since the last applied hit. For
        /// example, calls with 0.2, then 0.3, then 0.1 expand, return an empty list, and expand
        /// again. A jail or chains object makes the result just this tile.
        /// </summary>
        public List<Tile> GetHitableTiles(float parentDelay)
        {
            List<Tile> toRet = new List<Tile>();

            if (parentDelay <= lowestParentDelay)
            {
                lowestParentDelay = parentDelay;

                for (int i = 0; i < ObjectsInTile.Count; i++)
                {
                    if (IsJail())
                        return new List<Tile>() { this };

                    List<Tile> all = ObjectsInTile[i].GetHitableTiles();
                    for (int j = 0; j < all.Count; j++)
                    {
                        if (!toRet.Contains(all[j]))
                            toRet.Add(all[j]);

                    }

                }
            }
            

            
            return toRet;
        }

        /// <summary>
        /// Keeps the earliest hit. For example, (A, 0.3) is accepted and returns true, (B, 0.5) is
        /// refused and returns false, and (C, 0.1) replaces A and returns true.
        /// </summary>
        public bool SetDirectHitData(HitTreeData data, float delay)
        {
            if (pendingHitData == null || delay < pendingDelay)
            {
                pendingHitData = data;
                pendingDelay = delay;

                return true;
            }
            return false;
        }

        /// <summary>
        /// The counter is raised at once and lowered only when the action finishes, so it stays
        /// raised through any coroutine delay. pendingHitData and its parent must be non-null when
        /// the action runs.
        /// </summary>
        public void ActHitTilesData(CounterByReferance counter)
        {
            counter.counter++;
            System.Action action = () =>
            {
                TileHittedByNeighbor = true;
                bool hitNeighbors = false;
                // Starts at 0, so it ends as the highest destroy priority in the tile or 0, and
                // only objects with exactly that priority are processed.
                int priority = 0;
                for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    if (ObjectsInTile[i].GetDestroyPriority() > priority)
                        priority = ObjectsInTile[i].GetDestroyPriority();
                }


                // Walking backward keeps the indices valid if OnHit removes an object from
                // ObjectsInTile.
                for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    if (ObjectsInTile[i].GetDestroyPriority() == priority)
                    {
                        if (ObjectsInTile[i].GetCanHitNeighbor())
                            hitNeighbors = true;

                        ObjectsInTile[i].PreOnHit(pendingHitData, counter);

                        // The per-tile hit count is checked and then recorded before OnHit, so
                        // OnHitByNeighbor's identical check on this tile sees the updated state.
                        if (ObjectsInTile[i].GetCanBeHit(pendingHitData) && ObjectsInTile[i].GetLogicHitCountOnTile(this))
                        {
                            ObjectsInTile[i].SetLogicHitCountOnTile(this);

                            ObjectsInTile[i].OnHit(pendingHitData, counter);
                        }
                    }

                }

                // When the parent hit came from a bomb, a missile or a color-destroy object,
                // neighbor spreading is suppressed even if an object here can hit neighbors.
                bool selfExploded = false;
                if (pendingHitData.parent.hitData != null)
                {
                    PlayObjectBaseLogic hit = pendingHitData.parent.hitData.playObject;
                    selfExploded = hit.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB || hit.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL || hit.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL || hit.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY;
                }

                if (hitNeighbors && !selfExploded)
                    HitNeighbors(counter, pendingHitData);

                // Resetting all three fields lets the next SetDirectHitData accept any delay and
                // lets GetHitableTiles expand again.
                pendingHitData = null;
                pendingDelay = 0f;
                lowestParentDelay = 9999f;

                counter.counter--;
            };
            // In logic-only mode, or with no delay, the hit is applied at once instead of through
            // the coroutine.
            if (pendingDelay > 0 && !GameHandler.instance.OnlyLogic)
            {
                StartCoroutine(DelayAction(pendingDelay, action));
            }
            else
            {
                action();
            }
            
        }

        /// <summary>
        /// Each entry in Neighbors is passed the same counter and hit data; entries may include
        /// non-existing tiles.
        /// </summary>
        void HitNeighbors(CounterByReferance counter, HitTreeData data)
        {
            for (int i = 0; i < Neighbors.Count; i++)
            {
                Neighbors[i].OnHitByNeighbor(counter, data);
            }
        }

        /// <summary>
        /// Ignored once this tile has taken a neighbor hit or applied its own hit during the
        /// current move. Objects that cannot be hit by neighbors are skipped in both passes.
        /// </summary>
        public void OnHitByNeighbor(CounterByReferance counter, HitTreeData data)
        {
            if (TileHittedByNeighbor)
                return;

            int priority = 0;
            for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
            {
                if (!ObjectsInTile[i].GetCanBeHitByNeighbor())
                    continue;

                // PreOnHit runs for every object that can be hit by a neighbor, whatever its
                // priority, while the highest priority among them is found.
                ObjectsInTile[i].PreOnHit(data, counter);
                if (ObjectsInTile[i].GetDestroyPriority() > priority)
                    priority = ObjectsInTile[i].GetDestroyPriority();
            }


            List<PlayObjectBaseLogic> hitThisRound = new List<PlayObjectBaseLogic>();
            for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
            {
                if (!ObjectsInTile[i].GetCanBeHitByNeighbor())
                    continue;


                if (ObjectsInTile[i].GetCanBeHit(data) && ObjectsInTile[i].GetLogicHitCountOnTile(this))
                {
                    // The hit count is recorded for every hittable object that passes the check,
                    // even one below the top priority that gets no OnHit this time.
                    ObjectsInTile[i].SetLogicHitCountOnTile(this);
                    if (ObjectsInTile[i].GetDestroyPriority() == priority)
                    {
                        // The flag is set only when a top-priority object is actually hit, so a
                        // neighbor hit that lands on nothing leaves the tile open to later
                        // neighbor hits in the same move.
                        TileHittedByNeighbor = true;
                        ObjectsInTile[i].OnHit(data, counter);
                    }
                }
            }

            
        }

        /// <summary>
        /// Forwards the center and counter to every object, last to first.
        /// </summary>
        public void OnMoveToCenter(Vector3 center, CounterByReferance counter)
        {
            for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
            {
                ObjectsInTile[i].MoveToCenter(center, counter);
            }

        }

        /// <summary>
        /// Uses the main object's delay, or 0 for a tile without one.
        /// </summary>
        public float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            PlayObjectBaseLogic obj = GetMainObject();
            if (obj != null)
                return obj.GetUIHitDelay(tile, hitableTiles);

            return 0f;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time. If this GameObject is deactivated or destroyed before
        /// the wait ends, Unity stops the coroutine and the action does not run.
        /// </summary>
        IEnumerator DelayAction(float delay, System.Action action)
        {
            yield return new WaitForSeconds(delay);

            action();
        }

        /// <summary>
        /// Only the main object is told the count; a tile without one does nothing.
        /// </summary>
        public void ChangeCubeSign(int nearMatchColorsCount)
        {
            PlayObjectBaseLogic mainObject = GetMainObject();
            if (mainObject != null)
                mainObject.OnChangeCubeSign(nearMatchColorsCount);
        }


        /// <summary>
        /// The last falling object in the list wins, but any object that blocks falling makes the
        /// result null, even after a falling object was found. For example, [falling, blocker]
        /// returns null, and [falling1, falling2] returns falling2.
        /// </summary>
        public PlayObjectBaseLogic GetFallDownObject()
        {
            PlayObjectBaseLogic toRet = null;
            for(int i =0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].GetIsFallDown())
                    toRet = ObjectsInTile[i];

                if (ObjectsInTile[i].GetIsBlockFallDown())
                    return null;
            }
                
            return toRet;
        }

        /// <summary>
        /// Either a jail or a chains object makes the tile count as jailed, which GetHitableTiles
        /// uses to stop expansion.
        /// </summary>
        public bool IsJail()
        {
            for(int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.JAIL)
                    return true;

                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.CHAINS)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on GameHandler's move-finish event, subscribed in Init. It clears only the neighbor
        /// flag; TileHittedDirect stays set.
        /// </summary>
        public void OnMoveFinish()
        {
            TileHittedByNeighbor = false;
        }

        /// <summary>
        /// Takes the minimum of a base value and every object's spread priority. The base is 2 for
        /// an existing tile and -1 otherwise. For example, an existing tile with objects at 3 and 1
        /// gives 1, an empty existing tile gives 2, and a non-existing tile with an object at 5
        /// gives -1.
        /// </summary>
        public int GetSpreadPriority()
        {
            int toRet = IsExist() ? 2 : -1;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                toRet = ObjectsInTile[i].GetSpreadPriority() < toRet ? ObjectsInTile[i].GetSpreadPriority() : toRet;
            }

            return toRet;
        }


        /// <summary>
        /// Needs an existing, non-empty tile with no touch-blocking object and at least one normal
        /// cube or boost.
        /// </summary>
        public bool CanUseForShuffle()
        {
            if (!IsExist())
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
                if (ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE || ObjectsInTile[i].GetIsBoost())
                        return true; 
            }


            return false;
        }

        /// <summary>
        /// Returns the snapshot from CachePosition, not the live transform position.
        /// </summary>
        public Vector3 GetPosition()
        {
            return cachedPosition;
        }

        /// <summary>
        /// Counts objective objects this tile's hit would progress: its own hittable objectives,
        /// plus hittable objectives in neighbor tiles when one of its objects can hit neighbors.
        /// Each object counted is stamped with the shared FakeHitCount and skipped if already
        /// stamped, so while that value stays the same an object is counted at most once across all
        /// tiles. For example, one own objective plus two neighbor objectives gives 3.
        /// </summary>
        public int GetIsProgressObjectiveCompletion()
        {
            int toRet = 0;
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MyFakeHitCount == PlayObjectBaseLogic.FakeHitCount)
                    continue;
                ObjectsInTile[i].MyFakeHitCount = PlayObjectBaseLogic.FakeHitCount;


                bool isHitable = ObjectsInTile[i].GetCanBeHitType() != PlayObjectBaseLogic.CanBeHitTypes.NON;

                if (isHitable && LevelObjectives.instance.IsObjective(ObjectsInTile[i]))
                    toRet++;

                

                // Neighbor objects are checked for every object here that can hit neighbors; the
                // stamp stops the same neighbor object from being counted twice.
                if (ObjectsInTile[i].GetCanHitNeighbor())
                {
                    for (int j = 0; j < Neighbors.Count; j++)
                    {
                        for(int l = 0; l < Neighbors[j].ObjectsInTile.Count; l++)
                        {
                            
                            PlayObjectBaseLogic neighbour = Neighbors[j].ObjectsInTile[l];
                            if (neighbour.GetCanBeHitByNeighbor())
                            {
                                if (neighbour.MyFakeHitCount == PlayObjectBaseLogic.FakeHitCount)
                                    continue;
                                neighbour.MyFakeHitCount = PlayObjectBaseLogic.FakeHitCount; ;

                                
                                bool neighbourHitable = neighbour.GetCanBeHitType() != PlayObjectBaseLogic.CanBeHitTypes.NON;
                                if (neighbourHitable && LevelObjectives.instance.IsObjective(neighbour))
                                    toRet++;
                            }
                        }
                    }
                }
            }

            return toRet;
        }

    }
}
