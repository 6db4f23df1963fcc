/*
 * Holds the level builder's cell list and objective dropdowns and count fields, all set in the
 * editor, and publishes itself as instance on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderHandler : MonoBehaviour
    {
        public static LevelBuilderHandler instance;

        //Set in Editor
        public List<LevelBuilderCell> AllCells = new List<LevelBuilderCell>();
        public Dropdown[] objectivesDropDowns;
        public InputField[] objectivesCount;

        void Awake()
        {
            instance = this;
        }
    }
}
