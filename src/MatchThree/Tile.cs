/*
 * Holds one cell of the match-three grid: it positions and paints itself, links to its orthogonal
 * neighbours and to the nearest existing cells above and below in its column, and keeps the list
 * of play objects stacked on it. Init must run after Board can answer GetTile for every cell,
 * because neighbour, border and column links are read from Board at that point. Objects report
 * arrival and departure through OnPlayObjectEnter and OnPlayObjectExit, which keep ObjectsInTile
 * current and notify GameHandler. Hits enter through OnDirectHit, which spreads to neighbours, and
 * the per-hit flags stay set until GameHandler raises its move-down-finished event.
 */
using UnityEngine;
using System.Collections.Generic;


namespace  MatchThree
{
public class Tile : MonoBehaviour
{
    /// <summary>
    /// Every layer of play object currently on this cell; the type queries below scan it in list
    /// order, so which object wins a query can depend on the order of entries.
    /// </summary>
    public List<PlayObject> ObjectsInTile = new List<PlayObject>();
    public TileData tileData;
    public SpriteRenderer TileImage;
    /// <summary>
    /// Filled once by SetNeighbors in the order right, left, up, down; only cells that Board
    /// returns as non-null are added, so edge cells have fewer entries.
    /// </summary>
    public List<Tile> Neighbors = new List<Tile>();
    public int RecursiveSearchCounter;
    public bool IsCreationSpot;
    /// <summary>
    /// IsCreationSpot and IsBottomSpot are worked out by SetNeighbors from a scan of up to twelve
    /// cells up or down the same column.
    /// </summary>
    public bool IsBottomSpot;
    /// <summary>
    /// Delay of the most recent direct hit; ClearAfterChange pushes it to a very large value once
    /// the board settles.
    /// </summary>
    public float hittedDelay;

    /// <summary>
    /// Nearest existing cell above in the same column, skipping gaps; the cell above points back to
    /// this one through TileUnder.
    /// </summary>
    public Tile TileAbove;
    public Tile TileUnder;

    /// <summary>
    /// Per-cascade guards that stop a cell from taking a second direct hit, or a second neighbour
    /// hit, before OnMoveDownFinish clears them.
    /// </summary>
    bool TileHittedDirect;
    bool TileHittedByNeighbor;

    public void Create(TileData data)
    {
        tileData = data;
    }

    /// <summary>
    /// Order matters: SetNeighbors fills TileAbove and the creation and bottom flags from Board,
    /// and SetBoarders reads Board for gaps, so the whole board must exist first. The front object
    /// is only created when its type is not Null. Calling OnMoveDownFinish right after subscribing
    /// leaves the hit flags and hittedDelay in their settled state from the start.
    /// </summary>
    public void Init()
    {
        SetGraphics();
        SetPosition();
        SetNeighbors();
        SetBoarders();
        if(IsExist()){
            CreatePlayObject(true , tileData.MainPlayObject);
        }
        if(IsExist() && tileData.FrontPlayObject != PlayObject.PlayObjectType.Null){
            CreatePlayObject(true ,tileData.FrontPlayObject);
        }
        GameHandler.instance.OnMoveDownFinishEvent += OnMoveDownFinish;
        OnMoveDownFinish();
    }


    /// <summary>
    /// z = -2 places the object one unit nearer the camera than the cell itself, which SetPosition
    /// puts at z = -1.
    /// </summary>
    public void CreatePlayObject(bool disableObjectiveCreation,PlayObject.PlayObjectType playObjectType){
        PlayObject po =  GameHandler.instance.GetPlayObjectToCreate(disableObjectiveCreation , playObjectType);
        po.transform.localPosition = new Vector3(transform.localPosition.x  , transform.localPosition.y , -2);
        po.TileChanged(this);
        po.gameObject.SetActive(true);
    }



    //SET
    void SetPosition()
    {
        // The scale maps the sprite's native bounds onto tileSize, so the cell draws exactly
        // tileSize wide whatever sprite is assigned.
        float tileSize = Board.instance.GetTileSize();
        transform.SetParent(Board.instance.BoardParent , false);
        float local_sx = tileSize / TileImage.sprite.bounds.size.x;
        float local_sy = tileSize / TileImage.sprite.bounds.size.y;
        transform.localScale = new Vector3(local_sx, local_sy , 0);
        // Cells are laid out from the bottom-left corner of BoardParent and centred in their slot:
        // with tileSize 80 and a parent 720 wide, X = 0 gives -360 + 0 + 40 = -320 and X = 8 gives
        // 320.
        float x = -(Board.instance.BoardParent.sizeDelta.x / 2) + tileSize *  GetX() + tileSize / 2 ;
        float y = -(Board.instance.BoardParent.sizeDelta.y / 2) + tileSize *  GetY() + tileSize / 2 ;
        transform.localPosition = new Vector3( x , y , -1);
    }

    void SetGraphics()
    {
        TileImage.enabled =IsExist();
        // Checkerboard: a cell whose X and Y share parity gets TileColors[0], so (2,4) and (1,3)
        // use colour 0, while (1,2) uses colour 1. Missing cells still get a colour but their
        // renderer is disabled.
        bool paint =  (tileData.X % 2 == 0 && tileData.Y % 2 == 0) ||  (tileData.X % 2 == 1 && tileData.Y % 2 == 1);
        TileImage.color = paint ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1] ;
    }

     /// <summary>
     /// Paints the same checkerboard as SetGraphics, but takes column and row from the cell's local
     /// position instead of from tileData.
     /// </summary>
     public void SetGraphicsSS() // set cell grahpcis in secondary screen
    {
        int x = (int)(transform.localPosition.x / 80) + 4;
        int y = (int)(transform.localPosition.y / 80) + 4;
        bool paint =  (x % 2 == 0 && y % 2 == 0) ||  (x % 2 == 1 && y % 2 == 1);
        TileImage.color = paint ? ReferanceHandler.instance.TileColors[0] : ReferanceHandler.instance.TileColors[1] ;
    }

    void SetBoarders()
    {
        if(!IsExist())
            return;

        // A side counts as an outer edge when Board has no cell there, so edge strips are drawn
        // both along the board rim and around internal holes.
        bool onLeftboard = Board.GetTile(GetX()-1 , GetY() , true) == null;
        bool onRightBoard = Board.GetTile(GetX()+1 , GetY() , true) == null;
        bool onTopBoard = Board.GetTile(GetX() , GetY()+1 , true) == null;
        bool onDownBoard = Board.GetTile(GetX() , GetY()-1 , true) == null;

        // A corner piece is only added when both adjacent sides are edges and the diagonal cell is
        // missing too; it fills the square gap where two edge strips would otherwise leave a
        // notch.
        bool topLeftBoard = onLeftboard && onTopBoard && Board.GetTile(GetX()-1 , GetY() + 1 , true) == null;
        bool topRightBoard = onRightBoard && onTopBoard && Board.GetTile(GetX()+1 , GetY() + 1 , true) == null;
        bool bottomLeftBoard = onDownBoard && onLeftboard&& Board.GetTile(GetX()-1 , GetY() - 1 , true) == null;
        bool bottomRightBoard = onDownBoard && onRightBoard && Board.GetTile(GetX()+1 , GetY() -1  , true) == null;

        float size = TileImage.sprite.bounds.size.x;
        // Strip thickness is 7% of the sprite width. Offsetting by half the sprite plus half the
        // strip puts the strip just outside the cell: with size 1 the strip is 0.07 thick and
        // centred at 0.535.
        float boardarSize = size * 0.07f;
        float center = size * 0.5f + boardarSize * 0.5f;

        if(onLeftboard)
        {
            CreateBoarder(new Vector3(-center , 0 , 0) , new Vector2(boardarSize , size));
        }
        if(onRightBoard)
        {
            CreateBoarder(new Vector3(center , 0 , 0) , new Vector2(boardarSize , size));
        }
        if(onTopBoard)
        {
            CreateBoarder(new Vector3(0 , center , 0) , new Vector2(size , boardarSize));
        }
        if(onDownBoard)
        {
            CreateBoarder(new Vector3(0 , -center , 0) , new Vector2(size , boardarSize));
        }


        if(topLeftBoard)
        {
            CreateBoarder(new Vector3(-center , center , 0) , new Vector2(boardarSize , boardarSize));
        }
        if(topRightBoard)
        {
            CreateBoarder(new Vector3(center , center , 0) , new Vector2(boardarSize , boardarSize));
        }
        if(bottomLeftBoard)
        {
            CreateBoarder(new Vector3(-center , -center , 0) , new Vector2(boardarSize , boardarSize));
        }
        if(bottomRightBoard)
        {
            CreateBoarder(new Vector3(center , -center , 0) , new Vector2(boardarSize , boardarSize));
        }
    }

    /// <summary>
    /// sizeDelta is in the cell sprite's own units; dividing by the sprite bounds converts it to a
    /// local scale. Because the strip is parented with worldPositionStays false, it inherits the
    /// cell's scale and position.
    /// </summary>
    void CreateBoarder(Vector3 localPosition , Vector2 sizeDelta)
    {

        Transform tile = (GameObject.Instantiate(Board.instance.EmptyImage) as GameObject).transform;
        tile.SetParent(transform , false);
        float local_sx = sizeDelta.x / TileImage.sprite.bounds.size.x;
        float local_sy = sizeDelta.y / TileImage.sprite.bounds.size.y;
        tile.localScale = new Vector3(local_sx, local_sy , 1);
        tile.localPosition = localPosition;
        tile.GetComponent<SpriteRenderer>().color  = ReferanceHandler.instance.BoarderColor;
    }

    void SetNeighbors()
    {
        if(Board.GetTile( GetX() + 1,  GetY() , false) != null)
        {
            Neighbors.Add(Board.GetTile( GetX() + 1,  GetY() , false) );
        }
        if(Board.GetTile(GetX() - 1,   GetY() , false ) != null)
        {
            Neighbors.Add(Board.GetTile( GetX() - 1,  GetY() , false) );
        }
        if(Board.GetTile(GetX(),  GetY()+1 , false) != null)
        {
            Neighbors.Add(Board.GetTile( GetX(),  GetY()+1 , false) );
        }
        if(Board.GetTile(GetX(),  GetY()-1, false) != null)
        {
            Neighbors.Add(Board.GetTile( GetX(),  GetY()-1 , false) );
        }


        //Setup Above and under neigboor
        int y = GetY();
        int x = GetX();
        // Walks up to twelve cells upward. Each missing or non-existing cell sets IsCreationSpot;
        // the first existing cell becomes TileAbove, links back and clears the flag. For example,
        // at y = 3, if y = 4 is a gap and y = 5 exists, TileAbove is (x,5) and IsCreationSpot ends
        // false. If nothing exists above, the flag stays true.
        for(int i = 1 ; i < 13 ; i++ )
        {
            Tile nextTileAbove = Board.GetTile(x,  y+i, false);
            if(nextTileAbove != null && nextTileAbove.IsExist() && TileAbove == null ){
                TileAbove = nextTileAbove;
                TileAbove.TileUnder = this;
                IsCreationSpot = false;
                break;
            }
            else if(nextTileAbove == null || !nextTileAbove.IsExist()){
                IsCreationSpot = true;
            }

        }

        // Same scan downward: IsBottomSpot ends true only if no existing cell lies within twelve
        // cells below.
        for(int i = 1 ; i < 13 ; i++ )
        {
            Tile nextTileAbove = Board.GetTile(x,  y-i, false);
            if(nextTileAbove != null && nextTileAbove.IsExist()){
                IsBottomSpot = false;
                break;
            }
            else if(nextTileAbove == null || !nextTileAbove.IsExist()){
                IsBottomSpot = true;
            }

        }


    }


    //GET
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
    /// Returns the last object in the list that can fall, but returns null as soon as a StayBlock
    /// is met, even if a fallable object came earlier.
    /// </summary>
    public PlayObject GetFallDownObject()
    {
        PlayObject fallDownObject = null;
        for(int i = 0 ; i < ObjectsInTile.Count ; i++ )
        {
            if(ObjectsInTile[i].CanFallDown()){
                fallDownObject = ObjectsInTile[i];
            }
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock){
                return null;
            }
        }

        return fallDownObject;
    }

    public PlayObject GetFallDownObjectForSides() // if we cant filled a missing place from sides bec we have position from above we need to delay touche ber unmatchable
    {
        // A missing cell directly below means this column cannot pass objects straight down, so
        // side filling must not be held back in that case.
        bool haveTileFallerBefore = Board.GetTile(GetX(),  GetY()-1 , false) != null && !Board.GetTile(GetX(),  GetY()-1 , false).IsExist();
        // The cell below is empty and has no object that stays in place, so it will be refilled
        // from above; in that case this cell offers nothing sideways.
        bool tileUnderIsPauseforSideFilling = TileUnder != null && ( TileUnder.IsFree() && TileUnder.GetUnFallingObject() == null);

        if(tileUnderIsPauseforSideFilling && !haveTileFallerBefore)
            return null;

        return GetFallDownObject() ;
    }
    /// <summary>
    /// Returns the last object of a type that stays in place (UnmatchableDestroyStay or Spreading),
    /// or null when there is none.
    /// </summary>
    public PlayObject GetUnFallingObject() //it real usefull to do many things
    {
        PlayObject unFallingObject = null;
        for(int i = 0 ; i < ObjectsInTile.Count ; i++ )
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            {
                unFallingObject = ObjectsInTile[i];
            }
        }

        return unFallingObject;
    }
    /// <summary>
    /// Returns the first object reporting IsMain, or null; IsFree relies on this.
    /// </summary>
    public PlayObject GetMainObject()
    {
        for(int i = 0 ; i < ObjectsInTile.Count ; i++ )
        {
            if(ObjectsInTile[i].IsMain())
            {
                return ObjectsInTile[i];
            }
        }
        return null;
    }
    public PlayObject GetSpreading()
    {
        for(int i = 0 ; i < ObjectsInTile.Count ; i++ )
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            {
                return ObjectsInTile[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Runs on every move-down-finished event, reopening the cell to direct and neighbour hits for
    /// the next cascade.
    /// </summary>
    public void OnMoveDownFinish()
    {
        TileHittedDirect = false;
        TileHittedByNeighbor = false;
        ClearAfterChange();
    }


    /// <summary>
    /// After a change something hit it for a sec and we want to be sure hit only the matchhes because of it match delay start
    /// </summary>
    public void ClearAfterChange()
    {
        // Set to a very large value so that no pending comparison against a real hit delay treats
        // this cell as recently hit.
        hittedDelay = 1000000;
    }



    public void OnPlayObjectEnter(PlayObject playObject)
    {
        // The Contains guard keeps ObjectsInTile free of duplicates if the same object enters
        // twice.
        if(!ObjectsInTile.Contains(playObject))
            ObjectsInTile.Add(playObject);
        // An object that stays in place together with a main object marks the cell as occupied in
        // GameHandler.
        if(!IsFree() && GetUnFallingObject() != null){
            GameHandler.instance.OnTileFree(this , false);
        }
        // Spreading cells are tracked once each in GameHandler.SpreadingTiles, mirrored on exit
        // below.
        if(playObject.MainType == PlayObject.PlayObjectType.Spreading && !GameHandler.instance.SpreadingTiles.Contains(this)){
            GameHandler.instance.SpreadingTiles.Add(this);
        }
        GameHandler.instance.OnTileChanged(this);
    }
    public void OnPlayObjectExit(PlayObject playObject)
    {
        if(ObjectsInTile.Contains(playObject))
            ObjectsInTile.Remove(playObject);
        // The cell is reported free only when it has no main object and nothing that stays in
        // place.
        if(IsFree() && GetUnFallingObject() == null){
            GameHandler.instance.OnTileFree(this , true);
        }
        if(playObject.MainType == PlayObject.PlayObjectType.Spreading){
            // Losing a spreading object flags HitSpreading in GameHandler before the cell is
            // dropped from SpreadingTiles.
            GameHandler.instance.HitSpreading = true;
            if(GameHandler.instance.SpreadingTiles.Contains(this)){
                GameHandler.instance.SpreadingTiles.Remove(this);
            }
        }
        GameHandler.instance.OnTileChanged(this);
    }

    /// <summary>
    /// Free means no main object; background or front layers may still be present.
    /// </summary>
    public bool IsFree()
    {
        return GetMainObject() == null;
    }

    /// <summary>
    /// Differs from canBeSwaped only in that UnmatchableDestroyFall blocks touching but not
    /// swapping. Empty or non-existing cells are rejected by both.
    /// </summary>
    public bool canBeTouched()
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return false;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            return false;
        }

        return true;
    }

    public bool canBeSwaped()
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return false;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks the cells directly left and right for an object that can fall, i.e. whether this cell
    /// could be fed sideways.
    /// </summary>
    public bool HaveFromSides()
    {
        if(!IsExist())
            return false;

        Tile leftTile = Board.GetTile(GetX() - 1 , GetY() , true);
        Tile rightTile = Board.GetTile(GetX() + 1 , GetY() , true);

        return ( leftTile != null && leftTile.GetFallDownObject() != null)
        || (rightTile != null && rightTile.GetFallDownObject() != null);
    }

    public bool AboveHaveFromSides()
    {
        if(!IsExist() || TileAbove == null)
            return false;
        return TileAbove.HaveFromSides();
    }

    /// <summary>
    /// True when the cell above still holds a main object, or has nothing that could fall into this
    /// one. It is false for a non-existing cell or when there is no cell above.
    /// </summary>
    public bool BlockedFromAbove()
    {
        if(!IsExist() || TileAbove == null)
            return false;
        return !TileAbove.IsFree() || TileAbove.GetFallDownObject() == null;
    }


    /// <summary>
    /// True only for objects that pin the cell in place: UnmatchableDestroyStay, StayBlock or
    /// Spreading. Empty cells are not blocked.
    /// </summary>
    public bool IsBlocked()
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return false;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            return true;
        }

        return false;

    }

    /// <summary>
    /// Climbs the column through TileAbove until it reaches a creation spot, and returns true at
    /// the first cell that is blocked from above with no side supply for the cell over it. If this
    /// cell is itself a creation spot, the loop does not run and the result is false.
    /// </summary>
    public bool CanTakeFromSides()
    {
        bool resulded = false;
        Tile currentNeighbor = this;
        while(!currentNeighbor.IsCreationSpot)
        {
            currentNeighbor = currentNeighbor.TileAbove;

            bool cb = currentNeighbor.BlockedFromAbove();
            bool csa = currentNeighbor.AboveHaveFromSides();
            if(cb && !csa)
                return true;
        }
        return false;
    }


    public void OnSelect()
    {

        if(GetMainObject() != null)
            GetMainObject().OnSelect();
    }

    public void OnUnSelect()
    {

        if(GetMainObject() != null)
            GetMainObject().OnUnselect();
    }



    /// <summary>
    /// Sequence: record the delay, give this cell's neighbour-reactive objects their hit (which
    /// also sets TileHittedByNeighbor), hit the orthogonal neighbours one DistanceDelay later, then
    /// hit every object here. Neighbours only get OnHitByNeighbor, so no chain of direct hits
    /// starts from here.
    /// </summary>
    public void OnDirectHit(CounterByReferance counter ,  float delay , bool ignoreEffect , List<Tile> effectTiles , bool canHitNeighbors)
    {
        if(TileHittedDirect)
            return;

        hittedDelay = delay;
        OnHitByNeighbor(counter , delay);

        if(canHitNeighbors && CanHitNeighbors())
            HitNeighbors(counter , delay + GameHandler.instance.DistanceDelay);

        TileHittedDirect = true;
        // Iterating backwards keeps the loop valid if a hit causes an object to leave
        // ObjectsInTile. Objects already moved to the centre are hit with effects ignored.
        for(int i = ObjectsInTile.Count - 1 ; i >= 0; i--)
        {
            ObjectsInTile[i].ReciveHit(counter , delay , ignoreEffect || ObjectsInTile[i].IsMovedToCenter , effectTiles);
        }

    }

    /// <summary>
    /// Only objects that accept neighbour hits are hit, with no effect tiles. The flag makes
    /// repeated hits from several neighbours count once per cascade.
    /// </summary>
    public void OnHitByNeighbor(CounterByReferance counter , float delay)
    {
        if(TileHittedByNeighbor)
            return;
        TileHittedByNeighbor = true;
        for(int i = ObjectsInTile.Count - 1 ; i >= 0; i--)
        {
            if(ObjectsInTile[i].CanBeHitByNeighbor()){
                ObjectsInTile[i].ReciveHit(counter , delay , false , new List<Tile>());
            }
        }
    }



    void HitNeighbors(CounterByReferance counter , float delay)
    {
        for(int i = 0 ; i < Neighbors.Count ; i++)
        {
            Neighbors[i].OnHitByNeighbor(counter  , delay);
        }
    }


    /// <summary>
    /// Returns false for an empty cell or if any object is one of the listed types; one such object
    /// is enough, even among others.
    /// </summary>
    bool CanHitNeighbors()
    {
        if(ObjectsInTile.Count == 0)
            return false;

        bool resulted = true;
        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading) // Dissable spreding hit neighbors bec it hit it self it make cant spread
            {
                resulted = false;
            }
        }
        return resulted;
    }



    /// <summary>
    /// Unlike the other checks, an existing empty cell counts as usable here; any listed blocker or
    /// special object rules the cell out.
    /// </summary>
    public bool CanUseForSpreading()// use on filling extra spreding after shuffle happen
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return true;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            return false;
        }

        return true;
    }

    /// <summary>
    /// Usable for shuffle if at least one object is Normal or a boost; empty and non-existing cells
    /// are not.
    /// </summary>
    public bool CanUseForShuffle()
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return false;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal || ObjectsInTile[i].IsBoost())
            return true;
        }

        return false;

    }





    /// <summary>
    /// Candidates are this cell plus each orthogonal neighbour whose main object has the same
    /// SubType as this cell's Normal main object. MatchLogic decides the match from that set. On
    /// success the result lists the starter first, then the members; otherwise it is null.
    /// </summary>
    public List<Tile> IsMatchThree() // start from up first
    {
        if(!IsExist())
            return null;

        List<Tile> pathTile = (new List<Tile>(){this});
        PlayObject mainObject = GetMainObject();
        if(mainObject == null || mainObject.MainType != PlayObject.PlayObjectType.Normal)
            return null;

        for(int i = 0 ; i < Neighbors.Count ; i++)
        {
            PlayObject mainObject2 = Neighbors[i].GetMainObject();
            if(mainObject2 != null && mainObject2.SubType == mainObject.SubType){
                pathTile.Add(Neighbors[i]);
            }
        }

        MatchResult mr = MatchLogic.GetMatchThree(new List<Tile>(){this} , pathTile);

        if(mr == null)
            return null;
        else
        {
            List<Tile> results = new List<Tile>(){mr.starter};
            results.AddRange(mr.members);
            return results;
        }
    }

    /// <summary>
    /// Same exclusions as CanUseForSpreading, but TileCollectable is allowed here, and empty cells
    /// are not usable.
    /// </summary>
    public bool CanUseForHint()
    {
        if(!IsExist())
            return false;

        if(ObjectsInTile.Count == 0)
            return false;

        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay
             || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey
            || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
            return false;
        }

        return true;
    }

    public Vector3 GetLocalPositionForPlayObject()
    {
        // One unit toward the camera: a cell at z = -1 yields -2, the same depth CreatePlayObject
        // uses.
        return transform.localPosition - Vector3.forward;
    }





    /// <summary>
    /// Looks only at TileAbove, the nearest existing cell above, for a MissionKey object.
    /// </summary>
    public bool IsUnderKey()
    {
        if(TileAbove != null){
            for(int i = 0 ; i < TileAbove.ObjectsInTile.Count ; i++)
            {
                if(TileAbove.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey)
                    return true;
            }
        }
        return false;
    }

    public bool IsContainJelly()
    {
        for(int i = 0 ; i < ObjectsInTile.Count ; i++)
        {
            if(ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if any orthogonal neighbour holds an UnmatchableDestroyFall object; IsNextToIce below
    /// does the same for UnmatchableDestroyStay.
    /// </summary>
    public bool IsNextToBox()
    {
        for(int j = 0 ; j < Neighbors.Count ; j++)
        {
            for(int i = 0 ; i < Neighbors[j].ObjectsInTile.Count ; i++)
            {
                if(Neighbors[j].ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall)
                    return true;
            }
        }
        return false;
    }

    public bool IsNextToIce()
    {
        for(int j = 0 ; j < Neighbors.Count ; j++)
        {
            for(int i = 0 ; i < Neighbors[j].ObjectsInTile.Count ; i++)
            {
                if(Neighbors[j].ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay)
                    return true;
            }
        }
        return false;
    }
}

}
