namespace BaseXamarinApp.Common
{
    /// <summary>
    /// Where a tooltip shows relative to its view.
    /// </summary>
    public enum TooltipPosition
    {
        Top,
        Left,
        Right
    }
}
