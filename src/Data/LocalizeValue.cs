/*
 * Translation row; GetValues returns en then ru in a new array on each call.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class LocalizeValue : TableEntity
    {
        public string en;
        public string ru;

        public string[] GetValues() { return new[] {en, ru}; }
    }
}
