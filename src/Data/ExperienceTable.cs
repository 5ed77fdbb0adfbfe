/*
 * Finds the row whose threshold band contains a given experience amount, assuming rows ascend by
 * experienceValue.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class ExperienceTable : BalanceTableBase<ExperienceSettings>
    {
        public ExperienceSettings GetByExperience( int exp )
        {
            // Example: with thresholds 0, 100 and 250, exp 120 first exceeds at index 2, so row 1
            // is returned; exp 300 finds no match and gets the last row.
            var index = list.FindIndex( item => item.experienceValue > exp );
            var lastIndex = list.Count - 1;
            if ( index == -1 ) return list[lastIndex];
            return list[Mathf.Clamp( index - 1, 0, lastIndex )];
        }
    }
}
