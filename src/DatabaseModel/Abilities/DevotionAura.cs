namespace DotaHIT.DatabaseModel.Abilities
{
    /// <summary>
    /// Devotion aura: an aura over the targets of its targs.
    /// </summary>
    public class DevotionAura : DBABILITY
    {
        public override string codeID
        {
            get { return "AHad"; }
        }

        public override AbilityState AbilityState
        {
            get { return AbilityState.Passive; }
        }

        public override AbilitySpecs Specs
        {
            get { return AbilitySpecs.IsAura; }
        }
    }
}
