/*
 * Holds one area record for display. The reader constructor copies the current row's columns into
 * the fields and keeps each default when its column is DBNull. The three list properties start
 * empty and are not loaded from the row, so callers fill them to nest child areas and environments
 * under an area. Every field also has a setter, so callers can build or edit an area by hand.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Classe di comodo per la visualizzazione delle aree
    /// </summary>
    public class BIGArea
    {
        private int id = 0;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string description = "";

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string instanceguid = "";

        public string InstanceGUID
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        /// <summary>
        /// Identificativo dell'area a cui appartiene l'attuale 
        /// </summary>
        public int IDParentArea
        {
            // Backed by parentAreaId, declared just below. It stays 0 when PARENT_AREA is null, so
            // a stored 0 and a missing parent read the same.
            get { return parentAreaId; }
            set { parentAreaId = value; }
        }

        private int parentAreaId = 0;

        private string customDescription = "";

        /// <summary>
        /// Descrizione utente dell'area 
        /// </summary>
        public string CustomDescription
        {
            get { return customDescription; }
            set { customDescription = value; }
        }

        private int orderNumber = 0;

        /// <summary>
        /// Ordinamento
        /// </summary>
        public int OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }

        private int customId = 0;

        /// <summary>
        /// Identificativo utente dell'area
        /// </summary>
        public int CustomId
        {
            get { return customId; }
            set { customId = value; }
        }

        private Enum.AreaKind areaKind;

        /// <summary>
        /// Tipologia dell'area
        /// </summary>
        public Enum.AreaKind Kind
        {
            get { return areaKind; }
            set { areaKind = value; }
        }

        /// <summary>
        /// The reader constructor does not fill this list. Assigning null through the setter
        /// replaces the empty list, and any code that then enumerates it without a check will fail.
        /// </summary>
        private List<int> environmentIds = new List<int>();

        public List<int> EnvironmentIDs
        {
            get { return environmentIds; }
            set { environmentIds = value; }
        }

        /// <summary>
        /// ChildrenAreas holds further BIGArea objects, so areas can be linked into a tree of any
        /// depth.
        /// </summary>
        private List<BIGArea> childrenArea = new List<BIGArea>();

        public List<BIGArea> ChildrenAreas
        {
            get { return childrenArea; }
            set { childrenArea = value; }
        }

        private List<BIGEnvironment> childrenEnvironments = new List<BIGEnvironment>();

        public List<BIGEnvironment> ChildrenEnvironments
        {
            get { return childrenEnvironments; }
            set { childrenEnvironments = value; }
        }

        public BIGArea()
        { }

        /// <summary>
        /// The reader must already sit on a row. Read() has to have returned true before this call.
        /// Columns are looked up by name, so a query missing any of the eight columns read here
        /// makes the indexer throw IndexOutOfRangeException.
        /// </summary>
        public BIGArea(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_AREA"]))
                description = Conversion.SQLToStr(Reader["DESCRIPTION_AREA"].ToString());
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                instanceguid = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());
            if (!DBNull.Value.Equals(Reader["PARENT_AREA"]))
                parentAreaId = Convert.ToInt32(Reader["PARENT_AREA"]);
            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                customDescription = Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());
            if (!DBNull.Value.Equals(Reader["ORDER_NUMBER"]))
                orderNumber = Convert.ToInt32(Reader["ORDER_NUMBER"]);
            if (!DBNull.Value.Equals(Reader["CUSTOM_ID"]))
                customId = Convert.ToInt32(Reader["CUSTOM_ID"]);
            // The integer is cast to Enum.AreaKind with no range check, so a value with no named
            // member is still stored. It is written through the Kind setter, which has the same
            // effect as assigning areaKind.
            if (!DBNull.Value.Equals(Reader["KIND"]))
                Kind = (Enum.AreaKind)Convert.ToInt32(Reader["KIND"]);
        }
    }
}
