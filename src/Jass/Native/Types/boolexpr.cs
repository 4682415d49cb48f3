namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// A condition handle. No native here makes one.
    /// </summary>
    public class boolexpr : agent
    {
    }
}
