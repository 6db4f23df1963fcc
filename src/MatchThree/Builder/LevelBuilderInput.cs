/*
 * Tracks level builder input: the selected cells and whether either Shift key is held, which is
 * read each frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThree.Builder
{
    public class LevelBuilderInput : MonoBehaviour
    {
        public static LevelBuilderInput instance;

        public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell>();
        public bool ShiftPressed;
        public static bool Clicked;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (Clicked)
            {
                // A frame after Clicked is set only clears the flag and keeps the last Shift
                // state.
                Clicked = false;
                return;
            }
            ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }
    }
}
