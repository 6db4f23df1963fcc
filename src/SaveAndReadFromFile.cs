/*
 * Reads and writes the project's text files: file n of a folder is dir + n + suffix + ".txt"
 * (levels ship as Resources/Json/<n>.txt; the bots add "_4", "_5", ... for their colour runs).
 * ReadFile answers the string "null" for a file that is not there. GetRootProjectPath is the
 * folder the editor tools keep their data in, outside the game's assets; it ends with "/".
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveAndReadFromFile : MonoBehaviour
{
	public static SaveAndReadFromFile instance;

	/// <summary>
	/// Set by whoever starts the game; when empty the tools use a folder under persistentDataPath.
	/// </summary>
	public static string RootProjectPath;

	public Text MessegeDisplayText;

	void Awake()
	{
		instance = this;
	}

	public static string GetRootProjectPath()
	{
		if (string.IsNullOrEmpty(RootProjectPath))
		{
			return Application.persistentDataPath + "/project/";
		}
		return RootProjectPath;
	}

	public static string ReadFile(int n, string dir, string suffix = "")
	{
		string path = dir + n + suffix + ".txt";
		if (!File.Exists(path))
		{
			return "null";
		}
		return File.ReadAllText(path);
	}

	public void WritingToFile(string name, string text, string dir, string suffix = "")
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(dir + name + suffix + ".txt", text);
	}
}
