/*
 * Batch passes over numbered level JSON files, none of which is run by the empty Start or
 * OnEnable. bindLevels merges each source level with its 3-, 4- and 5-colour result files under
 * the keys aj3, aj4 and aj5, and writes them to the binded folder with continuous numbers.
 * setwincolorandmoves and setzerocolors then rewrite the rules of levels 6 to 1120 there.
 * handleNoWin copies levels with no win at any colour count into nowin/sorted, numbered from 1.
 * movebacknowin overwrites those same levels from that folder in the same order, so it expects
 * handleNoWin to have filled it first.
 */
using UnityEngine;
using SimpleJSON;

public class DELETE : MonoBehaviour
{


    private void Start()
    {

    }

    private void OnEnable()
    {

    }

    /// <summary>
    /// Gives a colour count of 4 to any level from 6 to 1120 whose rules.colors is 0. Only changed
    /// files are written back, and a non-numeric colors value makes int.Parse throw.
    /// </summary>
    void setzerocolors()
    {
        for (int i = 6; i <= 1120; i++)
        {
            string tempRead = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            if (tempRead=="null") continue;
            JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;
            int colors = int.Parse(JSONpReader["rules"]["colors"].Value);
            if (colors == 0) {
                colors = 4;
                JSONpReader["rules"]["colors"] = colors.ToString();
                SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            }
        }
    }

    /// <summary>
    /// Sets colours, moves and target score from the run with the most colours that won at least
    /// once, so 5 beats 4 and 4 beats 3. A missing or non-numeric wins value leaves its count at 0,
    /// and a level with no win is not rewritten.
    /// </summary>
    void setwincolorandmoves()
    {
        for (int i = 6; i <= 1120; i++)
        {
            string tempRead = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            if (tempRead=="null") continue;
            JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;
            JSONClass colors3 = JSONpReader["aj3"].AsObject;
            JSONClass colors4 = JSONpReader["aj4"].AsObject;
            JSONClass colors5 = JSONpReader["aj5"].AsObject;
            int colors3wins = 0;
            int colors4wins = 0;
            int colors5wins = 0;
            int.TryParse(colors3["wins"],out colors3wins);
            int.TryParse(colors4["wins"], out colors4wins);
            int.TryParse(colors5["wins"], out colors5wins);
            if (colors5wins >0)
            {
                int score = int.Parse(colors5["Ascore"].Value);
                int moves = int.Parse(colors5["Amoves"].Value);
                int colors = 5;
                // Moves are at least 15, and the target is 500 below the run's score: with Amoves
                // 12 and Ascore 3200 the rules become moves 15 and score 2700.
                moves = moves < 15 ? 15 : moves;
                JSONpReader["rules"]["moves"] = moves.ToString();
                JSONpReader["rules"]["score"] = (score - 500).ToString();
                JSONpReader["rules"]["colors"] = colors.ToString();
                SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            }
            else if (colors4wins > 0)
            {
                int score = int.Parse(colors4["Ascore"].Value);
                int moves = int.Parse(colors4["Amoves"].Value);
                int colors = 4;
                moves = moves < 15 ? 15 : moves;
                JSONpReader["rules"]["moves"] = moves.ToString();
                JSONpReader["rules"]["score"] = (score - 500).ToString();
                JSONpReader["rules"]["colors"] = colors.ToString();
                SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            }
            else if (colors3wins > 0)
            {
                int score = int.Parse(colors3["Ascore"].Value);
                int moves = int.Parse(colors3["Amoves"].Value);
                int colors = 3;
                moves = moves < 15 ? 15 : moves;
                JSONpReader["rules"]["moves"] = moves.ToString();
                JSONpReader["rules"]["score"] = (score - 500).ToString();
                JSONpReader["rules"]["colors"] = colors.ToString();
                SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            }
        }
    }

    /// <summary>
    /// Replaces every level in binded that has no win with the next file from nowin/sorted. The
    /// n-th such level, counted from level 1 upward, gets file n.
    /// </summary>
    void movebacknowin()
    {
        int nowin = 0;

        for (int i = 1; i <= 1120; i++)
        {
            string tempRead = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            if (tempRead=="null") continue;
            JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;
            JSONClass colors3 = JSONpReader["aj3"].AsObject;
            JSONClass colors4 = JSONpReader["aj4"].AsObject;
            JSONClass colors5 = JSONpReader["aj5"].AsObject;
            int colors3wins = 0;
            int colors4wins = 0;
            int colors5wins = 0;
            int.TryParse(colors3["wins"], out colors3wins);
            int.TryParse(colors4["wins"], out colors4wins);
            int.TryParse(colors5["wins"], out colors5wins);
            // Each unwinnable level takes the next sorted file number. The level number i only
            // names the target file.
            if (colors3wins==0&&colors4wins==0&&colors5wins==0) {
                nowin++;

                tempRead = SaveAndReadFromFile.ReadFile(nowin, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/nowin/sorted/", "");
                JSONpReader = JSONNode.Parse(tempRead).AsObject;
                print("no win "+i);
                SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");

            }
        }
        print("no win count "+ nowin);
    }

    /// <summary>
    /// Sets moves to 45 and the score to 2000 on each stored no-win level from 6 to 1120 that reads
    /// as something other than "null".
    /// </summary>
    void nowinmovesscore() {

        for (int i = 6; i <= 1120; i++)
        {
            string tempRead = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/nowin/sorted/", "");
            if (tempRead=="null") continue;
            JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;
            
            JSONpReader["rules"]["moves"] = "45";
            JSONpReader["rules"]["score"] = "2000";
            SaveAndReadFromFile.instance.WritingToFile(i.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/nowin/sorted/", "");
        }
    }

    /// <summary>
    /// Walks levels 1 to 1120 in order and numbers the no-win ones from 1. movebacknowin relies on
    /// this same numbering to put the files back.
    /// </summary>
    void handleNoWin()
    {
        int nowin = 0;

        for (int i = 1; i <= 1120; i++)
        {
            string tempRead = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
            if (tempRead=="null") continue;
            JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;
            JSONClass colors3 = JSONpReader["aj3"].AsObject;
            JSONClass colors4 = JSONpReader["aj4"].AsObject;
            JSONClass colors5 = JSONpReader["aj5"].AsObject;
            int colors3wins = 0;
            int colors4wins = 0;
            int colors5wins = 0;
            int.TryParse(colors3["wins"], out colors3wins);
            int.TryParse(colors4["wins"], out colors4wins);
            int.TryParse(colors5["wins"], out colors5wins);
            if (colors3wins == 0 && colors4wins == 0 && colors5wins == 0)
            {
                nowin++;
                print("no win " + i);
                SaveAndReadFromFile.instance.WritingToFile(nowin.ToString(), JSONpReader.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/nowin/sorted/", "");

            }
        }
        print("no win count " + nowin);
    }

    /// <summary>
    /// Joins groups a to d, each with source indices 0 to 460, into a single continuous level
    /// series.
    /// </summary>
    void bindLevels() {
        string[] group = { "a", "b", "c", "d"};
        int levelstart = 1;
        foreach (string name in group) {
            for (int i = 0; i <= 460; i++)
            {
                // The source level is read under Application.dataPath, but its results and the
                // output come from GetRootProjectPath.
                string tempRead = SaveAndReadFromFile.ReadFile(i, Application.dataPath + "/JsonToyBlastTwo/"+ name+"/", "");
                // Absent indices are skipped and do not use up a level number. If group a holds
                // only 0 to 299, those become levels 1 to 300, and b's index 0 becomes 301.
                if (tempRead == "null") continue;
                JSONClass JSONpReader = JSONNode.Parse(tempRead).AsObject;

                string tempRead3 = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/" + name + "/_d/", "_3");
                string tempRead4 = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/" + name + "/_d/", "_4");
                string tempRead5 = SaveAndReadFromFile.ReadFile(i, SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/" + name + "/_d/", "_5");


                
                JSONClass JSONpReader3;
                JSONClass JSONpReader4;
                JSONClass JSONpReader5;
                // This is the same object as JSONpReader, so the Add calls below change the parsed
                // level itself.
                JSONClass tempJson = JSONpReader;

                // When a result file reads as "null" its aj key is left out. The later passes then
                // find no wins for that colour count.
                if (tempRead3 != "null")
                {
                    JSONpReader3 = JSONNode.Parse(tempRead3).AsObject;
                    tempJson.Add("aj3", JSONpReader3);
                }
                if (tempRead4 != "null")
                {
                    JSONpReader4 = JSONNode.Parse(tempRead4).AsObject;
                    tempJson.Add("aj4", JSONpReader4);
                }
                if (tempRead5 != "null")
                {
                    JSONpReader5 = JSONNode.Parse(tempRead5).AsObject;
                    tempJson.Add("aj5", JSONpReader5);
                }

                SaveAndReadFromFile.instance.WritingToFile(levelstart.ToString(), tempJson.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/binded/", "");
                levelstart++;
            }
        }
    }

    
}
