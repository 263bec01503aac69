namespace Melveto.WCS.Package
{
    /// <summary>
    /// Enum per eliminare righe nel caso si esegua un changePage su tabella di storicizzazione
    /// </summary>
    public enum ArchivedRowsToRemove
    {
        /// <summary>
        /// Explicit values, so stored or compared numbers stay stable when members are added.
        /// </summary>
        Alarm = 1,
        CustomerStaff = 2
    }
}
