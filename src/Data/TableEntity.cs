/*
 * Base row keyed by id; any id containing "##" marks the row as a comment, and Parse skips such
 * rows.
 */
using System;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public abstract class TableEntity
    {
        private const string CommentLineIndicator = "##";
        public string id;

        public bool IsComment => id.Contains( CommentLineIndicator );
    }
}
