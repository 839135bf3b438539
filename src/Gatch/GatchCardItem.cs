namespace Gatch
{
    /// <summary>
    /// A card that the gatcha view reveals.
    /// </summary>
    public abstract class GatchCardItem
    {
        public abstract string Title { get; }
    }
}
