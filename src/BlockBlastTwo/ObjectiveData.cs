/*
 * Serializable level objective entry: a raw type code and the count required.
 */
using System;
using UnityEngine;

namespace BlockBlastTwo
{
    [Serializable]
    public class ObjectiveData
    {
        public int type;
        public int count;

        public ObjectiveData()
        {
        }
    }
}
