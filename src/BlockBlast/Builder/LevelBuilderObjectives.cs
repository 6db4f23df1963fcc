/*
 * Copies objective settings between the level builder's dropdown and count-field rows, held on
 * LevelBuilderHandler, and ObjectivesDataList. SyncFromUi rebuilds the list with one entry per
 * dropdown. SyncUiFromList resets four rows and then writes each list entry into the row with the
 * same index.
 */
using BlockBlastTwo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{

    public class LevelBuilderObjectives : MonoBehaviour
    {
        public static LevelBuilderObjectives instance;
        public List<ObjectiveData> ObjectivesDataList = new List<ObjectiveData>();
        void Awake()
        {
            instance = this;
        }

        public void SyncFromUi()
        {
            ObjectivesDataList.Clear();
            for (int i = 0; i < LevelBuilderHandler.instance.objectivesDropDowns.Length; i++)
            {
                var drop = LevelBuilderHandler.instance.objectivesDropDowns[i];
                var countInput = LevelBuilderHandler.instance.objectivesCount[i];
                var objective = new ObjectiveData();
                // int.Parse throws on an option text that is not an integer, while a non-numeric
                // count falls back to 0.
                objective.type = int.Parse(drop.options[drop.value].text);
                objective.count = int.TryParse(countInput.text, out var count) ? count : 0;
                ObjectivesDataList.Add(objective);
            }
        }
        public void SyncUiFromList()
        {
            // Resets exactly four rows, so rows beyond the list's length end with count "0" and
            // the first option.
            for (int i = 0; i < 4; i++)
            {
                var drop = LevelBuilderHandler.instance.objectivesDropDowns[i];
                var countInput = LevelBuilderHandler.instance.objectivesCount[i];
                countInput.text = "0";
                drop.value = 0;
            }

            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                var drop = LevelBuilderHandler.instance.objectivesDropDowns[i];
                var countInput = LevelBuilderHandler.instance.objectivesCount[i];
                countInput.text = ObjectivesDataList[i].count.ToString();
                // Selects the first option whose integer text equals the stored type; with no
                // match, the dropdown keeps option 0 from the reset.
                for (int j = 0; j < drop.options.Count; j++)
                {
                    if (int.Parse(drop.options[j].text) == ObjectivesDataList[i].type)
                    {
                        drop.value = j;
                        break;
                    }
                }
            }
        }
    }
}
