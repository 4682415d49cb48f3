namespace DotaHIT.DatabaseModel.DataTypes
{
    /// <summary>
    /// A number held by reference, so its owner can be written through it (unit[unit.hp] = 5).
    /// </summary>
    public class DBDOUBLE
    {
        public double Value;

        public static implicit operator double(DBDOUBLE value)
        {
            return value.Value;
        }
    }
}
