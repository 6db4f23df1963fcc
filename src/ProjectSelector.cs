/*
 * Says which product this build is: its game type, ids, names and version, as set on the scene's
 * object. The start picks the game type from its argument.
 */
using UnityEngine;

public class ProjectSelector : MonoBehaviour
{
	public enum GameType
	{
		BlockBlast,
		BubbleShooter,
		BlockBlast2,
		MatchThree2
	}

	public static ProjectSelector instance;

	public GameType CurrentGameType;
	public int ProjectId;
	public string FrontsId;
	public string ProductName;
	public string PackageIdAndroid;
	public int VersionCode;
	public bool EnableNoMovesVideo;

	void Awake()
	{
		instance = this;
	}

	public static string BundleId()
	{
		return instance.PackageIdAndroid;
	}
}
