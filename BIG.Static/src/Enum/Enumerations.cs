/*
 * Defines plain enumerations for water-flow states, table names, log targets and levels, call
 * types, device models and card or minibar options. They hold no logic; each member is a named
 * integer, and code that compares or casts them works with those numbers.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;


namespace BIG.Static.Enum
{
    /// <summary>
    /// Members carry no explicit numbers, so OffFlow is 0 and SaveStop is 8; inserting a member
    /// mid-list shifts every later value.
    /// </summary>
    [Serializable]
    public enum WaterFlowStatus
    {
        OffFlow,  // Sotto del Flowrate minimo (spo)
        Flow, // Sopra il flowrate minimo (spo)
        Minus,  // Sotto il Flowrate in mod.conteggio
        DebitOn,  // Sopra del Flowrate in mod.conteggio
        SaveWater, // Risparmio Idrico = Chiudi rubinetto
        ReqSaveWater, // Richiesta Risparmio Idrico
        ReqOpenWater, // Richiesta Riapertura
        AfterSaveWater, // Dopo un risparmio idrico
        SaveStop, // Richiesta Risparmio Idrico Stop Valvola
    } 
    
    public enum DataTables
    {
        T_reprot_amenities,
        T_Rooms,
        T_IDM,
        T_Cam,
        T_VPK,
        V_Giannox_Checkin,
        V_Giannox_Checkout,
        V_DB8_Checkin,
        V_DB8_Checkout,
        T_Dashboard,
        T_Notification,
        Z_RD, //Relazione Rilascio Chiave Downloader
    }

    public enum LogSystems
    {
        Service,
        Water,
        Meteo,
    }

    public enum LogLevels
    {   
        /// <summary>
        /// Declaration order is not severity order: error is 0 and warn is 4, so comparing levels
        /// numerically does not rank them.
        /// </summary>
        error,
        debug,
        info,
        trace,
        warn
    }

    /// <summary>
    /// No member has the value 0, so an unset ClinosCallType field holds a number with no name.
    /// </summary>
    public enum ClinosCallType
    {
        OSSCall         = 1,
        NurseCall       = 2,
        DoctorCall      = 3,
    }

    public enum IDM_AllowedDays
    {
        TodayAndTomorrow,
        Today,
        ThreeDays,
    }

    public enum DeviceAvailabilities
    {
        AlwaysDisabled,
        AlwaysEnabled,
        BetweenTimeSlots,
    }

    
    public enum SetTV_TypeDevice
    {
        TUI, TUI_CL,
        Onda,
        LGE,
        Samsung,
        Vestel,
        Samsung_SSSP,
        Admiral,
        Philips,
        Simplylink,
        Admiral_Emerald,
        Hotel_Arena,
        Walk_TV,
        Vidaa,
        Aurea,
        GoogleTV,
        Weemi,
    }

    public enum SetCC_TypeDevice
    {
        TUI, TUI_CL,
        W_Micro,
        PHILIPS_812,
        Galileo,
        BTeX, 
        W_Pro,
        Scientific,
        W_exit,
        SAMSUNG_SMT_2630,
        SAMSUNG_SMT_560XA_MODIFIED,
        PSI_CLOSE,
        SAMSUNG_SMT_560XA,
        SAMSUNG_SMT_2120,
        SAMSUNG_SMT_4250,
        /// <summary>
        /// NONE is the last member (15), not 0, so a default-initialized value reads as TUI.
        /// </summary>
        NONE,
    }

    public enum SendPBI_TypeDevice
    {
        Service = 2,
        Guest = 1,
    }

    public enum PBI_Device_Motel
    {
        NoPBI,
        PBI_5_Guest,
    }

    public enum PBI_Device_IdealMotels
    {
        NoPBI,
        PBI_5_Guest,
    }

    [ComVisible(true)]
    public enum CleanFrigobarKind
    {
        /// <summary>
        /// Numbering starts at 1, so the default 0 has no name; Daily and DailyCustomerActive only
        /// alias 1 and 2.
        /// </summary>
        EveryDays = 1,
        OnlyCheckInDays = 2,
        // Names used by the core manager (026).
        Daily = EveryDays,
        DailyCustomerActive = OnlyCheckInDays
    }
}
