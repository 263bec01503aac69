using System.Data.SqlClient;

namespace BIG.Database.Classes
{   /// <summary>
    /// Classe di interfaccia con database SqlServer per la gestione dei comandi cloud stand alone (queuecommand) 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IBIGCommandForCloudDB
    {
        #region "Proprieties"
        /// <summary>
        /// The [ComVisible(true)] attribute exposes this contract to COM clients.
        /// </summary>
        int ID { get; set; }
        string UserNameEdit { get; set; }    
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        #endregion
 
        /// <summary>
        /// Holds the ID of an address-device row.
        /// </summary>
        int IdAddressDevice { get; set; }

        string HighLevelId { get; set; }

        string CommandValue { get; set; }  
    }
}
