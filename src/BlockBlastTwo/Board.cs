/*
 * Builds and queries the 9-by-9 play board of a tile-matching game. Board is a MonoBehaviour
 * reached through a static instance, and it turns per-cell TileData into Tile objects, then into
 * play-object logic and UI. Create resets shared static flags, shrinks the board to fit between
 * the top and bottom panels, runs CreateBoard, and then recentres the board on its existing cells.
 * CreateBoard places booster pieces, groups multi-cell objects by flood fill, cuts some groups
 * into fixed rectangles and creates one logic object per group at an anchor tile. It then
 * recolours tutorial cubes where needed and builds UI last. The remaining methods are lookups over
 * BoardTiles and a type-to-logic factory that board creation and other code both use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BlockBlastTwo;
using System;

namespace BlockBlastTwo
{
	/// <summary>
	/// BoardTiles is indexed [x][y], with x the column and y the row, both 0 to 8. Static helpers
	/// such as GetTile read the board through instance, so Awake must have run before they are
	/// called.
	/// </summary>
	public class Board : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; the static GetTile reads BoardTiles through this field.
		/// </summary>
		public static Board instance;

		/// <summary>
		/// Divides the board width into a tile size in GetTileSize and GetWorldTileSize; the loops
		/// in this class use the literal 9 for the same count.
		/// </summary>
		public const int MaxBoardCells = 9;

		/// <summary>
		/// SetSizeBeforeCreate changes this RectTransform's sizeDelta and SetBoardSize changes its
		/// position; tile size is derived from its width.
		/// </summary>
		public RectTransform BoardParent;
		public GameObject TilePrefab;
		public GameObject EmptyImage;
		/// <summary>
		/// CreateBoard fills this list and, on later calls, reuses any rows and tiles already
		/// present.
		/// </summary>
		public List<List<Tile>> BoardTiles = new List<List<Tile>>();
		/// <summary>
		/// Level cell data, searched by X and Y in GetTileData; a cell with no entry counts as
		/// existing, with default contents.
		/// </summary>
		public List<TileData> TileDatas = new List<TileData>();

		/// <summary>
		/// World position computed by SetBoardSize before it adds the vertical shift that places
		/// the board between the panels.
		/// </summary>
		public Vector3 boardNewPos;
		
		/// <summary>
		/// Cleared in Awake and set by CreateBoard when a cell's main object resolves to
		/// TOY_MACHINE; Create itself does not clear it.
		/// </summary>
		public bool dont_falld_down_toy;

		#region Board_Creator
			#region Init 
				void Awake() 
				{
					instance = this;
					dont_falld_down_toy=false;
					
				}

				/// <summary>
				/// The order of the three calls matters. The board is shrunk before any tile
				/// exists, CreateBoard builds the tiles and objects, and SetBoardSize needs all 81
				/// tiles because it calls CachePosition on each one.
				/// </summary>
				public void Create()
				{
					// objects that has counter, we need to reset it because we create the level now
					SpaceshipLogic.staticEventManaged = false;
					MovingPigLogic.staticEventManaged = false;
					BubblesMachineLogic.staticEventManaged = false;
					BallonsLogic.staticEventManaged = false;
					HelicopterLogic.staticEventManaged = false;
					SoapALogic.staticEventManaged = false;
					SoapBLogic.staticEventManaged = false;
					BallonsMachineLogic.staticEventManaged = false;
					
					SetSizeBeforeCreate();

					CreateBoard();

					SetBoardSize();
				}

				/// <summary>
				/// Shrinks BoardParent into a square that fits the vertical gap between the panels;
				/// it never enlarges it. Example: a gap of 8 world units and a board 10 units tall
				/// give a factor of 0.8, so a sizeDelta.y of 900 becomes 720 in both dimensions.
				/// </summary>
				private void SetSizeBeforeCreate()
				{
					float topPanelBottomY = TopPanel.instance.GetWorldBottomY();
					float bottomPanelTopY = BottomPanel.instance.GetWorldTopY();
					float boardMaxSizeY = topPanelBottomY - bottomPanelTopY;
					
					// World height of the board: its local height times the accumulated scale.
					float currentTileXWorldSize = BoardParent.sizeDelta.y * BoardParent.lossyScale.y;
					if (boardMaxSizeY >= currentTileXWorldSize)
					{
						return;
					}
					//Decide on new local scales:
					float scale_factor = boardMaxSizeY / currentTileXWorldSize;
					
					// Both sides take the scaled height, so the result is square even if the width
					// differed before.
					float newXLocalSize = BoardParent.sizeDelta.y * scale_factor;

					BoardParent.sizeDelta = new Vector2(newXLocalSize,newXLocalSize);
				}
				
				/// <summary>
				/// Moves BoardParent so the bounding box of existing cells is centred horizontally
				/// and sits midway between the panels vertically. It is skipped in logic-only mode,
				/// like every other UI step in this class.
				/// </summary>
				private void SetBoardSize()
				{
					if (GameHandler.instance.OnlyLogic)
					{
						return;
					}

					// Sentinels outside 0..8, so the first existing cell sets all four bounds.
					int minX = 100;
					int maxX = -1;
					int minY = 100;
					int maxY = -1;

					for (int x = 0; x < 9; x++)
					{
						for (int y = 0; y < 9; y++)
						{
							TileData tileData = GetTileData(x, y);
							if (!tileData.Exist)
							{
								continue;
							}

							minX = x < minX ? x : minX;
							maxX = x > maxX ? x : maxX;
							minY = y < minY ? y : minY;
							maxY = y > maxY ? y : maxY;
						}
					}

					float sizeX = Mathf.Max(maxX - minX, maxY - minY);
					float scale = 9f / Mathf.Max(sizeX, 7f);

					int boardTilesWidth = maxX - minX + 1;
					int boardTilesHeight = maxY - minY + 1;
					// Centre cell of the bounding box. For columns 1 to 6 the width is 6, so the
					// centre is 1 + 2.5 = 3.5.
					float boardCenterX = minX + (boardTilesWidth - 1) * 0.5f;
					float boardCenterY = minY + (boardTilesHeight - 1) * 0.5f;

					// Offset of that centre from cell 4, the middle of nine cells, counted in
					// tiles. A centre of 3.5 gives -0.5, which GetTileSize then turns into local
					// units.
					Vector2 offset = new Vector2(boardCenterX - 4, boardCenterY - 4);
					offset *= GetTileSize();

					//set local position before calculating BoardParent.TransformPoint bellow
					BoardParent.localPosition = new Vector3(0f, 0f, BoardParent.localPosition.z);
					// Negating the world point of the offset moves the parent the opposite way, so
					// the occupied cells end up centred.
					boardNewPos = BoardParent.TransformPoint(offset) * -1f;

					boardNewPos.z = BoardParent.position.z;
					BoardParent.position = boardNewPos;


					float topPanelBottomY = TopPanel.instance.GetWorldBottomY();
					float bottomPanelTopY = BottomPanel.instance.GetWorldTopY();
					// Adds to Y the midpoint between the bottom panel's top and the top panel's
					// bottom. For a top panel bottom at 4 and a bottom panel top at -3, that is -3
					// + 3.5 = 0.5.
					BoardParent.position = new Vector3(BoardParent.position.x, BoardParent.position.y + bottomPanelTopY + (topPanelBottomY - bottomPanelTopY) * 0.5f, BoardParent.position.z);

					for (int x = 0; x < 9; x++)
					{
						for (int y = 0; y < 9; y++)
						{
							Tile tile = GetTile(x, y);
							// Runs after the final move so each tile works from its settled
							// position; every slot from 0 to 8 in both axes must already hold a
							// Tile.
							tile.CachePosition();
						}
					}	
				}

				/// <summary>
				/// Runs in passes that must keep their order. Booster placement edits tile data
				/// before tiles read it, then tiles are created and multi-cell groups are found and
				/// split. Logic objects are created next, without UI, then tutorial colours are
				/// adjusted, and UI is built last, after any recolouring.
				/// </summary>
				private void CreateBoard()
				{
					// Boost??
					if (GameHandler.BoostData != null)
					{
						// boost available in this level
						if (GameHandler.BoostData.A > 0 || GameHandler.BoostData.B > 0 || GameHandler.BoostData.C > 0)
						{
							// Any nonzero booster count sets this flag, even if no normal cube is
							// free to receive a booster.
							GameHandler.instance.gameOverData.startedWithBooster = true;

							// Candidates are cells whose main object is a plain normal cube. Each
							// candidate is used at most once, because it is removed from the list
							// when picked.
							List<TileData> unUsedBoardTiles = new List<TileData>();
							for (int x = 0; x < 9; ++x)
							{
								for (int y = 0; y < 9; ++y)
								{
									TileData td = GetTileData(x, y);

									if (td.MainPlayObject == (int)PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
									{
										unUsedBoardTiles.Add(td);
									}
								}
							}


							// Spends the A count first, then B, then C, using one random candidate
							// per iteration. The loop stops when either the candidates or the
							// counts run out.
							while (unUsedBoardTiles.Count > 0 && (GameHandler.BoostData.A > 0 || GameHandler.BoostData.B > 0 || GameHandler.BoostData.C > 0))
							{
								int randomTile = UnityEngine.Random.Range(0, unUsedBoardTiles.Count);
								TileData unUsedCube = unUsedBoardTiles[randomTile];
								unUsedBoardTiles.RemoveAt(randomTile);
								if (GameHandler.BoostData.A > 0)
								{
									//Missle boost
									GameHandler.BoostData.A--;
									// The int overload of UnityEngine.Random.Range excludes its
									// upper bound, so this stores 2 or 3.
									unUsedCube.MainPlayObject = UnityEngine.Random.Range(2, 4);
								}
								else if (GameHandler.BoostData.B > 0)
								{
									GameHandler.BoostData.B--;
									unUsedCube.MainPlayObject = (int)PlayObjectBaseLogic.PlayObjectType.BOMB;
								}
								else if (GameHandler.BoostData.C > 0)
								{
									GameHandler.BoostData.C--;
									unUsedCube.MainPlayObject = (int)PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY;
								}
							}
						}

						// Cleared whether or not any booster was placed, so the board no longer
						// reads any counts left over when the candidates ran out.
						GameHandler.BoostData = null;
					}

					// fill board with tiles
					for (int x = 0; x < 9; ++x)
					{
						// Reuses rows and tiles from an earlier Create, so a rebuilt board
						// instantiates only the missing slots.
						if (BoardTiles.Count <= x)
						{
							BoardTiles.Add(new List<Tile>());
						}

						for (int y = 0; y < 9; ++y)
						{
							TileData td = GetTileData(x, y);
							// True when a Tile already occupies this slot; that tile is then
							// reused instead of a new one being instantiated.
							bool createNew = BoardTiles[x].Count > y;
							Tile newTile;
							if (createNew)
							{
								newTile = BoardTiles[x][y];
							}
							else
							{
								newTile = Instantiate(TilePrefab).GetComponent<Tile>();
								BoardTiles[x].Add(newTile);
							}
							// Every slot, reused ones included, gets Create with the current data,
							// so old tiles take on the new level's cells.
							newTile.Create(td);
						}
					}

					/*
					 * Split Tiles list into different objects
					 *
					 */
					List<List<Tile>> tileToSplit = new List<List<Tile>>();
					// Kept in step with tileToSplit: entry i is the type that group i was
					// flood-filled with.
					List<PlayObjectBaseLogic.PlayObjectType> objectTypesToSplit = new List<PlayObjectBaseLogic.PlayObjectType>();
					for (int x = 0; x < 9; ++x)
					{
						for (int y = 0; y < 9; ++y)
						{
							Tile thisTile = BoardTiles[x][y];
							TileData td = thisTile.tileData;

							// Don't create empty tiles
							if (!thisTile.IsExist())
							{
								continue;
							}

							PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(td.MainPlayObject);
							PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(td.FrontPlayObject);

							bool isMainMultiTileObject = IsMultiTileObject(mainType);
							bool isFrontMultiTileObject = IsMultiTileObject(frontType);


							bool currentTileAlreadyFound = false;
							// When both layers are multi-cell, the main type wins over the front
							// type.
							if (isMainMultiTileObject || isFrontMultiTileObject)
							{
								// Skips tiles already swept into an earlier group, so each
								// connected area is collected once, starting from its first tile
								// in x-then-y order.
								for (int i = 0; i < tileToSplit.Count && !currentTileAlreadyFound; ++i)
								{
									for (int j = 0; j < tileToSplit[i].Count && !currentTileAlreadyFound; ++j)
									{
										if (thisTile == tileToSplit[i][j])
										{
											currentTileAlreadyFound = true;
										}
									}
								}

								if(currentTileAlreadyFound)
								{
									continue;
								}

								List<Tile> matchTileList = new List<Tile>();
								SearchRecursiveMultiTile((isMainMultiTileObject) ? (mainType) : (frontType), x, y, matchTileList);
								tileToSplit.Add(matchTileList);
								objectTypesToSplit.Add((isMainMultiTileObject) ? (mainType) : (frontType));
							}

						}
					}
					//Split tiles again (for boss bottles and cans)
					tileToSplit = SplitMultiTiles(tileToSplit, objectTypesToSplit);

					// Splitting changes the number and order of the groups, so the type list is
					// rebuilt from the first tile of each group.
					objectTypesToSplit.Clear();
					
					//Fill objectsToSplit again
					for (int i = 0; i < tileToSplit.Count; i++)
					{
						// No group is empty: each flood fill starts at a tile that matches its own
						// type, and SplitMultiTiles only emits groups that contain their root.
						TileData tileData = tileToSplit[i][0].tileData;

						PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(tileData.MainPlayObject);
						PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(tileData.FrontPlayObject);

						bool isMain = IsMultiTileObject(mainType);
						bool isFront = IsMultiTileObject(frontType);					
						objectTypesToSplit.Add((isMain ? (mainType) : (frontType)));
					}
					//initiate objects
					for (int x = 0; x < 9; ++x)
					{
						for (int y = 0; y < 9; ++y)
						{
							Tile thisTile = BoardTiles[x][y];
							TileData td = thisTile.tileData;

							thisTile.Init();

							//If this tile is not exist then break from this loop (because we initiat every tile and destroy it's object)
							if(!thisTile.IsExist())
							{
								continue;
							}
										
							List<Tile> matchTileList = null;
							bool thisTileIsMainMulti = false;
							bool thisTileIsFrontMulti = false;

							// Defaults for the loop below, true when the layer is not multi-cell;
							// every pass of that loop overwrites them.
							bool isMainMultiTileObject = !IsMultiTileObject(GameHandler.ConvertMainType(thisTile.tileData.MainPlayObject));
							bool isFrontMultiTileObject = !IsMultiTileObject(GameHandler.ConvertMainType(thisTile.tileData.FrontPlayObject));

							// Size of the matched group, passed on as customID; for walls,
							// CreatePlayObject picks Wall2Logic when this is 4.
							int countMultiTile = 0;
							//find in spawn list
							for (int i = 0; i < tileToSplit.Count; i++)
							{
								PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(thisTile.tileData.MainPlayObject);
								PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(thisTile.tileData.FrontPlayObject);

								bool isMain = IsMultiTileObject(mainType);
								bool isFront = IsMultiTileObject(frontType);

								// Anchor search. Starting from the group's first tile, a tile
								// replaces the pick only when both its X and Y are no greater. For
								// groups built here the first tile is already the lowest corner,
								// so it stays the anchor.
								Tile thisMatchTileList = tileToSplit[i][0];

								for (int j = 0; j < tileToSplit[i].Count; j++)
								{
									if (thisTile == tileToSplit[i][j])
									{
										thisTileIsMainMulti = isMain;
										thisTileIsFrontMulti = isFront;
									}

									if (tileToSplit[i][j].GetX() <= thisMatchTileList.GetX() &&
									     tileToSplit[i][j].GetY() <= thisMatchTileList.GetY())
									{
										thisMatchTileList = tileToSplit[i][j];  
									}
								}

								// Only the anchor tile of a group creates the shared object; the
								// other tiles of the group get no object for that layer.
								isMainMultiTileObject = thisMatchTileList == thisTile && isMain;
								isFrontMultiTileObject = thisMatchTileList == thisTile && isFront;
								matchTileList = tileToSplit[i];
								countMultiTile = tileToSplit[i].Count;

								// Stops at the first group that contains this tile, keeping that
								// group's list, count and anchor flags.
								if (thisTileIsMainMulti || thisTileIsFrontMulti)
								{
									break;
								}
							} // end of find in spawn list

							// Create Main play object
							PlayObjectBaseLogic.PlayObjectType bType, bSubType;
							bType = GameHandler.ConvertMainType(td.MainPlayObject);
							// Boss-type overrides apply to the main layer only; the front layer
							// below uses its converted type as it is.
							bType = GetOverrideType(bType);
							
							if(bType == PlayObjectBaseLogic.PlayObjectType.TOY_MACHINE )
							{
									dont_falld_down_toy=true;
							}
							
							// True on non-anchor tiles of a main-layer multi-cell group. In that
							// case no main object is created at all, not just no UI.
							bool notCreateUI = thisTileIsMainMulti && !isMainMultiTileObject;
							bool notCreateFrontUI = thisTileIsFrontMulti && !isFrontMultiTileObject;

							if (bType == PlayObjectBaseLogic.PlayObjectType.EMPTY_TILE)
							{
								// An EMPTY_TILE cell gets no main object; OnPlayObjectExit(null)
								// is called on the tile instead.
								thisTile.OnPlayObjectExit(null);
								notCreateUI = true;
							}
							else
							{
								if (bType == PlayObjectBaseLogic.PlayObjectType.DISABLE)
								{
									// DISABLE in the main layer becomes a plain normal cube, which
									// then takes a random colour from GetSubByMain.
									bType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
								}

								PlayObjectBaseLogic.PlayObjectColor bColor = GetSubByMain(bType);
								if (!notCreateUI)
								{
									// check if should create overlay object
									if((int)bType > 10000)
									{
										bColor = (PlayObjectBaseLogic.PlayObjectColor)((int)bType - 10000);
										bType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
									}
									

									// createUI is false here because the UI for every object is
									// built in the final pass; countMultiTile goes in as customID.
									PlayObjectBaseLogic playObject = CommonCreateNewPlayObject(thisTile, bType, bColor, false, false, countMultiTile);
									if (IsMultiTileObject(bType))
									{
										// Gives the object the full tile list of its group, after
										// CommonCreateNewPlayObject has set the anchor tile.
										playObject.SetTile(matchTileList);
									}
								}
							}

							// Create Foraground Object
							if (td.FrontPlayObject != (int)PlayObjectBaseLogic.PlayObjectType.DISABLE && !notCreateFrontUI)
							{
								bType = GameHandler.ConvertMainType(td.FrontPlayObject);
								PlayObjectBaseLogic.PlayObjectColor frontColor = GetSubByMain(bType);
								PlayObjectBaseLogic playObject = CommonCreateNewPlayObject(thisTile, bType, frontColor, false, false, countMultiTile);
							
								if (IsMultiTileObject(bType))
								{
									playObject.SetTile(matchTileList);
								}

							}
						}
					} // end of initiate objects

					// Create tutorial firsts matches for first 4 levels
					if (GameHandler.LevelNumber <= 4 &&  Common.CanShowTutorial())
					{
						List<Tile> manipulateTiles = new List<Tile>();
						if (GameHandler.LevelNumber == 1)
						{
							manipulateTiles = CreateMatchInCenter(2);
						}
						if (GameHandler.LevelNumber == 2)
						{
							manipulateTiles = CreateMatchInCenter(5);
						}
						if (GameHandler.LevelNumber == 3)
						{
							manipulateTiles = CreateMatchInCenter(7);
						}
						if (GameHandler.LevelNumber == 4)
						{
							manipulateTiles = CreateMatchInCenter(9);
						}

						// The other tiles are then recoloured so none repeats its left or down
						// neighbour's colour, which leaves the centre group as a ready match.
						ManipulateTileNoMatch(GetAllTiles(), manipulateTiles);
					}


					// Create GameObjects
					if (!GameHandler.instance.OnlyLogic)
					{
						for (int x = 0; x < 9; ++x)
						{
							for (int y = 0; y < 9; ++y)
							{
								Tile thisTile = BoardTiles[x][y];
								bool thisTileIsMainMulti = false;
								bool thisTileIsFrontMulti = false;

								// Repeats the group and anchor lookup of the object pass, because
								// those flags were locals of that loop.
								bool isMainMultiTileObject = !IsMultiTileObject(GameHandler.ConvertMainType(thisTile.tileData.MainPlayObject));
								bool isFrontMultiTileObject = !IsMultiTileObject(GameHandler.ConvertMainType(thisTile.tileData.FrontPlayObject));

								for (int i = 0; i < tileToSplit.Count; i++)
								{
									PlayObjectBaseLogic.PlayObjectType thisMainType = GameHandler.ConvertMainType(thisTile.tileData.MainPlayObject);
									PlayObjectBaseLogic.PlayObjectType thisFrontType = GameHandler.ConvertMainType(thisTile.tileData.FrontPlayObject);

									bool isMain = IsMultiTileObject(thisMainType);
									bool isFront = IsMultiTileObject(thisFrontType);

									Tile thisMatchTileList = tileToSplit[i][0];

									for (int j = 0; j < tileToSplit[i].Count; j++)
									{
										if (thisTile == tileToSplit[i][j])
										{
											thisTileIsMainMulti = isMain;
											thisTileIsFrontMulti = isFront;
										}

										if (tileToSplit[i][j].GetX() <= thisMatchTileList.GetX() &&
										    tileToSplit[i][j].GetY() <= thisMatchTileList.GetY())
										{
											thisMatchTileList = tileToSplit[i][j];  


										}
									}

									isMainMultiTileObject = thisMatchTileList == thisTile && isMain;
									isFrontMultiTileObject = thisMatchTileList == thisTile && isFront;

									if (thisTileIsMainMulti || thisTileIsFrontMulti)
									{
										break;
									}
								}


								List<PlayObjectBaseLogic> allObjects_find = thisTile.ObjectsInTile;
								for (int i = 0; i < allObjects_find.Count; i++)
								{
									PlayObjectBaseLogic playObject = allObjects_find[i];

									// A multi-cell object met on a non-anchor tile of its group is
									// skipped, so its UI is built only from the anchor tile.
									if (IsMultiTileObject(playObject.MainType) && 
										(thisTileIsMainMulti || thisTileIsFrontMulti) && 
										!(isMainMultiTileObject || isFrontMultiTileObject))
									{
										continue;
									}

									PlayObjectBaseUI obj;
									obj = playObject.CreatePlayObjectUI();

									obj.OnCreate(playObject);
									obj.Init();
									obj.Position(GraphicHelper.GetPositionInBoardLocal(playObject.CurrentTile.GetX(), playObject.CurrentTile.GetY()));
								}
							}
						}
					} // end of create game objects
				}

				/// <summary>
				/// Cuts groups of the listed types into fixed rectangles, trying the sizes in list
				/// order. Walls take 3x2 pieces first and then 2x2 pieces from what remains.
				/// JAR_LINE_BOXS tries 1x3, 1x2, 3x1, 2x1 and then 1x1, and the other listed types
				/// take 2x2. Types not listed pass through unchanged, and tiles of a listed type
				/// that fit no rectangle end up in no group. Example: a wall area 5 wide and 2 tall
				/// gives a 6-tile piece and a 4-tile piece, which become Wall3Logic and Wall2Logic.
				/// </summary>
				List<List<Tile>> SplitMultiTiles(List<List<Tile>> origin, List<PlayObjectBaseLogic.PlayObjectType> types)
				{
					List<PlayObjectBaseLogic.PlayObjectType> notSplitUp = new List<PlayObjectBaseLogic.PlayObjectType>() {
						PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A,
						PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B,
						PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR,
						PlayObjectBaseLogic.PlayObjectType.CANS,
						PlayObjectBaseLogic.PlayObjectType.BOWLING,
						PlayObjectBaseLogic.PlayObjectType.WALL_A,
						PlayObjectBaseLogic.PlayObjectType.WALL_B,
						PlayObjectBaseLogic.PlayObjectType.WALL_C,
						PlayObjectBaseLogic.PlayObjectType.WALL_D,
						PlayObjectBaseLogic.PlayObjectType.WALL_E,
						PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS
					};
					List<List<Tile>> result = new List<List<Tile>>();
					// Rectangle sizes for each type, as width in x and height in y, tried in
					// order.
					Dictionary<PlayObjectBaseLogic.PlayObjectType, List<Vector2Int>> newTileListDictionary = new Dictionary<PlayObjectBaseLogic.PlayObjectType, List<Vector2Int>>();
					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.WALL_A, new List<Vector2Int>()
					{new Vector2Int(3, 2), new Vector2Int(2, 2)});
					
					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.WALL_B, new List<Vector2Int>()
						{new Vector2Int(3, 2), new Vector2Int(2, 2)});
					
					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.WALL_C, new List<Vector2Int>()
						{new Vector2Int(3, 2), new Vector2Int(2, 2)});
					
					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.WALL_D, new List<Vector2Int>()
						{new Vector2Int(3, 2), new Vector2Int(2, 2)});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.WALL_E, new List<Vector2Int>()
						{new Vector2Int(3, 2), new Vector2Int(2, 2)});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS, new List<Vector2Int>()
					{
						new Vector2Int(1, 3), new Vector2Int(1, 2), new Vector2Int(3, 1), new Vector2Int(2,1), new Vector2Int(1,1)
					});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A, new List<Vector2Int>()
					{
						new Vector2Int(2, 2)
					});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B, new List<Vector2Int>()
					{
						new Vector2Int(2, 2)
					});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR, new List<Vector2Int>()
					{
						new Vector2Int(2, 2)
					});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.CANS, new List<Vector2Int>()
					{
						new Vector2Int(2, 2)
					});

					newTileListDictionary.Add(PlayObjectBaseLogic.PlayObjectType.BOWLING, new List<Vector2Int>()
					{
						new Vector2Int(2, 2)
					});
					
					
					// types[i] must describe origin[i], because the two lists are read in step.
					for (int i = 0; i < origin.Count ; i++)
					{
						List<Tile> tl = origin[i];
						PlayObjectBaseLogic.PlayObjectType tp = types[i];
						if(!notSplitUp.Contains(tp))
						{
							result.Add(tl);
							continue;
						}

						// tl shrinks as pieces are cut, so each later size sees only the tiles
						// left by the earlier ones.
						for (int j = 0; j < newTileListDictionary[tp].Count; j++)
						{
							Vector2Int newObjectSize = newTileListDictionary[tp][j];
							Tile[,] tileMatrixObject = new Tile[newObjectSize.x, newObjectSize.y];
							
							// Each tile is tried as the lowest corner of a piece, and the other
							// tiles' offsets are measured from it.
							for (int k = 0; k < tl.Count; k++)
							{
								Tile rootTile = tl[k];
								tileMatrixObject[0, 0] = rootTile;
								
								// A fresh copy for each root, so tiles gathered for a piece that
								// does not complete are put back.
								List<Tile> RecreateTileList = new List<Tile>(tl.ToArray());
								List<Tile> resultTiles = new List<Tile>();
								
								// Cells still to fill besides the root; a 3x2 piece starts at 5.
								int count = newObjectSize.x*newObjectSize.y-1;
								
								// Walks backwards, so removing index l from the copy leaves the
								// lower indices aligned with tl, and tl[l] and RecreateTileList[l]
								// name the same tile.
								for (int l = RecreateTileList.Count-1; l >= 0; l--)
								{
									Tile t = tl[l];
									int x = t.GetX() - rootTile.GetX();
									int y = t.GetY() - rootTile.GetY();
									
									// Skips the root itself at offset 0,0, any tile below or left
									// of the root, and any tile beyond the piece's width or
									// height.
									if(x+y < 1 || x >= tileMatrixObject.GetLength(0) || y >= tileMatrixObject.GetLength(1) || x < 0 || y < 0){
										continue;
									}
									
									tileMatrixObject[x,y] = t;
									count--;
									resultTiles.Add(RecreateTileList[l]);
									RecreateTileList.RemoveAt(l);
								}

								// Reaches zero only when every cell of the rectangle was found,
								// since positions within a group are distinct.
								if (count == 0)
								{
									resultTiles.Add(rootTile);
									// Moves the root to index 0 and the first gathered tile to the
									// end, so the root comes first and later acts as the anchor.
									resultTiles[resultTiles.Count - 1] = resultTiles[0];
									resultTiles[0] = rootTile;
									RecreateTileList.Remove(rootTile);
									tl = RecreateTileList;
									// Restarts the root scan over the remaining tiles; the loop's
									// ++k turns -1 into 0.
									k = -1;
									result.Add(resultTiles);
								}
							}
						}
					}

					return result;
				}

			#endregion

			#region Post Creation Events

				/// <summary>
				///     used for postpone modifying of objects affected by gravity
				/// </summary>
				/// <param name="newNormalCubesList">
				///     objects affected by the gravity
				/// </param>
				public bool ManipulateFallingTiles(List<PlayObjectBaseLogic> newNormalCubesList)
				{
					// SAFTEY: it not our place to be here.
					if (GameHandler.LevelNumber >= 5 || !Common.CanShowTutorial())
					{
						return false;
					}

					/*
					 *	1. go over the changed tiles, and collect the ones that are 
					 *      not part of any match
					 *
					 */

					List<Tile> changedTiles = new List<Tile>();

					for (int i = 0; i < newNormalCubesList.Count; ++i)
					{
						var tile = newNormalCubesList[i].CurrentTile;
						changedTiles.Add(tile);
					}

					// First breaks accidental matches among the new cubes by recolouring them
					// against their left and down neighbours.
					ManipulateTileNoMatch(changedTiles, new List<Tile>());


					/*
					 *	2. choose one of each non-matching tiles, to change to a color
					 *      that will match with some of its neighbours
					 */
					Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor> tilesToManipulate = new Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor>();
					Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor> objectiveManipulate = new Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor>();


					for (int i = 0; i < newNormalCubesList.Count; ++i)
					{
						var tile = newNormalCubesList[i].CurrentTile;

						// Counts the neighbouring normal cubes of each colour.
						Dictionary<PlayObjectBaseLogic.PlayObjectColor, int> neighbourColors = new Dictionary<PlayObjectBaseLogic.PlayObjectColor, int>();
						for (int n = 0; n < tile.Neighbors.Count; ++n)
						{
							PlayObjectBaseLogic neighbouringBracket = tile.Neighbors[n].GetTouchableObject(true);

							// not a match right now, so no need to manipulate it
							if (neighbouringBracket == null || neighbouringBracket.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
							{
								continue;
							}

							if (!neighbourColors.ContainsKey(neighbouringBracket.SubType))
							{
								neighbourColors.Add(neighbouringBracket.SubType, 0);
							}
							neighbourColors[neighbouringBracket.SubType]++;
						}
						foreach (PlayObjectBaseLogic.PlayObjectColor col in neighbourColors.Keys)
						{
							// A colour with fewer than four such neighbours becomes a candidate.
							// Each key is a new list and List keys compare by reference, so a tile
							// can appear once per colour without a duplicate-key error.
							if (neighbourColors[col] < 4)
							{
								tilesToManipulate.Add(new List<Tile>() { tile }, col);

								// A candidate whose colour matches an incomplete NORMAL_CUBE
								// objective is also recorded in objectiveManipulate.
								foreach (ObjectiveCalculater o in LevelObjectives.instance.AnalizedObjectives)
								{
									// we know its the main type, but not necessarily the color
									if (!o.IsCompleted() && o.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE && o.SubType == col)
									{
											objectiveManipulate.Add(new List<Tile>() { tile }, col);
										
									}
								}
							}
						}
					}


					// nothing to manipulate
					if (tilesToManipulate.Count == 0)
					{
						return false;
					}

					// If any objective candidate exists, only those are tried; the general
					// candidates are not used even when every objective attempt fails.
					if (objectiveManipulate.Count > 0)
					{
						bool retryGetNeighborColors = true;
						while (retryGetNeighborColors && objectiveManipulate.Count > 0)
						{
							retryGetNeighborColors = false;
							// Picks a key by walking the keys and counting the index down to zero.
							int randomTileIndex = RandomManager.GetRandom(0, objectiveManipulate.Count);
							foreach (List<Tile> tiles in objectiveManipulate.Keys)
							{
								if (randomTileIndex == 0) // pick this tile
								{
									/*
									 *	3. change the color
									 */
									PlayObjectBaseLogic manipulatedCube = tiles[0].GetMainObject();
									PlayObjectBaseLogic.PlayObjectColor originalColor = manipulatedCube.SubType;

									manipulatedCube.SubType = objectiveManipulate[tiles];



									// make sure our manipulated cube is now part of a match
									List<Tile> tileConnected = GameHandler.instance.GetConnectedTiles(manipulatedCube.CurrentTile);
									if (tileConnected.Count >= 2)
									{
										return true;
									}
		
									// Restores the colour and drops this candidate, so the loop
									// ends once every candidate has failed.
									manipulatedCube.SubType = originalColor;
									
									// Get new cube and range --fix non terminating loop
									objectiveManipulate.Remove(tiles);
									retryGetNeighborColors = true;

									break;
								}

								randomTileIndex--;
							}
						}
					}
					else
					{
						bool retry = true;

						while (retry && tilesToManipulate.Count > 0)
						{
							retry = false;

							int randomTileIndex = RandomManager.GetRandom(0, tilesToManipulate.Count);
							foreach (List<Tile> tiles in tilesToManipulate.Keys)
							{
								if (randomTileIndex == 0) // pick this tile
								{
									/*
									 *	3. change the color
									 */
									PlayObjectBaseLogic manipulatedCube = tiles[0].GetMainObject();
									PlayObjectBaseLogic.PlayObjectColor originalColor = manipulatedCube.SubType;

									manipulatedCube.SubType = tilesToManipulate[tiles];
									// make sure our manipulated cube is now part of a match
									List<Tile> tileConnected = GameHandler.instance.GetConnectedTiles(manipulatedCube.CurrentTile);
									if (tileConnected.Count >= 2)
									{
										return true;
									}
		
									// Same undo as the objective branch: the colour is restored
									// and the candidate removed before another random pick.
									manipulatedCube.SubType = originalColor;
									// Get new cube and range --fix non terminating loop
									tilesToManipulate.Remove(tiles);
									retry = true;

									break;
								}

								randomTileIndex--;
							}
						}
					}


					// No candidate produced a connected group.
					return false;
				}


				/// <summary>
				/// Sets colour A on the centre tile (4,4) and on the first count-1 cells of the
				/// list (4,5), (4,3), (3,4), (5,4), (4,2), (4,6), (2,4), (6,4). A count of 5 gives
				/// a plus of five tiles. The tiles are returned even where there was no main object
				/// to recolour.
				/// </summary>
				private List<Tile> CreateMatchInCenter(int count)
				{
					List<Tile> tileList = new List<Tile>();

					for (int i = 0; i < count; ++i)
					{
						int x = 4, y = 4;
						if (i == 1) { x = x; y = y + 1; }
						if (i == 2) { x = x; y = y - 1; }
						if (i == 3) { x = x - 1; y = y; }
						if (i == 4) { x = x + 1; y = y; }
						if (i == 5) { x = x; y = y - 2; }
						if (i == 6) { x = x; y = y + 2; }
						if (i == 7) { x = x - 2; y = y; }
						if (i == 8) { x = x + 2; y = y; }

						Tile thisTile = GetTile(x, y);
						if (thisTile.GetMainObject() != null)
						{
							thisTile.GetMainObject().SubType = PlayObjectBaseLogic.PlayObjectColor.A;
						}
						tileList.Add(thisTile);
					}

					return tileList;
				}

				/// <summary>
				/// Recolours the normal cubes on tiles that are in manipulateTiles and not in
				/// ignoreTiles, so that none shares a colour with its down or left neighbour. An up
				/// or right neighbour counts only when it is in ignoreTiles. In the x-then-y order,
				/// down and left neighbours are already settled while up and right ones may still
				/// change. Always returns true.
				/// </summary>
				private bool ManipulateTileNoMatch(List<Tile> manipulateTiles, List<Tile> ignoreTiles)
				{
					for (int x = 0; x < 9; ++x)
					{
						for (int y = 0; y < 9; ++y)
						{
							Tile thisTile = BoardTiles[x][y];

							//manipulate only tiles that where changed or tiles adjacent
							if (ignoreTiles.Contains(thisTile))
							{
								continue;
							}

							if (!manipulateTiles.Contains(thisTile))
							{
								continue;
							}

							for (int j = 0; j < thisTile.ObjectsInTile.Count; j++)
							{
								PlayObjectBaseLogic playObject = thisTile.ObjectsInTile[j];

								// must be normal cube
								if (playObject.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
								{
									continue;
								}

								PlayObjectBaseLogic.PlayObjectColor _thisCubesColor = playObject.SubType;

								// adjacent neighbors
								PlayObjectBaseLogic temp_down = GetTile(x, y - 1) == null ? null : GetTile(x, y -1).GetMainObject();
								PlayObjectBaseLogic temp_left = GetTile(x - 1, y) == null ? null : GetTile(x - 1, y).GetMainObject();

								// NON is always banned, and a missing neighbour contributes the
								// value 0.
								List<PlayObjectBaseLogic.PlayObjectColor> _ignoredColors = new List<PlayObjectBaseLogic.PlayObjectColor>()
								{
									PlayObjectBaseLogic.PlayObjectColor.NON,
									(PlayObjectBaseLogic.PlayObjectColor)((temp_down == null) ? 0 : temp_down.SubType),
									(PlayObjectBaseLogic.PlayObjectColor)((temp_left == null) ? 0 : temp_left.SubType)
								};

								PlayObjectBaseLogic temp_up = GetTile(x, y + 1) == null ? null : GetTile(x, y + 1).GetMainObject();
								PlayObjectBaseLogic temp_right = GetTile(x + 1, y) == null ? null : GetTile(x + 1, y).GetMainObject();
								
								if (temp_up != null && ignoreTiles.Contains(temp_up.CurrentTile))
								{
									_ignoredColors.Add(temp_up.SubType);
								}
								if (temp_right != null && ignoreTiles.Contains(temp_right.CurrentTile))
								{
									_ignoredColors.Add(temp_right.SubType);
								}


								// Caps the colour search at 1000 steps; if every colour were
								// banned, the loop would not end otherwise.
								int __safty = 1000;
								int _t = (int)playObject.SubType;
								// Cycles the colour value upward from the current one, wrapping
								// past MaxColor to 1, until it is not banned. Example with
								// MaxColor 4, colour 2, down 2 and left 3: it writes 2, then 3,
								// then 4, and stops at 4.
								while (_ignoredColors.Contains(playObject.SubType))
								{
									__safty--;

									if (__safty == 0)
									{
										Debug.LogError("SAFTEY");
										break;
									}

									if (_t == 0) { _t = 1; }
									if (_t > GameHandler.instance.MaxColor) { _t = 1; }

									playObject.SubType = (PlayObjectBaseLogic.PlayObjectColor)_t;
									++_t;
								}
							}
						}

					}
					
					return true;
				}

			#endregion


			#region Create Play Object


		#region Get Tiles
		/// <summary>
		/// Derives a colour from a main type. Normal, colour-destroy and colour-changing cubes add
		/// one to a value drawn by the board-creation random source. Each numbered range subtracts
		/// its base, so 1003 gives colour value 3 and 1015 gives 1 + 1015 - 1015 = 1. Any other
		/// type gets NON.
		/// </summary>
		private PlayObjectBaseLogic.PlayObjectColor GetSubByMain(PlayObjectBaseLogic.PlayObjectType mainType)
				{
					PlayObjectBaseLogic.PlayObjectColor ret = PlayObjectBaseLogic.PlayObjectColor.NON;
					int iType = (int)mainType;
					if (mainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE || 
						mainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY || 
						mainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, GameHandler.instance.MaxColor) + 1);
					}
					else if (iType >= 1001 && iType <= 1006)//Toasters
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(iType - 1000);
					}
					else if (iType >= 1008 && iType <= 1013)//Crystal Balls
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(iType - 1007);
					}
					else if(iType >= 1015 && iType <= 1020) //ROCKET
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1015);
					}
					else if(iType >= 1021 && iType <= 1026) //Cube missle
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1021);
					}
					else if(iType >= 1035 && iType <= 1038) //Cube Bomb
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1035);						
					}
					else if(iType >= 1044 && iType <= 1048) //Baloon
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1044);						
					}
					else if(iType >= 1067 && iType <= 1071) //Legos
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1067);						
					}
					else if(iType >= 1074 && iType <= 1078) //Jars
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1074);						
					}
					else if(iType >= 1082 && iType <= 1086) //Jars
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1082);					
					}
					else if(iType >= 1091 && iType <= 1095) //Ice over cube
					{
						ret = (PlayObjectBaseLogic.PlayObjectColor)(1+iType - 1091);					
					}
					return ret;
				}
				
				/// <summary>
				///     creates a new play type and types it to the provided ones. used for setting up the board and for switching types on
				///     specific rules
				/// </summary>
				/// <returns>The common create new</returns>
				/// <param name="tile">Tile.</param>
				/// <param name="mainType">Main type.</param>
				/// <param name="subType">Sub type.</param>
				public PlayObjectBaseLogic CommonCreateNewPlayObject(Tile tile,
					PlayObjectBaseLogic.PlayObjectType mainType,
					PlayObjectBaseLogic.PlayObjectColor subType = PlayObjectBaseLogic.PlayObjectColor.NON,
					bool disableEvents = false,
					bool createUI = true, int customID = 0,bool createdFromSaveState = false)
				{
					// SetTile runs before SetTypes. UI is skipped in logic-only mode or when
					// createUI is false, and OnCreate fires last unless disableEvents is set.
					// Types that CreatePlayObject does not handle return null with nothing set and
					// no event fired.
					PlayObjectBaseLogic playObject = CreatePlayObject<PlayObjectBaseLogic>(mainType,customID);

					if (playObject != null)
					{
						playObject.customID = customID;
						playObject.createdFromSaveState = createdFromSaveState;
						playObject.SetTile(tile);
						playObject.SetTypes(mainType, subType);

						if (!GameHandler.instance.OnlyLogic && createUI)
						{
							PlayObjectBaseUI obj;
							obj = playObject.CreatePlayObjectUI();

							obj.OnCreate(playObject);
							obj.Init();

							// With a null tile the UI is still created but is not positioned.
							if (tile != null)
							{
								obj.Position(GraphicHelper.GetPositionInBoardLocal(tile.GetX(), tile.GetY()));
							}
						}
					}

					if (!disableEvents && playObject != null)
					{
						playObject.OnCreate();
					}

					return playObject;
				}


				/// <summary>
				/// Linear search of TileDatas. A cell without an entry gets a new TileData marked
				/// as existing, built afresh on every call and not added to TileDatas, so changes
				/// made to it are not seen by later calls.
				/// </summary>
				private TileData GetTileData(int x, int y)
				{
					for (int i = 0; i < TileDatas.Count; ++i)
					{
						if (TileDatas[i].X == x && TileDatas[i].Y == y)
						{
							return TileDatas[i];
						}
					}
					return new TileData()
					{
						X = x,
						Y = y,
						Exist = true
					};
				}


				#region Get Board Stats
				/// <summary>
				/// Local units per cell along the width; SetBoardSize uses it to turn an offset
				/// counted in tiles into a local position.
				/// </summary>
				public float GetTileSize()
				{
					return BoardParent.sizeDelta.x / MaxBoardCells; //tile size
				}
				
				/// <summary>
				/// Uses GetWorldCorners entries 0 and 2, the bottom-left and top-right corners, so
				/// the scale of every parent is included.
				/// </summary>
				public float GetWorldTileSize()
				{
					Vector3[] boardParentCornersArray = new Vector3[4];
					BoardParent.GetWorldCorners(boardParentCornersArray);
					return (boardParentCornersArray[2].x-boardParentCornersArray[0].x) / MaxBoardCells; //tile size world size
				}

			#endregion
				/*
				 * Get objects from Board
				 */

				public static Tile GetTile(int x, int y, bool ignoreDisable = false)
				{
					// trying to exceed the tile boundaries? you cant spawn
					if (x < 0 || x >= 9 || y < 0 || y >= 9)
					{
						// Off-board coordinates give null, which callers use as an edge check.
						return null;
					}

					// not existing
					if (ignoreDisable && !instance.BoardTiles[x][y].IsExist())
					{
						return null;
					}

					// Without ignoreDisable, tiles whose cell does not exist are still returned.
					return instance.BoardTiles[x][y];
				}

				/// <summary>
				///     gets the tiles arround the center tile within the offset in the row of the x.
				/// </summary>
				public List<Tile> GetRowX(int x, int offset = 0)
				{
					// Collects whole columns x-offset through x+offset, skipping any that are off
					// the board. x 0 with offset 1 gives columns 0 and 1, which is 18 tiles.
					List<Tile> tiles = new List<Tile>();
					for (int i = -offset; i <= offset; ++i)
					{
						if (BoardTiles.Count <= x + i)
						{
							continue;
						}

						if (0 > x + i)
						{
							continue;
						}

						for (int j = 0; j < BoardTiles[x + i].Count; ++j)
						{
							tiles.Add(BoardTiles[x + i][j]);
						}
					}
					return tiles;
				}

				/// <summary>
				///     gets the tiles arround the center tile within the offset in the row of the y.
				/// </summary>
				public List<Tile> GetRowY(int y, int offset = 0)
				{
					// Collects rows y-offset through y+offset across every column, clipped to the
					// height of column 0; tiles whose cell does not exist are included.
					List<Tile> tiles = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = -offset; j <= offset; ++j)
						{
							if (BoardTiles[0].Count <= y + j)
							{
								continue;
							}

							if (0 > y + j)
							{
								continue;
							}
							tiles.Add(BoardTiles[i][y + j]);
						}
					}
					return tiles;
				}
				/// <summary>
				/// Returns a square of side 2*distance+1 around center, including center itself and
				/// clipped at the edges; a corner tile with distance 1 yields 4 tiles.
				/// </summary>
				public List<Tile> GetAroundTiles(Tile center, int distance)
				{
					List<Tile> tiles = new List<Tile>();
					for (int x = -distance; x <= distance; ++x)
					{
						for (int y = -distance; y <= distance; ++y)
						{
							int relativeX = center.GetX() + x;
							int relativeY = center.GetY() + y;
							Tile tile = GetTile(relativeX, relativeY);
							if (tile != null)
							{
								tiles.Add(tile);
							}
						}
					}
					return tiles;
				}

				/// <summary>
				/// A tile qualifies when its main object is a normal or colour-changing cube of
				/// this colour. It also qualifies, whatever its colour, when its
				/// flagForColorDestroy is this same non-null hitter. Walls and tiles without a main
				/// object are skipped.
				/// </summary>
				public List<Tile> GetTilesOfColor(PlayObjectBaseLogic.PlayObjectColor color, PlayObjectBaseLogic hitter = null)
				{
					List<Tile> colorTileList = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = 0; j < BoardTiles[i].Count; ++j)
						{
							PlayObjectBaseLogic cube = BoardTiles[i][j].GetMainObject();
							if (cube == null || BoardTiles[i][j].IsWall())
							{
								continue;
							}

							bool isNormalOrDisoColor =
								(cube.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
								 cube.MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR);

							if ((isNormalOrDisoColor && cube.SubType == color) || cube.flagForColorDestroy == hitter && cube.flagForColorDestroy != null)
							{
								colorTileList.Add(BoardTiles[i][j]);
							}
						}
					}
					return colorTileList;
				}

				/// <summary>
				/// Returns the tiles whose main object is a plain NORMAL_CUBE, in column order.
				/// </summary>
				public List<Tile> GetTilesAllColors(bool withSpecialCubes = true)
				{
					List<Tile> allTiles = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = 0; j < BoardTiles[i].Count; ++j)
						{
							PlayObjectBaseLogic cube = BoardTiles[i][j].GetMainObject();
							if (cube == null)
							{
								continue;
							}

							bool isNormal = cube.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;

							if (isNormal)
							{
								allTiles.Add(BoardTiles[i][j]);
							}
						}
					}
					return allTiles;
				}
				

				/// <summary>
				/// Every tile with a main object that is not a wall; CreateBoard passes this list
				/// to ManipulateTileNoMatch for the tutorial boards.
				/// </summary>
				public List<Tile> GetAllTiles()
				{
					List<Tile> allTiles = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = 0; j < BoardTiles[i].Count; ++j)
						{
							PlayObjectBaseLogic cube = BoardTiles[i][j].GetMainObject();
							if (cube == null || BoardTiles[i][j].IsWall())
							{
								continue;
							}
							
							allTiles.Add(BoardTiles[i][j]);
						}
					}
					return allTiles;
				}

				public List<Tile> GetTilesAllBoosts()
				{
					List<Tile> tilesWithBoostsOnIt = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = 0; j < BoardTiles[i].Count; ++j)
						{
							PlayObjectBaseLogic cube = BoardTiles[i][j].GetMainObject();
							if (cube == null)
							{
								continue;
							}

							if (cube.GetIsBoost())
							{
								tilesWithBoostsOnIt.Add(BoardTiles[i][j]);
							}
						}
					}
					return tilesWithBoostsOnIt;
				}

				public List<Tile> GetTilesOfMainType(PlayObjectBaseLogic.PlayObjectType type)
				{
					List<Tile> allTiles = new List<Tile>();

					for (int i = 0; i < BoardTiles.Count; ++i)
					{
						for (int j = 0; j < BoardTiles[i].Count; ++j)
						{
							PlayObjectBaseLogic cube = BoardTiles[i][j].GetMainObject();
							if (cube == null)
							{
								continue;
							}

							if (cube.MainType == type)
							{
								allTiles.Add(BoardTiles[i][j]);
							}
						}
					}
					return allTiles;
				}
			#endregion

			/// <summary>
			/// Maps a type to a new logic instance, cast through object to T, so every instance
			/// returned must convert to T or the cast throws. Types without a case return default,
			/// which is null for a class T. Walls are the only case that reads customID: a 4-tile
			/// piece becomes Wall2Logic and any other size Wall3Logic.
			/// </summary>
			public static T CreatePlayObject<T>(PlayObjectBaseLogic.PlayObjectType typeId,int customID)
			{
				switch (typeId)
				{
					case PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE: return (T)(object)new NormalCubeLogic();

					case PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL:
					case PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL: return (T)(object)new MissleLogic();

					case PlayObjectBaseLogic.PlayObjectType.BOMB: return (T)(object)new BombLogic();
					case PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY: return (T)(object)new ColorDestroyLogic();
					case PlayObjectBaseLogic.PlayObjectType.BUBBLE: return (T)(object)new BubbleLogic();
					case PlayObjectBaseLogic.PlayObjectType.BOX: return (T)(object)new BoxLogic();
					case PlayObjectBaseLogic.PlayObjectType.FRONT_ICE: return (T)(object)new FrontIceLogic();
					case PlayObjectBaseLogic.PlayObjectType.JAIL: return (T)(object)new JailLogic();

					case PlayObjectBaseLogic.PlayObjectType.LEGO_WHITE: return (T)(object)new LegoWhiteLogic();
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A:
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B:
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C:
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D:
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E:
					case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F: return (T)(object)new LegoColorLogic();

					case PlayObjectBaseLogic.PlayObjectType.SPREADING: return (T)(object)new SpreadingLogic();
					case PlayObjectBaseLogic.PlayObjectType.TOY: return (T)(object)new ToyLogic();
					case PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR: return (T)(object)new ChangeColorCubeLogic();

					case PlayObjectBaseLogic.PlayObjectType.JAR_ALL_COLOR: return (T)(object)new JarAllColorLogic();
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A:
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B:
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C:
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D:
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E:
					case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F: return (T)(object)new JarColorLogic();

					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_A:
					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_B:
					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_C:
					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_D:
					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_E:
					case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_F: return (T)(object)new CubeMissleLogic();

					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_A:
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_B:
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_C:
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_D:
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_E:
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_F: return (T)(object)new CubeBombLogic();

					case PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR: return (T)(object)new BossBottlesColorLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.CANS: return (T)(object) new BossCansLogic();
					case PlayObjectBaseLogic.PlayObjectType.BOWLING: return (T)(object)new BossBowlingLogic();

					case PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A: return (T)(object)new BossCharacterALogic();
					case PlayObjectBaseLogic.PlayObjectType.BUBBLE_MACHINE: return (T)(object)new BubblesMachineLogic();
					case PlayObjectBaseLogic.PlayObjectType.ICE_MACHINE: return (T)(object)new IceMachineLogic();
					case PlayObjectBaseLogic.PlayObjectType.DIAMOND_VALUT: return (T)(object)new DiamondVaultLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.BIRD_CLOCK_HOUSE: return (T)(object)new BirdClockHouseLogic();
					case PlayObjectBaseLogic.PlayObjectType.SOAP_A: return (T)(object)new SoapALogic();
					case PlayObjectBaseLogic.PlayObjectType.SOAP_B: return (T)(object)new SoapBLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.TOASTER_ALL_COLORS: return (T)(object)new ToasterAllColorsLogic();
					case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A:
					case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B:
					case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C:
					case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D: return (T)(object)new ToasterColorLogic();

					case PlayObjectBaseLogic.PlayObjectType.RABIT_HAT: return (T)(object)new RabitHatLogic();
					case PlayObjectBaseLogic.PlayObjectType.BOOST_CRATE: return (T)(object)new BoostCrateLogic();
					case PlayObjectBaseLogic.PlayObjectType.PENGUINE_ICE: return (T)(object)new PenguineIceLogic();
					case PlayObjectBaseLogic.PlayObjectType.MOVING_PIG: return (T)(object)new MovingPigLogic();
					case PlayObjectBaseLogic.PlayObjectType.TOY_MACHINE: return (T)(object)new ToyMachineLogic();

					case PlayObjectBaseLogic.PlayObjectType.CHICK_EGG: return (T)(object)new ChickEggLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A:
					case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B:
					case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C:
					case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D:
					case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E: return (T)(object)new CrystalBallLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.MONEY_VAULT: return (T)(object)new MoneyVaultLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.BALL: return (T)(object)new BallLogic();
					case PlayObjectBaseLogic.PlayObjectType.BALL_MACHINE: return (T)(object)new BallMachineLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.DUCK: return (T)(object)new DuckLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.CHOCOLATE_EGG: return (T)(object)new ChocolateEggLogic();
					case PlayObjectBaseLogic.PlayObjectType.CHOCOLATE_EGG_MACHINE: return (T)(object)new ChocolateEggMachineLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.BOMB_CRATE: return (T)(object)new BombCrateLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.SHAVSHEVET: return (T)(object)new ShavshevetLogic();
					case PlayObjectBaseLogic.PlayObjectType.HELICOPTER: return (T)(object)new HelicopterLogic();
					case PlayObjectBaseLogic.PlayObjectType.SPACESHIP: return (T)(object)new SpaceshipLogic();
					case PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B: return (T)(object)new BossCharacterBLogic();

					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOTTLE: return (T)(object)new ColorBottleLogic();
					case PlayObjectBaseLogic.PlayObjectType.PINK_CANDY: return (T)(object)new PinkCandyLogic();

					case PlayObjectBaseLogic.PlayObjectType.CLAM: return (T)(object)new ClamLogic();
					case PlayObjectBaseLogic.PlayObjectType.ORANGE_JAR: return (T)(object)new OrangeJarLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_MACHINE: return (T)(object)new BallonsMachineLogic();//<<-Logic of mechanizim - pop balloons
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_A:
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_B:
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_C:
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_D:
					case PlayObjectBaseLogic.PlayObjectType.BALLOON_E: return (T)(object)new BallonsLogic();//<<-Logic of balloon - pop
					case PlayObjectBaseLogic.PlayObjectType.KIWI: return (T)(object)new KiwiLogic();
					case PlayObjectBaseLogic.PlayObjectType.MOLE: return (T)(object)new MoleLogic();

					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A:
					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B:
					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C:
					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D:
					case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E: return (T)(object)new ColorBoxLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.BIRD_HEART_HOUSE: return (T)(object)new BirdHeartHouseLogic();

					case PlayObjectBaseLogic.PlayObjectType.JELLY: return (T)(object)new JellyLogic();
					case PlayObjectBaseLogic.PlayObjectType.LIGHTBULB: return (T)(object)new LightbulbLogic();
					
					case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A:
					case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_B:
					case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_C:
					case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_D:
					case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_E: return (T)(object)new RocketshipLogic();

					case PlayObjectBaseLogic.PlayObjectType.COLOR_RINGS: return (T)(object)new BossRingsLogic();

					case PlayObjectBaseLogic.PlayObjectType.SQUIDE: return (T)(object)new SquideLogic();
					case PlayObjectBaseLogic.PlayObjectType.CHAINS: return (T)(object)new ChainsLogic();

				

					case PlayObjectBaseLogic.PlayObjectType.WALL_A:
					case PlayObjectBaseLogic.PlayObjectType.WALL_B:
					case PlayObjectBaseLogic.PlayObjectType.WALL_C:
					case PlayObjectBaseLogic.PlayObjectType.WALL_D:
					case PlayObjectBaseLogic.PlayObjectType.WALL_E: 
						if (customID == 4)
						{
							return (T)(object)new Wall2Logic();
						}
						return (T)(object)new Wall3Logic();
					
					
					case PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS: return (T)(object)new JarLineBoxesLogic();
					case PlayObjectBaseLogic.PlayObjectType.LIGHT_WALL: return (T)(object)new LightWallLogic();
				
				
				
				}

				return default;
			}

			/// <summary>
			/// Types that span several cells and are grouped by CreateBoard. LIGHT_WALL,
			/// COLOR_RINGS and ROCKETSHIP groups are kept whole, while SplitMultiTiles cuts the
			/// rest into pieces.
			/// </summary>
			public static bool IsMultiTileObject(PlayObjectBaseLogic.PlayObjectType type)
			{
				return type == PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR ||
				       type == PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A ||
				       type == PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B ||
				       type == PlayObjectBaseLogic.PlayObjectType.BOWLING ||
				       type == PlayObjectBaseLogic.PlayObjectType.CANS ||
				       type == PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS ||
						type == PlayObjectBaseLogic.PlayObjectType.LIGHT_WALL ||
				       type == PlayObjectBaseLogic.PlayObjectType.WALL_A ||
				       type == PlayObjectBaseLogic.PlayObjectType.WALL_B ||
				       type == PlayObjectBaseLogic.PlayObjectType.WALL_C ||
				       type == PlayObjectBaseLogic.PlayObjectType.WALL_D ||
				       type == PlayObjectBaseLogic.PlayObjectType.WALL_E ||
				       type == PlayObjectBaseLogic.PlayObjectType.COLOR_RINGS ||
				       type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A ||
				       type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_B ||
				       type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_C ||
				       type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_D ||
				       type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_E;
			}
			
			/// <summary>
			/// Flood fill in four directions from (x, y), adding each tile whose main or front data
			/// type equals type. It reads tile data, not live objects, and stops at board edges and
			/// at tiles already in tileList. Recursion depth can reach the size of the group, at
			/// most 81.
			/// </summary>
			public void SearchRecursiveMultiTile(PlayObjectBaseLogic.PlayObjectType type, int x, int y, List<Tile> tileList)
			{
				Tile currenttile = GetTile(x, y);

				// there is no tile here
				if (currenttile == null)
				{
					return;
				}

				TileData td = currenttile.tileData;


				PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(td.MainPlayObject);
				PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(td.FrontPlayObject);
				bool currentTileisMine = (mainType == type || frontType == type);

				// already checked, or a tile that does not belong in this archtype
				if (tileList.Contains(currenttile) || !currentTileisMine)
				{
					return;
				}

				// add to list
				tileList.Add(currenttile);

				// search other 4 dirs
				SearchRecursiveMultiTile(type, x + 1, y, tileList);
				SearchRecursiveMultiTile(type, x - 1, y, tileList);
				SearchRecursiveMultiTile(type, x, y + 1, tileList);
				SearchRecursiveMultiTile(type, x, y - 1, tileList);
			}

			/// <summary>
			/// Boss bottle, cans and bowling all resolve to one of those three by level number:
			/// LevelNumber % 3 of 0 gives BOSS_BOTTLE_COLOR, 1 gives CANS, and anything else gives
			/// BOWLING, so level 7 shows CANS. BIRD_CLOCK_HOUSE always becomes DUCK, and other
			/// types pass through unchanged.
			/// </summary>
			public static PlayObjectBaseLogic.PlayObjectType GetOverrideType(PlayObjectBaseLogic.PlayObjectType mainType)
			{
				if (mainType == PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR || 
					mainType == PlayObjectBaseLogic.PlayObjectType.CANS || 
					mainType == PlayObjectBaseLogic.PlayObjectType.BOWLING)
				{
					if (GameHandler.LevelNumber % 3 == 0)
					{
						return PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR;
					}
					else if (GameHandler.LevelNumber % 3 == 1)
					{
						return PlayObjectBaseLogic.PlayObjectType.CANS;
					}
					else
					{
						return PlayObjectBaseLogic.PlayObjectType.BOWLING;
					}
				}
				if (mainType == PlayObjectBaseLogic.PlayObjectType.BIRD_CLOCK_HOUSE)
				{
					return PlayObjectBaseLogic.PlayObjectType.DUCK;
				}



				return mainType;
			}
			#endregion
		#endregion
	}
}
