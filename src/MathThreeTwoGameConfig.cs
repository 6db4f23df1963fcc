/*
 * Keeps the match-three game's per-project settings as a small JSON object with keys "bt" and
 * "br". SaveConfig writes the current fields to a numbered file in the projects data folder.
 * LoadConfig copies the selected project's file over Resources/game_config.txt, and SetUpConfig
 * reads that resource back into the fields. ReplaceAssetsConfig copies the border texture chosen
 * by BorderType over the game's border PNG.
 */
using SimpleJSON;
using System.IO;
using UnityEngine;

public class MathThreeTwoGameConfig : BaseGameConfig
{
    public int BoosterType;
    public int BorderType;

    public override void SetUpConfig()
    {
        TextAsset asset = Resources.Load("game_config") as TextAsset;
        JSONClass main = JSON.Parse(asset.text).AsObject;

        BoosterType = int.Parse(main["bt"].Value);
        // An empty "br" falls back to border 1; "bt" has no fallback, so an empty value makes
        // int.Parse throw.
        BorderType = main["br"].Value == string.Empty ? 1 : int.Parse(main["br"].Value);
    }

    public override void ReplaceAssetsConfig()
    {
        bool flag = true;
        // For example, BorderType 3 copies root + "/boards_tiles/3.png" over
        // Assets/MatchThree2/Textures/border.png.
        flag = MovePNGFiles(BorderType.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/boards_tiles/", Application.dataPath + "/MatchThree2/Textures/border");
    }


    public override void SaveConfig()
    {
        JSONClass json = new JSONClass();

        json.Add("bt", BoosterType.ToString());
        json.Add("br", BorderType.ToString());

        WritingToFile(ProjectSelector.instance.ProjectId, json.ToString());
    }


    public override void LoadConfig()
    {
        MoveConfig(ProjectSelector.instance.ProjectId);
    }

    private static string GetPath()
    {
        return SaveAndReadFromFile.GetRootProjectPath() + ("ProjectsData/");
    }

    private static string GetFile(int id)
    {
        // The id comes first in the name, so project 7 gives "7game_config.txt".
        return id.ToString() + "game_config" + ".txt";
    }

    private static void MoveConfig(int projectId)
    {
        try
        {
            string configFileName = "game_config.txt";
            string configFolderPath = string.Empty + Application.dataPath + "/Resources/";

            string sourceFilePath = GetPath() + GetFile(projectId);
            string destenationFilePath = configFolderPath + configFileName;
            // The copy overwrites any existing file; a failure such as a missing source is only
            // logged, and the old Resources config stays.
            File.Copy(sourceFilePath, destenationFilePath, true);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private static void WritingToFile(int projectID, string json)
    {
        // Both branches write the same file; the check only picks the log message.
        if (File.Exists(GetPath() + GetFile(projectID)))
        {
            File.WriteAllText(GetPath() + GetFile(projectID), json);
            Debug.Log("override new file: " + GetFile(projectID));
        }
        else
        {
            Debug.Log("creating new file: " + GetFile(projectID));
            File.WriteAllText(GetPath() + GetFile(projectID), json);
        }
    }

    private static bool MovePNGFiles(string sourceFileName, string sourceFolderPath, string destenationFilePath)
    {
        try
        {
            string fileName = sourceFileName + ".png";

            string sourceFolder = string.Empty + sourceFolderPath;

            string sourceFile = fileName;

            string destenationFolder = string.Empty;
            // The destination comes without an extension and the folder part is empty, so the path
            // is used as given plus ".png".
            string destenationFile = destenationFilePath + ".png";

            string sourcePath = sourceFolder + sourceFile;
            string destPath = destenationFolder + destenationFile;

            File.Copy(sourcePath, destPath, true);

            return true;
        }
        catch (System.Exception ex)
        {
            // Any failure is logged and turned into false instead of being thrown.
            Debug.Log(ex.Message);

            return false;
        }
    }
}
