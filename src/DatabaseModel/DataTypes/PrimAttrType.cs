namespace DotaHIT.DatabaseModel.DataTypes
{
    /// <summary>
    /// A hero's primary attributes.
    /// </summary>
    public enum PrimAttrType
    {
        Str,
        Agi,
        Int
    }
}
