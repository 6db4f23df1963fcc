/*
 * Stores one shard's average mask position, which ShardsEffect sets and ExplodeEffect reads.
 */
using UnityEngine;

public class BreakShapeMonoData : MonoBehaviour
{
    public Vector2 averageUV;
}
