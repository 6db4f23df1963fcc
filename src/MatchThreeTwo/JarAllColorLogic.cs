/*
 * A jar with three lives that neighbour hits can damage. It falls only straight down, and its view
 * comes from the JarAllColor prefab.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;


namespace MatchThreeTwo
{
    public class JarAllColorLogic : PlayObjectBaseLogic
    {
        public JarAllColorLogic():base()
        {
            // Three lives, matched by the view, which hides one layer per life lost.
            objectLives = 3;
        }
 
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }
 
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabsReferance.instance.JarAllColor).GetComponent<PlayObjectBaseUI>();
        }
    }
}
