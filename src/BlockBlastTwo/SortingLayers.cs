namespace BlockBlastTwo
{
    /// <summary>
    /// Sorting layer numbers for SortingLayerHelper.GetID. The layers are named "1" to "111";
    /// GameHandler.GetNewLayerId hands out 3..111 for masks, so the blocks sit on a fixed layer
    /// below them.
    /// </summary>
    public static class SortingLayers
    {
        public const int Blocks = 2;
    }
}
