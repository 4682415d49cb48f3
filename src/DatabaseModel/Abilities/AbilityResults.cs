namespace DotaHIT.DatabaseModel.Abilities
{
    /// <summary>
    /// The effect of a set of abilities that trigger together, with the chance of that set.
    /// </summary>
    public class AbilityResults
    {
        public double probability;
        public double damageFactor = 1;

        public AbilityResults(double probability)
        {
            this.probability = probability;
        }

        public AbilityResults GetCopy(double probability)
        {
            AbilityResults copy = (AbilityResults)MemberwiseClone();
            copy.probability = probability;
            return copy;
        }
    }
}
