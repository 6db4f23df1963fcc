using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    /// <summary>
    /// Pre-renders a text's font glyphs so the first score popup does not stall. The engine here
    /// draws no glyphs, so the routine only waits one frame.
    /// </summary>
    public static class FontUtils
    {
        public static IEnumerator GetPreCacheRoutine(TextMesh text)
        {
            yield return null;
        }
    }
}
