/*
 * Builds and sorts level sets on disk when inspector bools are ticked. CreateMetaFromLevelSet1V
 * reads numbered level JSON files and writes one meta line per level. Each line lists the level's
 * distinct object families, found by GetPlayObjectID. SortMetaToFoldersByIdV reads those meta
 * files, so it must run after the meta step. It ranks each level with GetOrderID and buckets it by
 * rank. It then copies the levels into levels_sorted, taking up to five levels from each non-empty
 * bucket in turn. Levels containing any excluded family (rank -1) are dropped by both the sort and
 * the copy pass.
 */
using BlockBlast;
using BlockBlastTwo;
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static BlockBlastTwo.PlayObjectBaseLogic;

public class LevelSort : MonoBehaviour
{
    /// <summary>
    /// These bools act as one-shot inspector buttons, polled in Update.
    /// </summary>
    public bool CreateMetaFromLevelSet1;
    public bool SortMetaToFoldersById;

    // Update is called once per frame
    void Update()
    {
        if (CreateMetaFromLevelSet1)
        {
            // The flag is reset before the work runs, so one tick triggers exactly one run rather
            // than a run every frame.
            CreateMetaFromLevelSet1 = false;
            CreateMetaFromLevelSet1V();
        }

        if (SortMetaToFoldersById)
        {
            SortMetaToFoldersById = false;
            SortMetaToFoldersByIdV();
        }
    }

    /// <summary>
    /// Ranks an object family by its place in this chain: type 9 gives 1, type 13 gives 2, and type
    /// 1049 gives 28, the highest rank. The ranked checks run before the exclusion list, so a type
    /// must appear in only one of them to be excluded. Any id not listed returns 0.
    /// </summary>
    int GetOrderID(int type)
    {
        int id = 1;
        if (type == 9) return id;
        id++;
        if (type == 13) return id;
        id++;
        if (type == 7) return id;
        id++;
        if (type == 8) return id;
        id++;
        if (type == (int)PlayObjectType.LEGO_COLOR_A) return id;
        id++;
        if (type == 1014) return id;
        id++;
        if (type == (int)PlayObjectType.TOASTER_ALL_COLORS) return id;
        id++;
        if (type == 1072) return id;
        id++;
        if (type == 1052) return id;
        id++;
        if (type == 1053) return id;
        id++;
        if (type == (int)PlayObjectType.CANS) return id;
        id++;
        if (type == 12) return id;
        id++;
        if (type == 1056) return id;
        id++;
        if (type == 1039) return id;
        id++;
        if (type == (int)PlayObjectType.BALLOON_A) return id;
        id++;
        if (type == 1066) return id;
        id++;
        if (type == 1032) return id;
        id++;
        if (type == 1064) return id;
        id++;
        if (type == 1080) return id;
        id++;
        if (type == (int)PlayObjectType.DIAMOND_VALUT) return id;
        id++;
        if (type == 1061) return id;
        id++;
        if (type == (int)PlayObjectType.CRYSTAL_BALL_A) return id;
        id++;
        if (type == 1050) return id;
        id++;
        if (type == 1059) return id;
        id++;
        if (type == 1065) return id;
        id++;
        if (type == 1040) return id;
        id++;
        if (type == 1043) return id;
        id++;
        if (type == 1049) return id;



        // Families in this list mark a whole level as excluded from the sorted and copied sets.
        if (type == (int)PlayObjectType.TOASTER_COLOR_A) return -1;
        if (type == 1041) return -1;
        if (type == 1042) return -1;
        if (type == 1029) return -1;
        if (type == 1081) return -1;
        if (type == 1073) return -1;
        if (type == 1033) return -1;
        if (type == 1063) return -1;
        if (type == 1057) return -1;
        if (type == 1027) return -1;
        if (type == 1062) return -1;
        if (type == (int)PlayObjectType.COLOR_BOX_A) return -1;
        if (type == (int)PlayObjectType.ROCKETSHIP_A) return -1;
        if (type == (int)PlayObjectType.ROCKET_CUBE_COLOR_A) return -1;
        if (type == (int)PlayObjectType.BOMB_CUBE_COLOR_A) return -1;
        if (type == 1007) return -1;
        if (type == 1090) return -1;
        if (type == 1055) return -1;
        if (type == 1089) return -1;
        if (type == (int)PlayObjectType.WALL_A) return -1;
        if (type == 1054) return -1;
        if (type == 1098) return -1;
        if (type == (int)PlayObjectType.JAR_COLOR_A) return -1;


        return 0;
    }

    void SortMetaToFoldersByIdV()
    {
        // amount is how many levels one bucket gives per turn. maxOrder is the highest bucket key,
        // and 29 is above the largest rank GetOrderID returns.
        int amount = 5;
        int nextFolderSortId = 1;
        int currentFolderOrder = 0;
        int maxOrder = 29;
        Dictionary<int, List<LevelSortMeta>> dict = new Dictionary<int, List<LevelSortMeta>>();
        for (int i = 0; i <= maxOrder; i++)
        {
            dict.Add(i, new List<LevelSortMeta>());
        }

        // Level numbers 1 to 1999 are scanned in ascending order, and gaps in the meta files are
        // skipped. Each bucket therefore holds its levels in ascending level number.
        for (int i = 1; i < 2000; i++)
        {
            var path = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/1/meta_unsorted/";
            if (!File.Exists(path + i + ".txt"))
            {
                continue;
            }
            var metaText = File.ReadAllText(path + i + ".txt");
            LevelSortMeta meta = new LevelSortMeta(metaText);
            int order = 0;
            // A level's rank is the highest rank among its families, and any excluded family ends
            // the scan with -1. For example, families ranked 3 and 11 give 11, while families
            // ranked 3 and -1 give -1, and that level is skipped.
            for (int j = 0; j < meta.Types.Count; j++)
            {
                int Temporder = GetOrderID(meta.Types[j]);
                if (Temporder == -1)
                {
                    order = Temporder;
                    break;
                }
                order = Mathf.Max(order, Temporder);
            }
            if (order == -1) continue;

            if (!dict.ContainsKey(order))
            {
                dict.Add(order, new List<LevelSortMeta>());
            }
            dict[order].Add(meta);
        }
        bool leftLevels = true;
        // Round-robin over the buckets. A pass that takes no level leaves leftLevels false and
        // ends the loop.
        while (leftLevels)
        {
            leftLevels = false;
            var currentLevelSort = dict[currentFolderOrder];
            int infinity = 70;
            // This skips empty buckets, wrapping from 29 back to 0. The 70-step cap exceeds the 30
            // buckets, so a full empty cycle is detected instead of looping forever.
            while (currentLevelSort.Count == 0 && infinity > 0)
            {
                infinity--;
                currentFolderOrder++;
                if (currentFolderOrder > maxOrder)
                {
                    currentFolderOrder = 0;
                }
                currentLevelSort = dict[currentFolderOrder];
            }
            // Up to five levels are taken per turn. For example, with 7 levels in bucket 0 and 2
            // in bucket 3, bucket 0 gives files 1–5, bucket 3 gives 6–7, and bucket 0 gives 8–9.
            // The next pass finds everything empty and stops.
            for (int i = 0; i < amount; i++)
            {
                if (currentLevelSort.Count > 0)
                {
                    var meta = currentLevelSort[0];
                    currentLevelSort.RemoveAt(0);
                    leftLevels = true;
                    var path = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/";
                    var lvlJson = SaveAndReadFromFile.ReadFile(meta.levelSource, path);
                    var newPath = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/1/levels_sorted/";
                    // Output files are numbered consecutively from 1 in the order taken, which
                    // sets the new play order.
                    SaveAndReadFromFile.instance.WritingToFile(nextFolderSortId.ToString(), lvlJson, newPath);
                    nextFolderSortId++;
                }
            }
            currentFolderOrder++;
            if (currentFolderOrder > maxOrder)
            {
                currentFolderOrder = 0;
            }
        }
    }

    /// <summary>
    /// Applies the same rank filter as the sort, but copies every non-excluded level unchanged into
    /// levels_pass_ids_checks. Each copy keeps its source number in its file name.
    /// </summary>
    void CopyLevelsPassIdRestrictionV()
    {
        for (int i = 1; i < 2000; i++)
        {
            var path = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/1/meta_unsorted/";
            // Unlike the sort pass, nothing checks that the file exists, and File.ReadAllText
            // throws when a numbered meta file is missing.
            var metaText = File.ReadAllText(path + i + ".txt");
            LevelSortMeta meta = new LevelSortMeta(metaText);
            int order = 0;
            for (int j = 0; j < meta.Types.Count; j++)
            {
                int Temporder = GetOrderID(meta.Types[j]);
                if (Temporder == -1)
                {
                    order = Temporder;
                    break;
                }
                order = Mathf.Max(order, Temporder);
            }
            if (order == -1) continue;

            var path2 = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/";
            var lvlJson = SaveAndReadFromFile.ReadFile(meta.levelSource, path2);
            var newPath = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/1/levels_pass_ids_checks/";
            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }
            File.WriteAllText(newPath + "level" + meta.levelSource + ".txt", lvlJson);
        }
    }
    
    /// <summary>
    /// Writes one meta file per existing level, named by its level number, and creates the output
    /// folder if needed.
    /// </summary>
    void CreateMetaFromLevelSet1V()
    {
        for (int i = 1; i < 2000; i++)
        {
            var path = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/";
            var lvlJson = SaveAndReadFromFile.ReadFile(i, path);
            // ReadFile's result of the text "null" is treated as no level at that number.
            if (lvlJson == "null")
            {
                continue;
            }
            LevelSortMeta meta = new LevelSortMeta(lvlJson, i);
            var newPath = SaveAndReadFromFile.GetRootProjectPath() + "JsonMatchThreeTwo/1/meta_unsorted/";
            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }
            File.WriteAllText(newPath + meta.levelSource + ".txt", meta.ToString());
        }
    }

    /// <summary>
    /// Collapses colour or letter variants to one representative id, so they count as a single
    /// family for ranking. Some distinct kinds are also grouped: DUCK with DIAMOND_VALUT,
    /// BOSS_BOTTLE_COLOR and BOWLING with CANS, and RABIT_HAT with TOASTER_ALL_COLORS. Any id not
    /// listed is returned unchanged.
    /// </summary>
    static int GetPlayObjectID(int id)
    {
        switch ((PlayObjectType)id)
        {
            case PlayObjectType.JAR_COLOR_A:
            case PlayObjectType.JAR_COLOR_B:
            case PlayObjectType.JAR_COLOR_C:
            case PlayObjectType.JAR_COLOR_D:
            case PlayObjectType.JAR_COLOR_E:
            case PlayObjectType.JAR_COLOR_F:
                return (int)PlayObjectType.JAR_COLOR_A;

            case PlayObjectType.LEGO_COLOR_A:
            case PlayObjectType.LEGO_COLOR_B:
            case PlayObjectType.LEGO_COLOR_C:
            case PlayObjectType.LEGO_COLOR_D:
            case PlayObjectType.LEGO_COLOR_E:
            case PlayObjectType.LEGO_COLOR_F:
                return (int)PlayObjectType.LEGO_COLOR_A;

            case PlayObjectType.ROCKET_CUBE_COLOR_A:
            case PlayObjectType.ROCKET_CUBE_COLOR_B:
            case PlayObjectType.ROCKET_CUBE_COLOR_C:
            case PlayObjectType.ROCKET_CUBE_COLOR_D:
            case PlayObjectType.ROCKET_CUBE_COLOR_E:
            case PlayObjectType.ROCKET_CUBE_COLOR_F:
                return (int)PlayObjectType.ROCKET_CUBE_COLOR_A;

            case PlayObjectType.BOMB_CUBE_COLOR_A:
            case PlayObjectType.BOMB_CUBE_COLOR_B:
            case PlayObjectType.BOMB_CUBE_COLOR_C:
            case PlayObjectType.BOMB_CUBE_COLOR_D:
            case PlayObjectType.BOMB_CUBE_COLOR_E:
            case PlayObjectType.BOMB_CUBE_COLOR_F:
                return (int)PlayObjectType.BOMB_CUBE_COLOR_A;


            case PlayObjectType.TOASTER_COLOR_A:
            case PlayObjectType.TOASTER_COLOR_B:
            case PlayObjectType.TOASTER_COLOR_C:
            case PlayObjectType.TOASTER_COLOR_D:
                return (int)PlayObjectType.TOASTER_COLOR_A;


            case PlayObjectType.CRYSTAL_BALL_A:
            case PlayObjectType.CRYSTAL_BALL_B:
            case PlayObjectType.CRYSTAL_BALL_C:
            case PlayObjectType.CRYSTAL_BALL_D:
            case PlayObjectType.CRYSTAL_BALL_E:
                return (int)PlayObjectType.CRYSTAL_BALL_A;

            case PlayObjectType.BALLOON_A:
            case PlayObjectType.BALLOON_B:
            case PlayObjectType.BALLOON_C:
            case PlayObjectType.BALLOON_D:
            case PlayObjectType.BALLOON_E:
                return (int)PlayObjectType.BALLOON_A;

            case PlayObjectType.COLOR_BOX_A:
            case PlayObjectType.COLOR_BOX_B:
            case PlayObjectType.COLOR_BOX_C:
            case PlayObjectType.COLOR_BOX_D:
            case PlayObjectType.COLOR_BOX_E:
                return (int)PlayObjectType.COLOR_BOX_A;

            case PlayObjectType.ROCKETSHIP_A:
            case PlayObjectType.ROCKETSHIP_B:
            case PlayObjectType.ROCKETSHIP_C:
            case PlayObjectType.ROCKETSHIP_D:
            case PlayObjectType.ROCKETSHIP_E:
                return (int)PlayObjectType.ROCKETSHIP_A;

            case PlayObjectType.WALL_A:
            case PlayObjectType.WALL_B:
            case PlayObjectType.WALL_C:
            case PlayObjectType.WALL_D:
            case PlayObjectType.WALL_E:
                return (int)PlayObjectType.WALL_A;

            case BlockBlastTwo.PlayObjectBaseLogic.PlayObjectType.DIAMOND_VALUT:
            case BlockBlastTwo.PlayObjectBaseLogic.PlayObjectType.DUCK:
                return (int)BlockBlastTwo.PlayObjectBaseLogic.PlayObjectType.DIAMOND_VALUT;

            case PlayObjectType.BOSS_BOTTLE_COLOR:
            case PlayObjectType.CANS:
            case PlayObjectType.BOWLING:
                return (int)PlayObjectType.CANS;

            case PlayObjectType.TOASTER_ALL_COLORS:
            case PlayObjectType.RABIT_HAT:
                return (int)PlayObjectType.TOASTER_ALL_COLORS;
        }
        return id;
    }

    /// <summary>
    /// Holds a level's number and its list of distinct family ids, in first-seen order. The text
    /// form is "level,type,type,…", which ToString writes and the one-argument constructor reads
    /// back.
    /// </summary>
    class LevelSortMeta
    {

        public int levelSource;
        public List<int> Types = new List<int>();
        public LevelSortMeta (string lvljson, int level)
        {
            levelSource = level;
            // Each entry of the board object gives main, sub and back ids as strings under M, S
            // and B. All three are mapped to families.
            var obj = JSONNode.Parse(lvljson)["board"].AsObject;

            for (int i = 0; i < obj.Count; i++)
            {
                int main = int.Parse((string)obj[i]["M"]);
                int sub = int.Parse((string)obj[i]["S"]);
                // A missing or empty B counts as 0, which AddToTypeList then drops.
                int back = string.IsNullOrEmpty(obj[i]["B"].Value) ? 0 : int.Parse((string)obj[i]["B"]);
                AddToTypeList(GetPlayObjectID(main));
                AddToTypeList(GetPlayObjectID(sub));
                AddToTypeList(GetPlayObjectID(back));
            }
        }
        public LevelSortMeta(string meta)
        {
            // The first field is the level number, and each remaining field is one family id.
            var splitMeta = meta.Split(',');
            levelSource = int.Parse(splitMeta[0]);
            for (int i = 1; i < splitMeta.Length; i++)
            {
                Types.Add(int.Parse(splitMeta[i]));
            }
        }

        void AddToTypeList(int i)
        {
            // Ids of 1 or less are not recorded, and duplicates are ignored, so each family
            // appears at most once.
            if (i <= 1) return;
            if (Types.Contains(i)) return;
            Types.Add(i);
        }

        public override string ToString()
        {
            string ret = levelSource.ToString();
            for (int i = 0; i < Types.Count; i++)
            {
                ret += "," + Types[i];
            }
            return ret;
        }
    }
}
