/*
 * Stores a read-only rectangle as min and max X and Y bounds, and finds its center by averaging
 * each axis's bounds.
 */
namespace DotaHIT.Jass.Native.Types
{
    public class rect : agent
    {
        public readonly double MinX, MinY, MaxX, MaxY;

        public rect(double minx, double miny, double maxx, double maxy)
        {
            MinX = minx;
            MinY = miny;
            MaxX = maxx;
            MaxY = maxy;
        }

        public double GetCenterX()
        {
            // For example, MinX -2 and MaxX 6 give 2.
            return (MinX + MaxX) / 2;
        }

        public double GetCenterY()
        {
            return (MinY + MaxY) / 2;
        }
    }
}
