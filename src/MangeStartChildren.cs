/*
 * Gathers the IManageStart components on the direct children, orders them by descending Priority
 * and calls ManageStart on each in that order. This object's own components and deeper descendants
 * are not included.
 */
using System.Collections.Generic;
using UnityEngine;

public class MangeStartChildren : MonoBehaviour {

    private void Start()
    {
        List<IManageStart> allManages = new List<IManageStart>();
        for (int i = 0; i < transform.childCount; i++)
        {
            IManageStart[] compsT = transform.GetChild(i).GetComponents<IManageStart>();
            for (int j = 0; j < compsT.Length; j++)
            {
                allManages.Add(compsT[j]);
            }
        }
        if (allManages.Count > 1)
        {
            bool swapped;
            do
            {
                swapped = false;
                // Each pass walks from the end and swaps adjacent pairs, so higher priorities move
                // toward index 0. Equal priorities are never swapped, so they keep their child
                // order. Sorting stops after a pass that makes no swap.
                for (int i = allManages.Count - 2; i >= 0; i--)
                {
                    IManageStart elm1 = allManages[i + 1];
                    IManageStart elm2 = allManages[i];
                    if (elm1.Priority() > elm2.Priority())
                    {
                        allManages[i] = elm1;
                        allManages[i + 1] = elm2;
                        swapped = true;
                    }
                }
            } while (swapped);
        }
        for (int i = 0; i < allManages.Count; i++)
        {
            allManages[i].ManageStart();
        }
    }
}
