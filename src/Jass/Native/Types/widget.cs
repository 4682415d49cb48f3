namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// An object with life: a unit or an item.
    /// </summary>
    public class widget : agent
    {
        private double life;

        public virtual double GetLife()
        {
            return life;
        }

        public virtual void SetLife(double value)
        {
            life = value;
        }
    }
}
