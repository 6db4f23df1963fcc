/*
 * On Start, swaps sprites on every child SpriteRenderer, inactive ones included. A sprite found in
 * search is replaced by the replace entry at the same index. The two lists are parallel, and if a
 * sprite appears twice in search, its first index is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplaceGraphicEditor : MonoBehaviour
{
    public List<Sprite> search;
    public List<Sprite> replace;

    void Start()
    {
        SpriteRenderer[] rens = GetComponentsInChildren<SpriteRenderer>(true);

        foreach (var item in rens)
        {
            if(search.Contains(item.sprite))
                item.sprite = replace[search.IndexOf(item.sprite)];
        }
    }
}
