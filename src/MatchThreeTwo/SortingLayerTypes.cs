namespace MatchThreeTwo
{
    /// <summary>
    /// Sorting layer numbers for SortingLayerHelper.GetID. The layers are named "1" to "111";
    /// 111 is the top layer, the one the objectives UI and ColorSwitchUI draw on.
    /// </summary>
    public static class SYSTEM_SORTING_TYPE
    {
        public const int UI = 111;
    }

    public static class ELayers
    {
        public const int Decore = 111;
    }
}
