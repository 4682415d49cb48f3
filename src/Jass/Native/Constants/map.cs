namespace DotaHIT.Jass.Native.Constants
{
    /// <summary>
    /// The map's bounds: the box that GetWorldBounds gives.
    /// </summary>
    public class map
    {
        public const double minX = -500.0;
        public const double minY = -500.0;
        public const double maxX = 500.0;
        public const double maxY = 500.0;
    }
}
