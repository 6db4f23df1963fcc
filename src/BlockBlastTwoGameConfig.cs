/*
 * Keeps the block-blast game's per-project settings, a single graphic id stored under key "cdagi".
 * SaveConfig writes it to the project's numbered file, and LoadConfig copies that file over
 * Resources/game_config.txt. SetUpConfig reads the id back from that resource. ReplaceAssetsConfig
 * then copies the matching arm texture over the game's color_arm PNG.
 */
using SimpleJSON;
using System.IO;
using UnityEngine;

public class BlockBlastTwoGameConfig : BaseGameConfig
{
    public int ColorDestroyArmGraphicID;

    public override void SetUpConfig()
    {
        TextAsset asset = Resources.Load("game_config") as TextAsset;
        JSONClass main = JSON.Parse(asset.text).AsObject;

        // There is no fallback, so an empty or non-numeric "cdagi" makes int.Parse throw.
        ColorDestroyArmGraphicID = int.Parse(main["cdagi"].Value);
    }

    public override void ReplaceAssetsConfig()
    {
        bool flag = true;
        // For example, id 2 copies root + "/blockblasttwo/color_destroy_arm/color_arm2.png" over
        // Assets/BlockBlast2/Textures/color_arm.png.
        flag = MovePNGFiles("color_arm" + ColorDestroyArmGraphicID, SaveAndReadFromFile.GetRootProjectPath() + "/blockblasttwo/color_destroy_arm/", Application.dataPath + "/BlockBlast2/Textures/color_arm"); ;
    }


    public override void SaveConfig()
    {
        JSONClass json = new JSONClass();

        json.Add("cdagi", ColorDestroyArmGraphicID.ToString());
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
        // Project 7 maps to "7game_config.txt", the same name the other game configs use.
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
            // The copy overwrites the resource; any exception is only logged.
            File.Copy(sourceFilePath, destenationFilePath, true);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private static void WritingToFile(int projectID, string json)
    {
        // WriteAllText creates or replaces the file in either branch; the check only changes the
        // log line.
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
            // ".png" is added to both names here, so callers pass paths without extensions.
            string destenationFile = destenationFilePath + ".png";

            string sourcePath = sourceFolder + sourceFile;
            string destPath = destenationFolder + destenationFile;

            File.Copy(sourcePath, destPath, true);

            return true;
        }
        catch (System.Exception ex)
        {
            // Errors end as a log line and a false result.
            Debug.Log(ex.Message);

            return false;
        }
    }
}
