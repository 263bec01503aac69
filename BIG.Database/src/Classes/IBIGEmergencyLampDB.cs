/*
 * Declares two stored records: an emergency lamp with name, Ubication, four parameters, autonomy
 * and device, and a link between a lamp and a lamp group. Each keeps a Previous_ copy of every
 * data field and, unlike most interfaces here, has no ToDelete flag.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGEmergencyLampDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        #endregion

        #region ***     Database methods     ***      

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        string Name { get; set; }

        string Ubication { get; set; }

        string Param1 { get; set; }

        string Param2 { get; set; }

        string Param3 { get; set; }

        string Param4 { get; set; }

        /// <summary>
        /// Autonomy is an int, and the type states no unit for it.
        /// </summary>
        int Autonomy { get; set; }

        int IdDevice { get; set; }

        /// <summary>
        /// Every current field from Name to IdDevice has a Previous_ counterpart of the same type,
        /// eight pairs in all, e.g. Autonomy and Previous_Autonomy are both int.
        /// </summary>
        string Previous_Name { get; set; }

        string Previous_Ubication { get; set; }

        string Previous_Param1 { get; set; }

        string Previous_Param2 { get; set; }

        string Previous_Param3 { get; set; }
       
        string Previous_Param4 { get; set; }
       
        int Previous_Autonomy { get; set; }
       
        int Previous_IdDevice { get; set; }
    }

    /// <summary>
    /// Links one lamp to one lamp group by two int IDs, each with a Previous_ counterpart.
    /// </summary>
    public interface IBIGEmergencyLampEmergencyLampGroupDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        #endregion

        #region ***     Database methods     ***      

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        int IdEmergencyLamp { get; set; }

        int IdEmergencyLampGroup { get; set; }

        int Previous_IdEmergencyLamp { get; set; }

        int Previous_IdEmergencyLampGroup { get; set; }

    }
}
