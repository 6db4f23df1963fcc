/*
 * Stores no bubble-shooter settings of its own and routes an empty JSON object through the same
 * file path as the other game configs. SaveConfig writes it to the project's numbered file, and
 * LoadConfig copies that file over Resources/game_config.txt. SetUpConfig loads and parses the
 * resource, so a missing asset or malformed text throws there.
 */
using SimpleJSON;
using System.IO;
using UnityEngine;

public class BubbleShooterGameConfig : BaseGameConfig
{
    public int BoosterType;

    public override void SetUpConfig()
    {
        TextAsset asset = Resources.Load("game_config") as TextAsset;
        // Resources.Load gives null when no game_config text asset exists, and reading asset.text
        // then throws.
        JSONClass main = JSON.Parse(asset.text).AsObject;
    }

    public override void ReplaceAssetsConfig()
    {
        bool flag = true;
    }


    public override void SaveConfig()
    {
        JSONClass json = new JSONClass();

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
        // All three game configs build this same name in the same folder, so one project id maps
        // to one shared file whichever game saved it.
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
            // The copy overwrites; errors are logged only, leaving the earlier resource in place.
            File.Copy(sourceFilePath, destenationFilePath, true);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private static void WritingToFile(int projectID, string json)
    {
        // The file is written in both branches; only the log text differs.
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
            // The source is folder plus name plus ".png", and the destination is the given path
            // plus ".png".
            string destenationFile = destenationFilePath + ".png";

            string sourcePath = sourceFolder + sourceFile;
            string destPath = destenationFolder + destenationFile;

            File.Copy(sourcePath, destPath, true);

            return true;
        }
        catch (System.Exception ex)
        {
            // A failed copy is logged and reported as false.
            Debug.Log(ex.Message);

            return false;
        }
    }
}
