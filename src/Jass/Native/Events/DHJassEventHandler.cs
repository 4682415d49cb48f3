/*
 * Declares the delegate type for script event handlers, taking a sender and a DHJassEventArgs.
 */
namespace DotaHIT.Jass.Native.Events
{
    public delegate void DHJassEventHandler(object sender, DHJassEventArgs e);
}
