namespace TelneDor.Services.Promotion
{
    /// <summary>
    /// The kinds of art that a promoted game's item carries.
    /// </summary>
    public enum CrosspromotionResType
    {
        Icon
    }
}
