namespace UltimateFishmaster.Data
{
    /// <summary>
    /// Covariant, so every table can sit in one list of IBalanceTable&lt;TableEntity&gt;.
    /// </summary>
    public interface IBalanceTable<out T> where T : TableEntity
    {
        string GetName();
        T Get(string id);
        void Parse(string json);
    }
}
