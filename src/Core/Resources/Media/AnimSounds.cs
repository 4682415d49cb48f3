namespace DotaHIT.Core.Resources.Media
{
    /// <summary>
    /// Kinds of unit animation sounds; the name follows the model's name in AnimSounds.slk.
    /// </summary>
    public enum AnimSounds
    {
        Death
    }
}
