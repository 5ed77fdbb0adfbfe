/*
 * The global sheet is read as a single row: Get ignores the id and returns the first row, or a
 * fresh default-valued GameSettings when the table is empty.
 */
namespace UltimateFishmaster.Data
{
    public sealed class GameSettingsTable : BalanceTableBase<GameSettings>
    {
        public override GameSettings Get( string id )
        {
            if ( list.Count > 0 )
            {
                return list[0];
            }

            return new GameSettings().SetDefaultValues();
        }
    }
}
