/*
 * Numbers black-box subcategories: card programmer kinds from 6001 to 6008, then further names
 * from 6009, some of which alias existing members. These numbers are independent of Category,
 * where 6001 and 6002 are calendar entries, so a stored integer must be read with the right enum
 * type.
 */
namespace BIG.Static.Enum.BlackBox
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum SubCategory
    {
        All = -1,
        Unknown = 0,

        Configurations_Gateways_CardProgrammer_5577 = 6001,
        Configurations_Gateways_CardProgrammer_eElecton = 6002,
        Configurations_Gateways_CardProgrammer_Gewiss = 6003,
        Configurations_Gateways_CardProgrammer_Schneider = 6004,
        Configurations_Gateways_CardProgrammer_Siemens = 6005,
        Configurations_Gateways_CardProgrammer_MelvetoWC = 6006,
        Configurations_Gateways_CardProgrammer_MelvetoWCP = 6007,
        Configurations_Gateways_CardProgrammer_Mifare = 6008,
        // Names used by BIG.Database callers.
        Unknow = 6009,
        /// <summary>
        /// Unknow, just above, takes 6009 and never equals Unknown, which stays 0; NONE below
        /// aliases None, so both are 6010.
        /// </summary>
        None = 6010,
        NONE = None,
        Templates_Database_NOT_SPECIFIC = 6011,
        NotSet = 6012,
        BlackBoxSubCategoryNull = 6013,
        Undefined = 6014,
        DB_BACNETPROPERTIES = 6015,
        CALENDARS = 6016,
        CardEdit_NOT_SPECIFIC = 6017,
        BSU_NONE = 6018,
        BlackBox_Category_Anagraphics = 6019,
        NotUsed = 6020,
        Nessuna = 6021,
        NO_SUB_CATEGORY = 6022,
        /// <summary>
        /// UNDEFINED, _Undefined and undefined all alias Undefined and equal 6014, while Undef has
        /// its own value, 6035.
        /// </summary>
        UNDEFINED = Undefined,
        SUBCAT_UNKNOWN = 6023,
        Basic = 6024,
        UNKNOWN = Unknown,
        Null = 6025,
        SUBCATEGORY_NOT_SPECIALIZED = 6026,
        NO_SUBCATEGORY = NO_SUB_CATEGORY,
        BIG_CONNECTOR_RGB_BESTSTARS_DMX12_18 = 6027,
        BIG_CONNECTOR_RGB_BESTSTARS_DMX12 = 6028,
        BIG_CONNECTOR_RGB_LONGHOPE = 6029,
        BIG_CONNECTOR_RGB_BESTSTARS_DMX18 = 6030,
        BIG_CONNECTOR_RGB_BIGSHYNESS = 6031,
        BIG_CONNECTOR_RGB_YOLED = 6032,
        BIG_CONNECTOR_FARCONTROL = 6033,
        NOT_SPECIFIED = 6034,
        _Undefined = Undefined,
        Undef = 6035,
        DBGeneric = 6036,
        SubCategory_0 = 6037,
        BL_NA = 6038,
        General = 6039,
        bcsNone = 6040,
        BlackBox_Category_Setup = 6041,
        bxscNONE = 6042,
        UNCLASSIFIED = 6043,
        Black_SubCategory_NONE = 6044,
        txpEmpty = 6045,
        Manual = 6046,
        USERS = 6047,
        undefined = Undefined,
        ALARM = 6048,
        NA = 6049,
        MasterDB = 6050
    }
}
