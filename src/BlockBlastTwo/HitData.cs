/*
 * Builds a tree of chained hits for the board. HitData names a tile, the main object in it and
 * whether boosting is forced. HitTreeData links those into a tree in which each node holds its own
 * delay, and GetDelay sums delays up to the root. CreateWithList grows the tree recursively: it
 * adds a child for every listed tile not already on the path to the root, then expands that child
 * with the tiles its tile can hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class HitData
    {
        public Tile tile;
        public PlayObjectBaseLogic playObject;
        public bool forceBoost;

        public HitData()
        {
        }
    }

    public class HitTreeData
    {
        public HitTreeData parent;
        public HitData hitData;
        public float delay;
        public List<HitTreeData> childrens = new List<HitTreeData>();

        public HitTreeData()
        {
        }

        public void AddChild(HitTreeData treeData)
        {
            treeData.parent = this;
            childrens.Add(treeData);
        }

        /// <summary>
        /// Walks up from this node and stops at the first node without hitData, which is how a root
        /// node is recognised. It checks only the path to the root, so one tile can still appear in
        /// separate branches.
        /// </summary>
        public bool ExistInThisAndParent(Tile tile)
        {
            HitTreeData data = this;

            int index = 0;
            while (data != null && data.hitData != null)
            {
                index++;
                if (tile == data.hitData.tile)
                {
                    return true;
                }
                data = data.parent;
            }
            return false;
        }
        /// <summary>
        /// Total delay is the node's own delay plus every ancestor's, e.g. 0.1 + 0.2 + 0 = 0.3.
        /// </summary>
        public float GetDelay()
        {
            float delay = 0;
            var parent = this;
            while (parent != null)
            {
                delay += parent.delay;
                parent = parent.parent;
            }
            return delay;
        }

        /// <summary>
        /// parent must not be null, since it is used directly. forceBoost applies only to the first
        /// level; deeper levels are built with false.
        /// </summary>
        public static void CreateWithList(HitTreeData parent, List<Tile> list, bool forceBoost)
        {
            // Declared outside the loop, so a value set for one tile carries over to the next;
            // under a root with no hitData it stays 0.
            float parentDelay = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (parent.ExistInThisAndParent(list[i]))
                    continue;

                HitTreeData hitTreeData = new HitTreeData();
                HitData hitData = new HitData();
                hitData.tile = list[i];
                hitData.playObject = list[i].GetMainObject();
                hitData.forceBoost = forceBoost;
                hitTreeData.hitData = hitData;

                if (parent != null && parent.hitData != null)
                {
                    parentDelay = parent.delay;

                    // When a grandparent exists its delay replaces the parent's as the base for
                    // the parent's hittable-tile lookup.
                    if (parent.parent != null)
                    {
                        parentDelay = parent.parent.delay;
                    }

                    List<Tile> parentHitables = parent.hitData.tile.GetHitableTiles(parentDelay);
                    // Under a COLOR_DESTROY parent the delay is measured from the parent's own
                    // tile, so every child of that parent gets the same delay.
                    if (parent.hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                    {
                        hitTreeData.delay = parent.hitData.tile.GetUIHitDelay(parent.hitData.tile, parentHitables);
                    }
                    else
                    {
                        hitTreeData.delay = parent.hitData.tile.GetUIHitDelay(hitData.tile, parentHitables);
                    }
                }

                
                parent.AddChild(hitTreeData);

                // The child's own hittable tiles become the next level, checked against the path
                // so a tile is not hit twice in one chain.
                List<Tile> childHitables = list[i].GetHitableTiles(parentDelay);

                CreateWithList(hitTreeData, childHitables, false);
            }
        }
    }
}
