/*
 * Numbers the actions recorded in black-box entries. There are groups for database writes, card
 * operations, card access, customer and staff changes, reservations and time-slot changes, and
 * each group starts at its own round value. Members from 301 up add further names, and several of
 * them are aliases that reuse another member's value. Unknow (301) is a separate value from
 * Unknown (0), so a test for Unknown never matches it.
 */
namespace BIG.Static.Enum.BlackBox
{
    /// <summary>
    /// ComVisible(true) exposes the enum to COM clients, which see members as integers, so
    /// renumbering a member changes what those clients receive.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Action
    {
        /// <summary>
        /// All is -1 and Unknown is 0, so a default-initialised Action equals Unknown.
        /// </summary>
        All = -1,

        Unknown = 0,

        Database_Insert = 1,
        Database_Update = 2,
        Database_Delete = 3,

        //Card
        CardWrite = 100,
        CardRead = 101,
        CardBlank = 102,
        CardClone = 103,
        CardCopy = 104,
        CardActivate = 105,
        CardDeactivate = 106,
        CardBlock = 107,
        CardUnblock = 108,
        CardRemove = 109,
        CardInsert = 110,
        CardEdit = 111,
        CardEnvironmentAdd = 112,
        CardEnvironmentRemove = 113,
        CardTemplateChange = 114,

        //Card access
        CardAccessAllow = 150,
        CardAccessDeny = 151,

        //Customer/Staff
        CustomerStaffBlock = 200,
        CustomerStaffUnblock = 201,
        CustomerStaffChange = 202,
        CustomerStaffRemove = 203,

        //Reservation
        ReservationCheckIn = 250,
        ReservationCheckOut = 251,
        ReservationChange = 252,
        ReservationInsert = 253,
        ReservationRemove = 254,

        //Card Environment Time Slot
        CardEnvironmentTimeSlotChange = 300,
        // Names used by BIG.Database callers.
        Unknow = 301,
        Add = 302,
        Update = 303,
        Delete = 304,
        Insert = 305,
        DBInsert = 306,
        DBUpdate = 307,
        DBDelete = 308,
        /// <summary>
        /// INSERT and ActionInsert both equal Insert (305), so they compare equal, and a stored 305
        /// converts back to only one of those names through ToString.
        /// </summary>
        INSERT = Insert,
        UPDATE = Update,
        DELETE = Delete,
        Adicionar = 309,
        Alterar = 310,
        Eliminar = 311,
        UPD = 312,
        DEL = 313,
        INS = 314,
        BlackBoxActionAdd = 315,
        BlackBoxActionChange = 316,
        BlackBoxActionRemove = 317,
        RecordAdd = 318,
        RecordEdit = 319,
        RecordDelete = 320,
        Create = 321,
        Modify = 322,
        New = 323,
        BA_NEW_RECORD = 324,
        BA_MODIFY_RECORD = 325,
        BA_DELETE_RECORD = 326,
        Remove = 327,
        NEW = New,
        ActionInsert = Insert,
        ActionEdit = 328,
        ActionRemove = Remove,
        NewDataRecord = 329,
        DataUpdated = 330,
        DataRemovedFromDB = 331,
        UPDATE_RECORD = 332,
        DELETE_RECORD = 333,
        INSERT_RECORD = 334,
        InsertDBRecord = 335,
        UpdateDBRecord = 336,
        DeleteDBRecord = 337,
        ACTION_ADD = Add,
        ACTION_MODIFY = Modify,
        ACTION_DELETE = Delete,
        Modified = 338,
        ADD = Add,
        CHANGE = 339,
        REMOVE = Remove,
        ACTION_CREATE = Create,
        ACTION_UPDATE = Update,
        /// <summary>
        /// EDIT and Edit both alias ActionEdit, so all three equal 328 even though a case-sensitive
        /// Enum.Parse resolves each name separately.
        /// </summary>
        EDIT = ActionEdit,
        Added = 340,
        Removed = 341,
        Action_1 = 342,
        Action_2 = 343,
        Action_3 = 344,
        Edited = 345,
        Edit = ActionEdit,
        baAdd = 346,
        baChange = 347,
        baRemove = 348,
        AddRecord = 349,
        SaveRecord = 350,
        RemoveRecord = 351,
        InsertRecord = INSERT_RECORD,
        EditRecord = 352,
        bxaCreate = 353,
        bxaModify = 354,
        bxaDelete = 355,
        Change = CHANGE,
        Creation = 356,
        Modification = 357,
        Cancellation = 358,
        Black_Action_Insert = 359,
        Black_Action_Update = 360,
        Black_Action_Delete = 361,
        tacInsert = 362,
        tacModify = 363,
        tacDelete = 364,
        MODIFY = Modify,
        insertDB = 365,
        updateDB = 366,
        /// <summary>
        /// A member added after deleteDB needs an unused value such as 368, unless it is meant to
        /// alias an existing member.
        /// </summary>
        deleteDB = 367
    }
}
