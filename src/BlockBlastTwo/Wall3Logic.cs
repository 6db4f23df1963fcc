/*
 * The same wall as Wall2Logic, drawn with the Wall3 prefab.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class Wall3Logic : Wall2Logic
    {
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Wall3).GetComponent<PlayObjectBaseUI>();
        }
    }
}
