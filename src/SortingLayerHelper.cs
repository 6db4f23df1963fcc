/*
 * Maps sorting layer numbers 1 to 111 to Unity sorting layer IDs by naming a renderer's layer
 * after each number and reading back its ID. The table is built on the first GetID call, which
 * needs a component to have run Awake first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingLayerHelper : MonoBehaviour
{
    private SpriteRenderer rend;
    private static Dictionary<int, int> convertDic;
    private static SortingLayerHelper instance = null;

    /// <summary>
    /// Layer numbers for GetID: the tiles' base sprites sit on layer "2", the blocks' layer.
    /// </summary>
    public static class TileIndex
    {
        public const int BaseSprites = 2;
    }

    void Awake()
    {
        instance = this;
        rend = GetComponentInChildren<SpriteRenderer>();
    }

    private static void init()
    {
        convertDic = new Dictionary<int, int>();
        for (int i = 1; i <= 111; i++)
        {
            instance.rend.sortingLayerName = i.ToString();
            convertDic.Add(i, instance.rend.sortingLayerID);
        }
    }

    public static int GetID(int id)
    {
        if (convertDic == null)
        {
            init();
        }
        // Numbers outside 1 to 111 have no entry, so the dictionary indexer throws.
        return convertDic[id];
    }
}
