/*
 * Same as the all-colour jar, except that its hit type is SAME_COLOR rather than the base type. It
 * has three lives, neighbour hits can damage it, and it falls only straight down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
{
    public class JarColorLogic : PlayObjectBaseLogic
    {
        public JarColorLogic():base()
        {
            objectLives = 3;
        }
 
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            // This override is the only difference from JarAllColorLogic; everything else is the
            // same.
            return PlayObjectBaseLogic.CanBeHitTypes.SAME_COLOR;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        } 
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabsReferance.instance.JarColor).GetComponent<PlayObjectBaseUI>();
        }
    }
}
