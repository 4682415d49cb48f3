/*
 * Declares item as a widget subtype with no members of its own.
 */
namespace DotaHIT.Jass.Native.Types
{
    public class item : widget
    {
    }
}
