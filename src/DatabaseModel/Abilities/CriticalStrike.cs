namespace DotaHIT.DatabaseModel.Abilities
{
    /// <summary>
    /// Critical strike: by the chance in DataA (percent) of its level, the damage is multiplied
    /// by DataB.
    /// </summary>
    public class CriticalStrike : DBABILITY
    {
        public override string codeID
        {
            get { return "AOcr"; }
        }

        public override double StackChance
        {
            get { return GetData('A') / 100; }
        }

        public override AbilityState AbilityState
        {
            get { return AbilityState.Passive | AbilityState.TriggersByChance; }
        }

        public override void Apply(AbilityResults results)
        {
            results.damageFactor *= GetData('B');
        }
    }
}
