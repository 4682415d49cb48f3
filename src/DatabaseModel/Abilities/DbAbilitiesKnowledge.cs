/*
 * Builds, once, a case-insensitive table of one prototype per concrete public DBABILITY subclass
 * in the abilities namespace, keyed by codeID, and creates new abilities from those prototypes by
 * code. The static constructor fills the table before any static member is used, so calling the
 * empty WakeUp forces the scan early.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace DotaHIT.DatabaseModel.Abilities
{
    public class DbAbilitiesKnowledge
    {
        static DbAbilitiesKnowledge()
        {
            CollectDbAbilities();
        }

        public static void WakeUp()
        {

        }

        public static Dictionary<string, DBABILITY> NameAbilityPairs;
        public static void CollectDbAbilities()
        {
            //get this assembly
            Assembly ass = Assembly.GetExecutingAssembly();
            // Only the assembly's first module is searched.
            Module mod = ass.GetModules(false)[0];
            Type[] types = mod.FindTypes(SearchCriteria, "DotaHIT.DatabaseModel.Abilities");
            NameAbilityPairs = new Dictionary<string, DBABILITY>(types.Length, StringComparer.OrdinalIgnoreCase);
            foreach (Type t in types)
            {
                // Each matched type needs a public parameterless constructor, or this call throws.
                DBABILITY inst = (DBABILITY)t.InvokeMember(null, BindingFlags.DeclaredOnly |
                                    BindingFlags.Public |
                                    BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                // Types with a null or empty codeID are skipped; a codeID repeated, ignoring case,
                // makes Add throw.
                if (!string.IsNullOrEmpty(inst.codeID))
                    NameAbilityPairs.Add(inst.codeID, inst);
            }
        }

        private static bool SearchCriteria(Type t, object filter)
        {
            if (t.Namespace == (string)filter && t.IsPublic &&
                t.IsSubclassOf(typeof(DBABILITY)) && !t.IsAbstract)
                return true;
            else
                return false;
        }

        public static DBABILITY CreateKnownAbility(string codeID, params object[] args)
        {
            // A direct hit wins; otherwise the non-null name from DBABILITIES.GetMetaName is tried
            // once, and null is returned if that also misses.
            if (NameAbilityPairs.TryGetValue(codeID, out DBABILITY res))  return res.GetNew(args);
            string balancedVersion = DBABILITIES.GetMetaName(codeID);
            if (balancedVersion != null ) codeID = balancedVersion;
            if (NameAbilityPairs.TryGetValue(codeID, out res)) return res.GetNew(args);
            return null;
        }
    }
}
