/*
 * Experience table row: an id paired with the threshold that GetByExperience compares against.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class ExperienceSettings : TableEntity
    {
        public int experienceValue;
    }
}
