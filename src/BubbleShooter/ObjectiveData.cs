/*
 * A serializable pair of an integer type and a count.
 */
using System;
using UnityEngine;

namespace BubbleShooter
{
    [Serializable]
    public class ObjectiveData
    {
        public int type;
        public int count;
    }


}
