/*
 * Holds the brick level builder's cell list, set in the editor, and publishes itself as instance
 * on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickBreaker
{
    public class LevelBuilderGridBrick : MonoBehaviour
    {
        public static LevelBuilderGridBrick instance;

        //Set in Editor
        public List<LevelBuilderBrickCell> AllCells = new List<LevelBuilderBrickCell>();

        void Awake()
        {
            instance = this;
        }
    }
}
