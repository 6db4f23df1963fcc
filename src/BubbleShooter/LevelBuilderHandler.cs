/*
 * Runs a Unity level editor for a bubble grid: it turns the editor board plus the rules and
 * objective widgets into a JSON level, validates it, and saves or loads it either as a numbered
 * local file or through form posts to a web endpoint. Loading clears the board, fills cells by
 * their X/Y indices, and copies rules and objectives back into the UI before re-validating.
 * isObjectsValid scans every cell once, enforces per-cell placement rules and colour and count
 * limits, then passes collected cell lists to the structure checks in a fixed order; the first
 * failing rule writes the shared message text and stops. The checks share each cell's
 * validationInt field as a visit stamp, so it is reset to 0 before they run. Item data comes from
 * ButtonsArray, which is only filled one second after Awake, so validation and the dropdowns
 * depend on that delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// Scene component reached through the static instance; the button methods are meant to be
    /// hooked to UI events, and every method works on the shared LevelBuilderGrid and
    /// LevelBuilderMouseInput singletons.
    /// </summary>
    public class LevelBuilderHandler : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; SyncFromUi and SyncUiFromList read the objective widgets through this
        /// reference, so they assume it points at this same component.
        /// </summary>
        public static LevelBuilderHandler instance;

        public bool FromWeb;

        public static int UserId;
        /// <summary>
        /// Its text is sent as the UID form field for both web load and web save.
        /// </summary>
        public InputField UserInputField;
        /// <summary>
        /// Holds the level number used as the local file name and as the LVL form field;
        /// LoadLevelNext rewrites it with the next number.
        /// </summary>
        public InputField LevelInputField;
        public InputField WebLevelInputField;
        public GameObject SaveBlocker;

        public bool JumpLevels;
        public string filePath;
        private bool isConnected;
        public int RawStart;
        public int RawCount;

        /// <summary>
        /// Each dropdown's option text is an item id ("0" for none), paired by index with
        /// objectivesCount; SyncUiFromList expects at least four of each.
        /// </summary>
        public Dropdown[] objectivesDropDowns;
        public InputField[] objectivesCount;
        /// <summary>
        /// Every LevelBuilderItemButton found in the scene, sorted by id; GetData looks items up
        /// here, so it is empty of data until InitObjectivesDropDown has run.
        /// </summary>
        public LevelBuilderItemButton[] ButtonsArray;

        /// <summary>
        /// Raw text is stored as the "colors" rule; isObjectsValid also requires it to parse and
        /// lie between 4 and 6.
        /// </summary>
        public InputField ColorsInputField;
        public InputField ScoreInputField;
        public InputField MovesInputField;

        /// <summary>
        /// ShowError writes here and shows the parent object, which acts as the error panel.
        /// </summary>
        public Text ErrorText;
        /// <summary>
        /// The parent of this text is the blocking "working..." panel shown while a web request is
        /// pending.
        /// </summary>
        public Text BlockMessageText;

        /// <summary>
        /// Prefix joined with the PHP paths in GetLevelWebR and SaveLevelWebR.
        /// </summary>
        private const string baseUrl = "https://levels.example/";

        /// <summary>
        /// Called by name through Invoke one second after Awake; it both fills ButtonsArray and
        /// rebuilds every objective dropdown's options from the objective buttons.
        /// </summary>
        private void InitObjectivesDropDown()
        {
            // Sort by id for convinient (they becoming random cause by the findobjectsoftype)
            LevelBuilderItemButton[] list = FindObjectsOfType<LevelBuilderItemButton>();

            // ButtonsArray refers to the same array as list, so the in-place sort below also
            // leaves ButtonsArray ordered by id.
            ButtonsArray = list;

            //Use the Bubble sort algorithm
            bool swapped = false;

            // Bubble sort: each pass walks from the end to the start and swaps an adjacent pair
            // when the later element has the smaller id, repeating until a pass makes no swap; ids
            // 3,1,2 become 1,3,2 after the first pass, 1,2,3 after the second, and the third pass
            // ends the loop.
            do
            {
                swapped = false;
                for (int i = list.Length - 1; i >= 1; i--)
                {
                    LevelBuilderItemButton previous = list[i];
                    LevelBuilderItemButton next = list[i - 1];

                    if (previous.id < next.id)
                    {
                        list[i] = next;
                        list[i - 1] = previous;

                        swapped = true;
                    }
                }
            } while (swapped);

            // Every dropdown gets an identical, freshly built option list, so an option index
            // means the same item in all of them.
            for (int i = 0; i < objectivesDropDowns.Length; i++)
            {
                Dropdown dropdown= objectivesDropDowns[i];
                List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

                Dropdown.OptionData data;

                // Option 0 is always the "0" entry with the empty image; SyncUiFromList resets
                // dropdowns to this index, and SyncFromUi reads it back as type 0.
                data = new Dropdown.OptionData();
                data.text = 0.ToString();
                data.image = ReferanceHandler.instance.EditorEmpty;
                options.Add(data);

                for (int j = 0; j < list.Length; j++)
                {
                    // Only buttons flagged as objectives become options, so a type missing here
                    // cannot be selected when loading a level.
                    if (list[j].isObjective == false)
                        continue;

                    data = new Dropdown.OptionData();
                    data.text = list[j].id.ToString();
                    // Uses the dedicated objective sprite when one is set, otherwise the item's
                    // normal sprite.
                    data.image = list[j].objectiveSprite == null
                        ? list[j].sprite
                        : list[j].objectiveSprite;
                    options.Add(data);
                }

                // Clearing first replaces any options configured in the scene rather than
                // appending to them.
                dropdown.ClearOptions();
                dropdown.AddOptions(options);
            }
        }

        /// <summary>
        /// The string-based Invoke delays InitObjectivesDropDown by one second, so ButtonsArray and
        /// the dropdown options are not ready until then; validation or loading before that point
        /// has no item data to use.
        /// </summary>
        private void Awake()
        {
            Invoke("InitObjectivesDropDown",1f);

            FromWeb = false;
            // Publishes this component for the static helpers and for code that reaches it through
            // LevelBuilderHandler.instance.
            instance = this;
        }

        void Start()
        {
        }

        #region Buttons
        /// <summary>
        /// Applies the main type index to every currently selected cell; with nothing selected it
        /// does nothing.
        /// </summary>
        public void SetCellMainTypeOnClick(int index)
        {
            foreach (LevelBuilderGridCell gridCell in LevelBuilderMouseInput.instance.SelectedCells)
            {
                gridCell.SetMainType(index);
            }
        }

        /// <summary>
        /// The "sub" type is applied as the cell's FrontType, which is saved under the "S" key of
        /// each tile.
        /// </summary>
        public void SetCellSubTypeOnClick(int index)
        {
            foreach (LevelBuilderGridCell gridCell in LevelBuilderMouseInput.instance.SelectedCells)
            {
                gridCell.SetFrontType(index);
            }
        }

        /// <summary>
        /// Applies the back layer type, saved under "B", to all selected cells.
        /// </summary>
        public void SetCellBackTypeOnClick(int index)
        {
            foreach (LevelBuilderGridCell gridCell in LevelBuilderMouseInput.instance.SelectedCells)
            {
                gridCell.SetBackType(index);
            }
        }

        /// <summary>
        /// Copies the three rule fields as raw strings without parsing, so whatever text is typed
        /// is what gets saved.
        /// </summary>
        private JSONClass rulesFromUi()
        {
            JSONClass rules = new JSONClass();
            rules["score"] = ScoreInputField.text;
            rules["colors"] = ColorsInputField.text;
            rules["moves"] = MovesInputField.text;

            return rules;
        }
        /// <summary>
        /// Inverse of rulesFromUi; LoadLevel and GetLevelWeb call it before validation so the
        /// colours check sees the loaded limit.
        /// </summary>
        private void rulesUiFromJson(JSONClass json)
        {
            ScoreInputField.text = json["score"];
            ColorsInputField.text = json["colors"];
            MovesInputField.text = json["moves"];
        }
        
        /// <summary>
        /// The load is scheduled 0.1 seconds later and runs even if SaveLevel returned early on a
        /// validation or parse failure, so the editor still moves on to the next level number.
        /// </summary>
        public void SaveAndLoadNext()
        {
            SaveLevel();
            Invoke("LoadLevelNext",0.1f);
        }


        /// <summary>
        /// Writes the board to a local file named by the level number; templateIndex is stored
        /// under "tm" and defaults to 0.
        /// </summary>
        public void SaveLevel(int templateIndex=0)
        {
            // The returned objective list is not used here; the "objs" written below come from
            // ConvertObjectivesToJson.
            SyncFromUi();

            // Any rule failure aborts the save and leaves the message text from the failing check
            // on screen.
            bool success = isObjectsValid(true);

            if (!success)
                return;

            int level = 0;
            try
            {
                // int.Parse throws on an empty or non-numeric field; the catch logs the raw text
                // between bars so stray spaces show up, and stops the save.
                level = int.Parse(LevelInputField.text);
            }
            catch
            {
                Debug.LogError("save level catch |" + LevelInputField.text + "|");
                return;
            }

            // Local levels live in a fixed folder below the project root returned by
            // SaveAndReadFromFile.
            string path = SaveAndReadFromFile.GetRootProjectPath() + "bubbleshooternew/random_levels/";

            // ReadFile reports a missing level as the string "null"; any other result means a
            // level already exists at this number.
            string value = SaveAndReadFromFile.ReadFile(level, path);

            // An existing level only produces a logged error here; the write below still runs for
            // the same level number.
            if (value != "null")
            {
                Debug.LogError("level Exist");
            }

            // Layout shared with SaveLevelWeb and read back by LoadLevel and GetLevelWeb: "tm",
            // "board", "objs", "rules", plus the fixed "Hmode" and "Mease" strings.
            JSONClass levelJson = new JSONClass();
            levelJson["tm"] = templateIndex.ToString();
            levelJson["board"] = ConvertBoardToTileDataJson();
            levelJson["objs"] = ConvertObjectivesToJson();
            levelJson["rules"] = rulesFromUi();
            
            string hmode = "m";
            string mease = "0";
            levelJson.Add("Hmode", hmode);
            levelJson.Add("Mease", mease);

            SaveAndReadFromFile.instance.WritingToFile(level.ToString(), levelJson.ToString(), path);
        }

        /// <summary>
        /// Increments the number in the level field before loading, so "7" becomes "8" and level 8
        /// is loaded; an empty field is left as it is and LoadLevel then returns at once.
        /// </summary>
        public void LoadLevelNext()
        {
            int level = 0;
            if (LevelInputField.text.Length > 0)
            {
                if (!int.TryParse(LevelInputField.text, out level))
                {
                    ShowError("invalid level");
                    return;
                }
                LevelInputField.text = (level + 1).ToString();
            }
            LoadLevel();
        }

        /// <summary>
        /// Loads a local level into the editor; an empty field or a level with no file returns
        /// silently, while non-numeric text shows an error.
        /// </summary>
        public void LoadLevel()
        {
            int level = 0;
            if (LevelInputField.text.Length > 0)
            {
                if (!int.TryParse(LevelInputField.text, out level))
                {
                    ShowError("invalid level");
                    return;
                }
            }

            else
            {
                return;
            }

            JSONClass levelr;

            string path = SaveAndReadFromFile.GetRootProjectPath() + "bubbleshooternew/random_levels/";
            string value = SaveAndReadFromFile.ReadFile(level, path);
            // A missing file leaves the current board and UI untouched.
            if (value == "null")
            {
                return;
            }

            levelr = JSON.Parse(value).AsObject;

            // Order matters: the board and rules must be in place before isObjectsValid runs,
            // because validation reads both the grid cells and ColorsInputField.
            ConvertJsonToTileData(levelr["board"].AsObject);

            rulesUiFromJson(levelr["rules"].AsObject);

            SyncUiFromList(GetObjectivesDataFromLevelJson(levelr["objs"].AsObject));

            // The result is only logged; an invalid level stays loaded on the board so it can be
            // edited.
            bool success = isObjectsValid(true);
            if (success)
            {
            }
            else
            {
                Debug.LogError("level error");
            }
        }

        #region Parse

        /// <summary>
        /// Reads entries by position rather than by key, so the keys "0" to "3" written by
        /// ConvertObjectivesToJson are not relied on; each entry's type and count must parse as
        /// integers, and an empty object gives an empty list.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass json)
        {
            List<ObjectiveData> list = new List<ObjectiveData>();

            for (int i = 0; i <= json.Count - 1; i++)
            {
                ObjectiveData obj = new ObjectiveData();
                obj.type = int.Parse(json[i]["type"]);
                obj.count = int.Parse(json[i]["count"]);

                list.Add(obj);
            }

            return list;
        }

        /// <summary>
        /// Produces four fixed entries regardless of the UI: entry "0" is type 50 with count 0, and
        /// entries "1", "2" and "3" all refer to the same node instance holding type 0 and count 0.
        /// </summary>
        public JSONClass ConvertObjectivesToJson()
        {
            JSONClass objectives = new JSONClass();
            //4 objectives
            JSONClass obj = new JSONClass();
            obj["type"] = "50";
            obj["count"] = "0";
            objectives.Add("0", obj);
            obj = new JSONClass();
            obj["type"] = "0";
            obj["count"] = "0";
            objectives.Add("1", obj);
            objectives.Add("2", obj);
            objectives.Add("3", obj);

            return objectives;
        }

        /// <summary>
        /// Builds one ObjectiveData per dropdown from the selected option's text; counts use
        /// TryParse, so an empty or non-numeric amount becomes 0, e.g. option "50" with amount
        /// "abc" gives type 50, count 0.
        /// </summary>
        public List<ObjectiveData> SyncFromUi()
        {
            List<ObjectiveData> list = new List<ObjectiveData>();

            for (int i = 0; i < objectivesDropDowns.Length; i++)
            {
                Dropdown dropdown = objectivesDropDowns[i];
                InputField amount = instance.objectivesCount[i];

                ObjectiveData data = new ObjectiveData();

                // Option texts are item ids or "0" as built by InitObjectivesDropDown, so parsing
                // them as integers relies on that option list.
                data.type = int.Parse(dropdown.options[dropdown.value].text);
                int count;
                int.TryParse(amount.text, out count);
                data.count = count;

                list.Add(data);
            }

            return list;
        }

        /// <summary>
        /// Precondition: the list has no more entries than objectivesDropDowns and objectivesCount,
        /// which must hold at least four each.
        /// </summary>
        public void SyncUiFromList(List<ObjectiveData> ObjectivesDataList)
        {

            // Resets four slots to count "0" and option 0 first, so slots beyond the list's length
            // come out empty instead of keeping old values.
            for (int i = 0; i < 4; i++)
            {
                Dropdown dropdown = instance.objectivesDropDowns[i];
                InputField amount = instance.objectivesCount[i];
                
                amount.text = "0";

                dropdown.value = 0;
            }

            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                Dropdown dropdown = instance.objectivesDropDowns[i];
                InputField amount = instance.objectivesCount[i];

                amount.text = ObjectivesDataList[i].count.ToString();

                // Finds the option whose text parses to the objective type; if none matches, the
                // dropdown stays on option 0 even though the count was already set.
                for (int j = 0; j < dropdown.options.Count; j++)
                {
                    if (int.Parse(dropdown.options[j].text) == ObjectivesDataList[i].type)
                    {
                        dropdown.value = j;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Serializes only non-null cells with at least one positive layer type; each tile is keyed
        /// by its position in AllCells, so keys can have gaps (cells 0 and 5 only give keys "0" and
        /// "5"), and all values are stored as strings.
        /// </summary>
        public static JSONClass ConvertBoardToTileDataJson()
        {
            JSONClass levelJson = new JSONClass();

            for (int i = 0; i < LevelBuilderGrid.instance.AllCells.Count; i++)
            {
                LevelBuilderGridCell gridCell = LevelBuilderGrid.instance.AllCells[i];


                if (gridCell == null)
                    continue;

                if (gridCell.MainType <= 0 && gridCell.BackType <= 0 && gridCell.FrontType <= 0)
                    continue;

                JSONClass tileData = new JSONClass();
                tileData["X"] = gridCell.IndexX.ToString();
                tileData["Y"] = gridCell.IndexY.ToString();
                tileData["M"] = gridCell.MainType.ToString();
                tileData["S"] = gridCell.FrontType.ToString();
                tileData["B"] = gridCell.BackType.ToString();

                levelJson.Add(i.ToString(), tileData);
            }

            return levelJson;
        }

        /// <summary>
        /// Clears every cell first so cells absent from the JSON end up empty, then applies each
        /// tile to the cell with matching IndexX and IndexY.
        /// </summary>
        public static void ConvertJsonToTileData(JSONClass json)
        {
            //clean board
            for (int i = 0; i < LevelBuilderGrid.instance.AllCells.Count; i++)
            {
                if (LevelBuilderGrid.instance.AllCells[i] == null)
                    continue;
                LevelBuilderGrid.instance.AllCells[i].MainType = 0;
                LevelBuilderGrid.instance.AllCells[i].FrontType = 0;
                LevelBuilderGrid.instance.AllCells[i].BackType = 0;
                // Redraws the cell after its types are zeroed so the cleared state is visible even
                // if no tile later targets it.
                LevelBuilderGrid.instance.AllCells[i].SetGraphics();

            }

            // build from json

            for (int i = 0; i <= json.Count - 1; i++)
            {
                int X = int.Parse(json[i]["X"]);
                int Y = int.Parse(json[i]["Y"]);
                int main = int.Parse(json[i]["M"]);
                int sub = int.Parse(json[i]["S"]);
                // A missing or empty "B" value loads as back type 0, so tiles without a back layer
                // entry still load; X, Y, M and S must all parse.
                int back = string.IsNullOrEmpty(json[i]["B"].Value) ? 0 : int.Parse(json[i]["B"]);


                // Linear search through all cells for each tile; a tile whose coordinates match no
                // cell is ignored.
                for (int j = 0; j < LevelBuilderGrid.instance.AllCells.Count; j++)
                {
                    if (LevelBuilderGrid.instance.AllCells[j] == null)
                        continue;
                    if (LevelBuilderGrid.instance.AllCells[j].IndexX == X && LevelBuilderGrid.instance.AllCells[j].IndexY == Y)
                    {
                        LevelBuilderGrid.instance.AllCells[j].MainType = main;
                        LevelBuilderGrid.instance.AllCells[j].FrontType = sub;
                        LevelBuilderGrid.instance.AllCells[j].BackType = back;
                        LevelBuilderGrid.instance.AllCells[j].SetGraphics();
                        // Stops at the first cell with these coordinates.
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Asks the grid for unconnected balls and passes only when the list is empty; the result
        /// is also kept in isConnected.
        /// </summary>
        public bool IsAllConnected(bool showMessage)
        {
            isConnected = LevelBuilderGrid.instance.SearchUnconnectedBalls().Count == 0;

            if (!isConnected)
            {
                if (showMessage)
                {
                    // As in every check here, showMessage only controls whether the message panel
                    // is shown; the message text is written either way.
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                }
                SaveAndReadFromFile.instance.MessegeDisplayText.text = "the balls are seperated and not all of them are connected to the top row or to floating ball";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true only if every rule passes; the first failing rule sets the message text and
        /// returns false at once, so only one problem is reported per call.
        /// </summary>
        public bool isObjectsValid(bool showMessage)
        {
            int minimumColorRequired = 0;
            int chickenCount = 0;

            // The dictionary is walked with keys 0 to Count-1, each holding a list of cells that
            // may contain nulls.
            var allCellDic = LevelBuilderGrid.instance.AllCellsDic;

            // reset validation
            for (int j = 0; j < allCellDic.Count; j++)
            {
                for (int i = 0; i < allCellDic[j].Count; i++)
                {
                    LevelBuilderGridCell cell = allCellDic[j][i];
                    if (cell == null)
                        continue;

                    cell.validationInt = 0;

                }

            }

            List<LevelBuilderGridCell> windFans = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> windFansWinds = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> chainEdge = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> locks = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> spinnerSmall = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> conveyorBelt = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> spinnerCenter = new List<LevelBuilderGridCell>();
            List<LevelBuilderGridCell> spinnerEdge = new List<LevelBuilderGridCell>();

            for (int j = 0; j < allCellDic.Count; j++)
            {
                for (int i = 0; i < allCellDic[j].Count; i++)
                {
                    LevelBuilderGridCell cell = allCellDic[j][i];
                    if (cell == null)
                        continue;

                    bool onlyOnNormalOrBalloon = false;
                    bool mustBeAlone = false;
                    // GetData maps each layer's type to its item button; a type with no button,
                    // such as 0, gives null, and cells with no recognised layer are skipped.
                    LevelBuilderItemButton main = GetData(cell.MainType);
                    LevelBuilderItemButton front = GetData(cell.FrontType);
                    LevelBuilderItemButton back = GetData(cell.BackType);
                    if (main == null && front == null && back == null)
                        continue;
                    
                    // Cells whose front item has id 50 are counted in chickenCount, checked
                    // against the minimum of three after the scan.
                    if (front != null && front.id == 50)
                    {
                        chickenCount++;
                    }

                    // The ids below sort cells into lists for the structure checks that run after
                    // the scan.
                    if (main != null && main.id == 29)
                    {
                        windFans.Add(cell);
                    }
                    if (front != null && front.id == 30)
                    {
                        windFansWinds.Add(cell);
                    }
                    if (front != null && front.id == 17)
                    {
                        locks.Add(cell);
                    }
                    if (front != null && front.id == 18)
                    {
                        chainEdge.Add(cell);
                    }

                    // Back ids 60, 61 and 62 share one list; CheckSpinnersSmall compares BackType
                    // so that different ids never pair with each other.
                    if (back != null && back.id == 60)
                    {
                        spinnerSmall.Add(cell);
                    }
                    if (back != null && back.id == 61)
                    {
                        spinnerSmall.Add(cell);
                    }
                    if (back != null && back.id == 62)
                    {
                        spinnerSmall.Add(cell);
                    }
                    // Back ids 40, 41 and 42 share one list; CheckConveyorBelt only follows
                    // neighbours with the same BackType as the start cell.
                    if (back != null && back.id == 40)
                    {
                        conveyorBelt.Add(cell);
                    }
                    if (back != null && back.id == 41)
                    {
                        conveyorBelt.Add(cell);
                    }
                    if (back != null && back.id == 42)
                    {
                        conveyorBelt.Add(cell);
                    }

                    if (main != null && main.id == 37)
                    {
                        spinnerCenter.Add(cell);
                    }
                    if (front != null && front.id == 38)
                    {
                        spinnerEdge.Add(cell);
                    }

                    // forceMinColor check
                    if (front != null && front.forceMinColors > minimumColorRequired)
                    {
                        minimumColorRequired = front.forceMinColors;
                    }

                    if (main != null && main.forceMinColors > minimumColorRequired)
                    {
                        minimumColorRequired = main.forceMinColors;
                    }

                    if (back != null && back.forceMinColors > minimumColorRequired)
                    {
                        minimumColorRequired = back.forceMinColors;
                    }

                    // The flag is true if any of the three layers requires it; both flags are
                    // declared inside the loop, so they start false for every cell.
                    onlyOnNormalOrBalloon = onlyOnNormalOrBalloon ? true : (main != null && main.OnlyOnNormalOrBalloon);
                    onlyOnNormalOrBalloon = onlyOnNormalOrBalloon ? true : (front != null && front.OnlyOnNormalOrBalloon);
                    onlyOnNormalOrBalloon = onlyOnNormalOrBalloon ? true : (back != null && back.OnlyOnNormalOrBalloon);

                    mustBeAlone = mustBeAlone ? true : (main != null && main.AloneInTile);
                    mustBeAlone = mustBeAlone ? true : (front != null && front.AloneInTile);
                    mustBeAlone = mustBeAlone ? true : (back != null && back.AloneInTile);



                    // Normal means a main id from 1 to 7, balloon a main id from 231 to 236; only
                    // these satisfy onlyOnNormalOrBalloon.
                    bool isNrmal = main != null && main.id >= 1 && main.id <= 7;
                    bool isBalloon = main != null && main.id >= 231 && main.id <= 236;

                    // items counts the recognised layers; an item flagged AloneInTile passes only
                    // when it is the single layer, so items must equal 1.
                    int items = 0;
                    items += main == null ? 0 : 1;
                    items += front == null ? 0 : 1;
                    items += back == null ? 0 : 1;

                    if (onlyOnNormalOrBalloon && !(isNrmal || isBalloon))
                    {
                        if (showMessage)
                        {
                            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                        }
                        SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - must be on normall ball or balloon";
                        return false;
                    }

                    if (mustBeAlone && items != 1)
                    {
                        if (showMessage)
                        {
                            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                        }
                        SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - must be on alone in cell";
                        return false;
                    }

                    // Stricter than onlyOnNormalOrBalloon: front id 50 needs a main id from 1 to
                    // 7, so a balloon is rejected.
                    if (front != null && front.id == 50)
                    {
                        // Rescue Chicken
                        if (main == null || main.id < 1 || main.id > 7)
                        {
                            if (showMessage)
                            {
                                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                            }
                            SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - rescue must be on normal bubble";
                            return false;
                        }
                    }

                    // Front id 14 has the same requirement of a main id from 1 to 7.
                    if (front != null && front.id == 14)
                    {
                        if (main == null || main.id < 1 || main.id > 7)
                        {
                            if (showMessage)
                            {
                                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                            }
                            SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - change color must be on normal bubble";
                            return false;
                        }
                    }
                }
            }

            int colorLimit;
            // Reached only after every cell passed its per-cell rules; an empty or non-numeric
            // colours field fails here.
            if (!int.TryParse(ColorsInputField.text, out colorLimit))
            {
                if (showMessage)
                {
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                }
                SaveAndReadFromFile.instance.MessegeDisplayText.text = "no colors limit entered";
                return false;
            }

            //  ui count
            if (colorLimit < minimumColorRequired)
            {
                if (showMessage)
                {
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                }
                SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - object in board requierd higher color limit";
                return false;
            }

            // The field is known to parse at this point; the accepted range is 4 to 6 inclusive.
            if (int.Parse(ColorsInputField.text) < 4 || int.Parse(ColorsInputField.text) > 6)
            {
                if (showMessage)
                {
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                }
                SaveAndReadFromFile.instance.MessegeDisplayText.text = "color limit need to be between 4 - 6";
                return false;
            }

            // A board with fewer than three front id 50 items fails even if everything else is
            // valid.
            if (chickenCount < 3)
            {
                if (showMessage)
                {
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                }
                SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - must be atleast 3 chickens in board - they are the goal of the level";
                return false;
            }

            // object validation
            bool success = true;

            success = success ? IsAllConnected(showMessage) : success;
            success = success ? CheckWinds(windFans, windFansWinds, showMessage) : success;
            success = success ? CheckChainsAndLocks(chainEdge, locks, showMessage) : success;
            success = success ? CheckSpinnersSmall(spinnerSmall, showMessage) : success;
            success = success ? CheckConveyorBelt(conveyorBelt, showMessage) : success;
            success = success ? CheckSpinnerBig(spinnerEdge, spinnerCenter, showMessage) : success;

            return success;
        }

        /// <summary>
        /// Linear search returning the first button with this id, or null; it needs ButtonsArray,
        /// which InitObjectivesDropDown fills one second after Awake.
        /// </summary>
        private LevelBuilderItemButton GetData(int index)
        {
            for (int i = 0; i < ButtonsArray.Length; i++)
            {
                if (ButtonsArray[i].id == index)
                {
                    return ButtonsArray[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Validates big spinners in three passes: every center needs an adjacent edge, every
        /// connected group of edges must touch exactly one center, and every edge must lie in a
        /// straight line with a center.
        /// </summary>
        private bool CheckSpinnerBig(List<LevelBuilderGridCell> edge, List<LevelBuilderGridCell> center, bool showMessage)
        {
            // check center
            for (int i = 0; i < center.Count; i++)
            {
                int edgeCount = 0;
                for (int j = 0; j < edge.Count; j++)
                {
                    if (center[i].Neighbors.Contains(edge[j]))
                    {
                        edgeCount++;
                    }
                }

                if (edgeCount == 0)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - spinner center must have spinner part around it";
                    return false;
                }
            }

            // edge
            // links 
            for (int i = 0; i < edge.Count; i++)
            {
                List<LevelBuilderGridCell> local = new List<LevelBuilderGridCell>();

                local.Add(edge[i]);

                bool foundMore = true;
                while (foundMore)
                {
                    foundMore = false;

                    for (int j = 0; j < local.Count; j++)
                    {
                        for (int k = 0; k < edge.Count; k++)
                        {
                            if (local[j].Neighbors.Contains(edge[k]) && !local.Contains(edge[k]))
                            {
                                local.Add(edge[k]);
                                foundMore = true;
                            }
                        }
                    }
                }

                List<LevelBuilderGridCell> localLinks = new List<LevelBuilderGridCell>();
                for (int j = 0; j < local.Count; j++)
                {
                    for (int k = 0; k < center.Count; k++)
                    {
                        if (local[j].Neighbors.Contains(center[k]) && !localLinks.Contains(center[k]))
                        {
                            localLinks.Add(center[k]);
                        }
                    }
                }

                // make sure edg is only 1 link
                if (localLinks.Count != 1)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - spinner edge need to connect to 1 spinner center";
                    return false;
                }
            }

            // check this edge in stright line to the center, and only 2 for each side
            int validationInt = 1;
            for (int i = 0; i < edge.Count; i++)
            {
                validationInt++;
                LevelBuilderGridCell current = edge[i];
                current.validationInt = validationInt;

                bool foundLine = false;

                for (int j = 0; !foundLine && j < center.Count; j++)
                {
                    if (current.Neighbors.Contains(center[j]))
                    {
                        foundLine = true;
                    }
                }

                // An edge directly beside a center is already in line with it and needs no walk.
                if (foundLine)
                    continue;

                int edgeNeighborCount = 0;
                for (int j = 0; j < edge.Count; j++)
                {
                    LevelBuilderGridCell neighbor = edge[j];
                    if (current.Neighbors.Contains(neighbor))
                    {
                        neighbor.validationInt = validationInt;
                        edgeNeighborCount++;

                        // A third edge neighbour of the current edge fails the check at once.
                        if (edgeNeighborCount > 2)
                        {
                            if (showMessage)
                            {
                                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                            }
                            SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - spinner edge have more then 2 near it";
                            return false;
                        }
                        // move points from the neighbour back to the current edge; the walk
                        // continues in the opposite sense, away from the current cell through the
                        // neighbour.
                        Vector3 move = (current.transform.position - neighbor.transform.position).normalized;


                        while (neighbor != null && !foundLine)
                        {
                            LevelBuilderGridCell temp = null;
                            // foundLine check
                            for (int g = 0; !foundLine && g < center.Count; g++)
                            {
                                // A center lines up when the direction from it to the walked cell
                                // matches move within 0.01 and the center is also adjacent, i.e.
                                // the center, walked cell and current edge lie on one line.
                                Vector3 move2 = (neighbor.transform.position - center[g].transform.position).normalized;

                                float mag = Vector3.Distance(move, move2);

                                if (mag < 0.01f)
                                {
                                    if (neighbor.Neighbors.Contains(center[g]))
                                    {
                                        foundLine = true;
                                    }

                                }


                            }
                            //cont search

                            for (int l = 0; l < edge.Count; l++)
                            {
                                // dont place on old
                                if (neighbor.Neighbors.Contains(edge[l]) && edge[l].validationInt != validationInt)
                                {
                                    edge[l].validationInt = validationInt;

                                    Vector3 move2 = (neighbor.transform.position - edge[l].transform.position).normalized;

                                    float mag = Vector3.Distance(move, move2);

                                    if (mag < 0.01f)
                                    {
                                        temp = edge[l];
                                    }
                                }

                            }

                            // The walk ends when no aligned next edge exists (temp stays null) or
                            // a line to a center was found.
                            neighbor = temp;
                        }
                    }
                }

                // Fails when no walk from this edge, through any of its edge neighbours, reached a
                // center in a straight line.
                if (!foundLine)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - spinner edge must be in stright path to center";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Each belt cell in turn is used as a start with a fresh stamp, and the walk must go
        /// around a closed loop of cells with the start's BackType, returning next to the start
        /// without ever branching.
        /// </summary>
        private bool CheckConveyorBelt(List<LevelBuilderGridCell> conveyorBelts, bool showMessage)
        {
            int validationInt = 1;

            for (int i = 0; i < conveyorBelts.Count; i++)
            {
                validationInt++;


                LevelBuilderGridCell first = conveyorBelts[i];
                first.validationInt = validationInt;
                LevelBuilderGridCell current = null;

                // look for start
                for (int j = 0; j < conveyorBelts.Count; j++)
                {
                    if (first.Neighbors.Contains(conveyorBelts[j]) && conveyorBelts[j].BackType == first.BackType)
                    {
                        current = conveyorBelts[j];
                        current.validationInt = validationInt;
                        break;
                    }
                }

                // cant close shape
                if (current == null)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - conveyor belt must be in a closed shape like a circle";
                    return false;
                }

                while (current != null)
                {
                    LevelBuilderGridCell next = null;
                    int amount = 0;
                    bool isClosed = false;
                    // Counts unstamped same-type neighbours of the current cell and separately
                    // notes whether the start cell is adjacent.
                    for (int j = 0; j < conveyorBelts.Count; j++)
                    {
                        if (current.Neighbors.Contains(conveyorBelts[j]) && conveyorBelts[j].validationInt != validationInt && conveyorBelts[j].BackType == first.BackType)
                        {
                            amount++;
                            next = conveyorBelts[j];
                            conveyorBelts[j].validationInt = validationInt;
                        }

                        if (current.Neighbors.Contains(conveyorBelts[j]) && conveyorBelts[j] == first)
                        {
                            isClosed = true;
                        }
                    }

                    // cant close shape
                    if (amount == 1)
                    {
                        current = next;
                    }
                    else if (isClosed && amount == 0)
                    {
                        current = null;
                        break;
                    }
                    else
                    {
                        if (showMessage)
                        {
                            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                        }
                        SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - conveyor belt must be in a closed shape like a circle";
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Every small spinner cell must have exactly one adjacent spinner cell with the same
        /// BackType, so they form isolated pairs; the local validationInt here is a counter, not
        /// the cell's stamp field.
        /// </summary>
        private bool CheckSpinnersSmall(List<LevelBuilderGridCell> spinners, bool showMessage)
        {
            for (int i = 0; i < spinners.Count; i++)
            {
                int validationInt = 0;
                for (int j = 0; j < spinners.Count; j++)
                {
                    if (spinners[i].Neighbors.Contains(spinners[j]) && spinners[i].BackType == spinners[j].BackType)
                    {
                        validationInt++;
                    }
                }
                // only 1 next spinner allowed
                if (validationInt != 1)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - small spinner must be near itself only once in pairs";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Two conditions: every lock has a chain cell next to it, and every chain belongs to a
        /// connected group of chains that touches at least one lock.
        /// </summary>
        private bool CheckChainsAndLocks(List<LevelBuilderGridCell> chains,List<LevelBuilderGridCell> locks, bool showMessage)
        {
            // check locks area
            for (int i = 0; i < locks.Count; i++)
            {
                bool check = false;
                for (int j = 0; j < chains.Count; j++)
                {
                    if (locks[i].Neighbors.Contains(chains[j]))
                    {
                        check = true;
                        break;
                    }
                }
                if (!check)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - lock must be near chain";
                    return false;
                }
            }

            // check cahins
            
            // links 
            for (int i = 0; i < chains.Count; i++)
            {
                List<LevelBuilderGridCell> local = new List<LevelBuilderGridCell>();

                local.Add(chains[i]);

                bool check = false;

                bool foundMore = true;
                // Grows the connected group of chain i; the break adds chains[j] once and moves on
                // to the next j, and passes repeat until one adds nothing. For lock L beside C1
                // with chains C1, C2, C3 in a row, C3's group becomes {C3, C2, C1} and passes
                // because C1 touches L.
                while (foundMore)
                {
                    foundMore = false;

                    for (int j = 0; j < chains.Count; j++)
                    {
                        for (int k = 0; k < local.Count; k++)
                        {
                            if (local[k].Neighbors.Contains(chains[j]) && !local.Contains(chains[j]))
                            {
                                local.Add(chains[j]);
                                foundMore = true;
                                break;
                            }
                        }
                    }
                }

                // check locks
                for (int j = 0; !check && j < local.Count; j++)
                {
                    for (int k = 0; !check && k < locks.Count; k++)
                    {
                        if (local[j].Neighbors.Contains(locks[k]))
                        {
                            check = true;
                        }
                    }
                }

                if (!check)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - chains must be connected to locks";
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Uses stamp 1 on every wind cell that some fan's path reaches; stamps persist across
        /// fans, so a wind cell already stamped belongs to another path.
        /// </summary>
        private bool CheckWinds(List<LevelBuilderGridCell> windFans, List<LevelBuilderGridCell> windFansWinds, bool showMessage)
        {
            int validationInt = 1;
            for (int i = 0; i < windFans.Count; i++)
            {
                LevelBuilderGridCell fan = windFans[i];
                LevelBuilderGridCell winds = null;
                List<LevelBuilderGridCell> path = new List<LevelBuilderGridCell>();
                

                // check only 1 path
                int validationInt2= 0;
                // Each fan must have exactly one adjacent wind cell, and that cell must not
                // already be stamped by an earlier fan's path.
                for (int j = 0; j < windFansWinds.Count; j++)
                {
                    LevelBuilderGridCell windFanWind = windFansWinds[j];
                    if(fan.Neighbors.Contains(windFanWind))
                    {
                        winds = windFanWind;

                        if (winds.validationInt == validationInt)
                        {
                            if (showMessage)
                            {
                                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                            }
                            SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - wind red fan path need to connect to blue fan and need to be separated from other path and not intersect with itself";
                            return false;
                        }
                        winds.validationInt = validationInt;
                        
                        path.Add(winds);

                        validationInt2++;
                    }
                }


                // only 1 wind fan red near fan blue
                if (validationInt2 != 1)
                {
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - wind blue fan need to have 1 red fan next to it";
                    return false;


                }

                // find all connected couse we are not sure its the right one


                while (winds != null)
                {
                    int path2 = 0;
                    LevelBuilderGridCell temp = winds;
                    LevelBuilderGridCell temp2= winds;

                    for (int j = 0; j < windFansWinds.Count; j++)
                    {
                        LevelBuilderGridCell windFanWind = windFansWinds[j];

                        if (winds== windFanWind)
                            continue;

                        if (winds.Neighbors.Contains(windFanWind))
                        {
                           

                            // For W1, W2, W3 in a row next to a fan, W1 is stamped first; from W1
                            // only W2 is new, from W2 only W3 is new (W1 is already in the path),
                            // and from W3 nothing is new, so the walk ends.
                            if (windFanWind.validationInt != validationInt)
                            {
                                temp2 = windFanWind;
                                windFanWind.validationInt = validationInt;
                                path2++;
                                path.Add(windFanWind);
                            }

                            // if we have junction we are in big trouble.
                            if (!path.Contains(windFanWind))
                            {
                                if (showMessage)
                                {
                                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                                }
                                SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - wind red fan path need to connect to blue fan and need to be separated from other path and not intersect with itself";
                                return false;
                            }
                        }
                    }

                    winds = temp2;

                    // Two or more new neighbours means the path branches; the main colour of every
                    // neighbour of the branching cell is set to black before failing.
                    if (path2 > 1)
                    {
                        for (int l = 0; l < temp.Neighbors.Count; l++)
                        {
                            temp.Neighbors[l].main.color = Color.black;
                        }
                        if (showMessage)
                        {
                            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                        }
                        SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - wind red fan path need to connect to blue fan and need to be separated from other path and not intersect with itself";
                        return false;
                    }

                    if (path2 == 0)
                    {
                        break;
                    }
                }
            }

            // Every wind cell must carry the stamp, which only a walk from some fan gives it, so a
            // wind cell not reached from any fan fails.
            for (int j = 0; j < windFansWinds.Count; j++)
            {
                if (windFansWinds[j].validationInt != validationInt)
                {
                    
                    if (showMessage)
                    {
                        SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    }
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "object error - wind red fan need to be connected in a path to the blue fan";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads a level from the web for the level and user fields; the request coroutine runs up
        /// to its first yield, and the callbacks fire on a later frame, after the "working..."
        /// blocker has been shown.
        /// </summary>
        public void GetLevelWeb()
        {
            int level = 0;

            if (LevelInputField.text.Length > 0)
            {
                if (!int.TryParse(LevelInputField.text, out level))
                {
                    ShowError("invalid level");
                    return;
                }
            }

            else
            {
                ShowError("no level entered");
                return;
            }

            string json = "null";

            Action<string> onSucsses = (string str) =>
            {
                json = str;

                // A response counts as a level only if it is non-empty, not "null", starts with
                // the character '1' and is at least 10 characters long; anything else shows the
                // "doesnt exist" error.
                if (string.IsNullOrEmpty(json) || json == "null" || json[0] != '1' || json.Length < 10)
                {
                    ShowError("level doesnt exist for level and user id");
                }
                else
                {
                    // The blocker is hidden here only for a found level; the other outcomes hide
                    // it through ShowError.
                    HideBlockMessage();
                    JSONClass levelr;

                    levelr = SimpleJSON.JSON.Parse(json).AsObject;

                    // Same order as LoadLevel: board and rules first, so validation sees the
                    // loaded colour limit.
                    ConvertJsonToTileData(levelr["board"].AsObject);

                    rulesUiFromJson(levelr["rules"].AsObject);

                    SyncUiFromList(GetObjectivesDataFromLevelJson(levelr["objs"].AsObject));
                    
                    bool success = isObjectsValid(true);
                    if (success)
                    {
                    }
                    else
                    {
                        Debug.LogError("level error");
                    }
                }

            };

            // Called by ServerCallNew for network or HTTP errors.
            Action onError = () =>
            {
                ShowError("error");
            };

            GetLevelWebR(level, UserInputField.text, onSucsses, onError);

            ShowBlockMessage("working...");
        }

        /// <summary>
        /// Saves the current board to the web under the level and user fields, using the same JSON
        /// layout as SaveLevel with "tm" fixed to "0".
        /// </summary>
        public void SaveLevelWeb()
        {
            SyncFromUi();

            int level = 0;
            try
            {
                level = int.Parse(LevelInputField.text);
            }
            catch
            {
                ShowError("no level entered");
                return;
            }
            int colorLimit = 0;
            try
            {
                // Parsing here only produces the "no colors limit entered" error through ShowError
                // before validation; the parsed value is not used afterwards.
                colorLimit = int.Parse(ColorsInputField.text);
            }
            catch
            {
                ShowError("no colors limit entered");
                return;
            }

            bool success = isObjectsValid(true); 

            if (!success)
                return;


            JSONClass levelJson = new JSONClass();
            levelJson["tm"] = ("0");
            levelJson["board"] = ConvertBoardToTileDataJson();
            levelJson["objs"] = ConvertObjectivesToJson();
            levelJson["rules"] = rulesFromUi();

            string hmode = "m";
            string mease = "0";
            levelJson.Add("Hmode", hmode);
            levelJson.Add("Mease", mease);


            Action<string> onSucsses = (string str) =>
            {
                // A response of "0" is reported as a missing level; any other response is shown as
                // success through the error panel.
                if(str == "0")
                {
                    ShowError("level doesnt exist");
                    return;
                }

                ShowError("succsses");
            };

            Action onError = () =>
            {
                ShowError("error");
            };


            SaveLevelWebR(level, UserInputField.text, levelJson.ToString(), onSucsses, onError);

            // Shown after the request starts; ShowError in either callback hides it again.
            ShowBlockMessage("working...");
        }
        #region ui
        /// <summary>
        /// Hides the blocker first so an error or result is never stuck behind the "working..."
        /// panel.
        /// </summary>
        public void ShowError(string txt)
        {
            HideBlockMessage();

            ErrorText.text = txt;
            ErrorText.transform.parent.gameObject.SetActive(true);
        }

        public void ShowBlockMessage(string txt)
        {
            BlockMessageText.text = txt;
            BlockMessageText.transform.parent.gameObject.SetActive(true);
        }

        public void HideBlockMessage()
        {
            BlockMessageText.transform.parent.gameObject.SetActive(false);
        }

        #endregion
        #region web
        /// <summary>
        /// Posts the level number as LVL and the user text as UID to the level-get endpoint;
        /// results arrive through the callbacks.
        /// </summary>
        private void GetLevelWebR(int level, string userid, Action<string> onSucsses, Action onError)
        {
            string levelString = "LVL";
            string levelvalue= level.ToString();

            string userIdString = "UID";
            string userIdValue= userid;

            string urlPath = "bbls/lvlbldrbbls/lvl_get.php";
            string url = baseUrl + urlPath;

            WWWForm form = new WWWForm();
            form.AddField(levelString, levelvalue);
            form.AddField(userIdString, userIdValue);

            StartCoroutine(ServerCallNew(url, form, onSucsses, onError));

        }
        /// <summary>
        /// Same form as GetLevelWebR plus the serialized level as JSON, posted to the level-set
        /// endpoint.
        /// </summary>
        private void SaveLevelWebR(int level, string userid, string json, Action<string> onSucsses, Action onError)
        {
            string levelString = "LVL";
            string levelvalue = level.ToString();

            string userIdString = "UID";
            string userIdValue = userid;

            string jsonString = "JSON";
            string jsonValue = json;

            string urlPath = "bbls/lvlbldrbbls/lvl_set.php";
            string url = baseUrl + urlPath;

            WWWForm form = new WWWForm();
            form.AddField(levelString, levelvalue);
            form.AddField(userIdString, userIdValue);
            form.AddField(jsonString, jsonValue);

            StartCoroutine(ServerCallNew(url, form, onSucsses, onError));

        }

        /// <summary>
        /// Coroutine that posts the form with chunked transfer off; a network or HTTP error calls
        /// callBackError, otherwise callBack gets the response body, and either callback may be
        /// null.
        /// </summary>
        public IEnumerator ServerCallNew(string url, WWWForm form, Action<string> callBack = null, Action callBackError = null)
        {
            // The using block disposes the request after the callbacks have run, so they read the
            // response text before disposal.
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                www.chunkedTransfer = false;
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    callBackError?.Invoke();
                }
                else
                {
                    callBack?.Invoke(www.downloadHandler.text);
                }
            }
        }
        #endregion
        #endregion
    }
}
