/*
 * Holds relative icon paths under the Icons folder and enums of icon indices for several widgets
 * and forms. The paths do not begin at a root, so callers join them to a base folder; for example,
 * the thermostat master state box joins PATH_DE_Clima_OFF to Application.StartupPath. Each index
 * enum is zero-based and implicit, so a member's number depends only on its position. Enums that
 * share member names give those names different numbers.
 */
using System;

namespace WCS.Globals
{
    /// <summary>
    /// Elenco delle icone utilizzate nei workspace (posizione Icons)
    /// </summary>
    public static class WCSIcons
    {
        #region ZoneListCameNonServite
        /// <summary>
        /// The verbatim @"Icons\..." form and the escaped "Icons\\..." form used below give the
        /// same single backslash in the path.
        /// </summary>
        public const string PATH_TP_Zonelist_All = @"Icons\TP_Zonelist_All.png";
        #endregion

        #region ZoneListWindow
        public const string PATH_TP_Zonelist_Window = @"Icons\TP_Zonelist_Window.png";
        #endregion

        #region BlackZoneList
        public const string PATH_TP_Zonelist_Client_In = @"Icons\TP_Zonelist_Client_In.png";
        #endregion

        #region ClimaList
        public const string PATH_TP_Zonelist_Clima = @"Icons\TP_Zonelist_Clima.png";

        #endregion

        #region RoomCleaning
        public const string PATH_TP_Zonelist_Roomcleaning = @"Icons\TP_Zonelist_Roomcleaning.png";
        #endregion
        

        #region On/Off

        /// <summary>
        /// The ON and OFF pairs differ only in their suffix, so each state needs its own file on
        /// disk.
        /// </summary>
        public const string PATH_DE_OnOff_1_ON = "Icons\\DE_OnOff_1_ON.png";
        public const string PATH_DE_OnOff_1_OFF = "Icons\\DE_OnOff_1_OFF.png";
        #endregion
               
        #region TreAutomatica
        public const string PATH_DE_Fan_Auto_ON = "Icons\\DE_Fan_Auto_ON.png";
        public const string PATH_DE_Fan_Auto_OFF = "Icons\\DE_Fan_Auto_OFF.png";
        #endregion

        #region ThermostatStateBox

        /// <summary>
        /// The CCF2, DE_Clima, DE_Climabg and CCF3 groups are separate file sets; a state in one
        /// group does not imply a matching file in another.
        /// </summary>
        public const string PATH_CCF2_Auto = "Icons\\CCF2_Auto.png";
        public const string PATH_CCF2_ManTemp = "Icons\\CCF2_ManTemp.png";
        public const string PATH_CCF2_Toohot = "Icons\\CCF2_Toohot.png";
        public const string PATH_CCF2_Standby = "Icons\\CCF2_Standby.png";
        public const string PATH_CCF2_Comfort = "Icons\\CCF2_Comfort.png";
        public const string PATH_CCF2_Economy = "Icons\\CCF2_Economy.png";
        public const string PATH_CCF2_Antifreeze = "Icons\\CCF2_Antifreeze.png";
        public const string PATH_CCF2_manual = "Icons\\CCF2_manual.png";
        public const string PATH_CCF2_ToTermWidget_01_02 = "Icons\\CCF2_ToTermWidget_01_02.png";

        public const string PATH_DE_Clima_Auto = "Icons\\DE_Clima_Auto.png";
        public const string PATH_DE_Clima_Timed_Manual = "Icons\\DE_Clima_Timed_Manual.png";
        public const string PATH_DE_Clima_OFF_OFF = "Icons\\DE_Clima_OFF_OFF.png";
        public const string PATH_DE_Clima_OFF = "Icons\\DE_Clima_OFF.png";
        public const string PATH_DE_Clima_Standby = "Icons\\DE_Clima_Standby.png";
        public const string PATH_DE_Clima_Economy = "Icons\\DE_Clima_Economy.png";
        public const string PATH_DE_Clima_Comfort = "Icons\\DE_Clima_Comfort.png";

        public const string PATH_DE_Climabg_Auto = "Icons\\DE_Climabg_Auto.png";
        public const string PATH_DE_Climabg_Timed_Manual = "Icons\\DE_Climabg_Timed_Manual.png";
        public const string PATH_DE_Climabg_Off_Off = "Icons\\DE_Climabg_Off_Off.png";
        public const string PATH_DE_Climabg_Standby = "Icons\\DE_Climabg_Standby.png";
        public const string PATH_DE_Climabg_Off = "Icons\\DE_Climabg_Off.png";
        public const string PATH_DE_Climabg_Economy = "Icons\\DE_Climabg_Economy.png";
        /// <summary>
        /// This path reads "Confort", while PATH_DE_Clima_Comfort reads "Comfort", so the two names
        /// do not follow one pattern.
        /// </summary>
        public const string PATH_DE_Climabg_Confort = "Icons\\DE_Climabg_Confort.png";

        public const string PATH_DE_Titlebar3 = "Icons\\DE_Titlebar3.png";

        public const string PATH_CCF3_Auto = "Icons\\CCF3_Auto.png";
        public const string PATH_CCF3_ManTemp = "Icons\\CCF3_ManTemp.png";
        public const string PATH_CCF3_Antifreeze = "Icons\\CCF3_Antifreeze.png";
        public const string PATH_CCF3_Comfort = "Icons\\CCF3_Comfort.png";
        public const string PATH_CCF3_Economy = "Icons\\CCF3_Economy.png";
        public const string PATH_CCF3_Standby = "Icons\\CCF3_Standby.png";
        public const string PATH_CCF3_Toohot = "Icons\\CCF3_Toohot.png";
        public const string PATH_CCF3_Manuals = "Icons\\CCF3_Manuals.png";
        public const string PATH_CCF3_Mezzastagione = "Icons\\CCF3_Mezzastagione.png";
        public const string PATH_CCF3_Fiammella = "Icons\\CCF3_Fiammella.png";

        public const string PATH_RE_ClimaConf_01_02_l = "Icons\\RE_ClimaConf_01_02_l.png";
        public const string PATH_GradienteTemperatura_01 = "Icons\\GradienteTemperatura_01.png";
        public const string PATH_rampa01 = "Icons\\rampa01.png";
        #endregion

        #region CISA Enabling status widget icons

        /// <summary>
        /// The space before "_CISA" is part of the file name, so the string has to match the file
        /// on disk exactly; the same holds for the three pairs below.
        /// </summary>
        public const string PATH_CISAInterface_Enabled = "Icons\\RM_Objectaddress _CISA_ON_001.png";
        public const string PATH_CISAInterface_Disabled = "Icons\\RM_Objectaddress _CISA_OFF_001.png";

        public const string PATH_AssaAbloyInterface_Enabled = "Icons\\RM_Objectaddress _VingCard_ON_001.png";
        public const string PATH_AssaAbloyInterface_Disabled = "Icons\\RM_Objectaddress _VingCard_OFF_001.png";

        public const string PATH_SaltoInterface_Enabled = "Icons\\RM_Objectaddress _SALTO_ON_001.png";
        public const string PATH_SaltoInterface_Disabled = "Icons\\RM_Objectaddress _SALTO_OFF_001.png";

        public const string PATH_DormaKabaInterface_Enabled = "Icons\\RM_Objectaddress _DormaKaba_ON_001.png";
        public const string PATH_DormaKabaInterface_Disabled = "Icons\\RM_Objectaddress _DormaKaba_OFF_001.png";

		#endregion

		#region AddRoomArea widget

		/// <summary>
		/// Zero-based, so ETS_Area is 0 and ETS_Control_Cabinet is 4.
		/// </summary>
		public enum AddRoomAreaIconIndex
        {
            ETS_Area,
            ETS_Environment,
            ETS_Environment_CommonArea,
            ETS_Environment_Suite,
            ETS_Control_Cabinet
        };

        #endregion

        #region Configuration Form
        /// <summary>
        /// Zero-based over 29 members, so ETS_Area is 1 here but 0 in AddRoomAreaIconIndex, and
        /// ETS_Control_Cabinet is 18 here but 4 there. A value cast from one of these enums does
        /// not name the same icon in another.
        /// </summary>
        public enum ConfigurationIconIndex
        {
            ETS_Address_incomplete, 
            ETS_Area,               
            ETS_Environment,        
            ETS_Thermostat,         
            ETS_Cardreader_Internal,
            ETS_Transponder,        
            ETS_Address_ok,         
            ETS_Environment_Custom,
            ETS_Master_Zone,
            ETS_Master_Function,
            ETS_Master_Function_Readonly,
            ETS_Thermostat_default,
            ETS_Address_warning,
            ETS_transponderTouch,
            ETS_Thermostat_touch_KNX,
            ETS_gateway_dali_03,
            Attuatore_tapparella_01,
            ETS_Thermostat_touch_KNX_BLU,
            ETS_Control_Cabinet,
            ETS_Environment_CommonArea,
            ETS_Environment_Suite,
            ETS_Thermostat_Generic,
            ETS_CardHolder_NFC_RFID,
            ETS_dimmer_2_fold,
            ETS_CisaLock,
            ETS_AssaAbloyLock,
            ETS_AssaAbloyLockMissingDoorID,
            ETS_SaltoLock,
            ETS_SaltoLockMissingDoorID
        }
        #endregion

        #region ImportAddresses Icon Index (Icons per la griglia di import indirizzi)
        /// <summary>
        /// ETS_Address_ok is 1 and ETS_Address_warning is 2 here, but 6 and 12 in
        /// ConfigurationIconIndex.
        /// </summary>
        public enum ImportAddressLockIconIndex
        {
            //Icona colorata KO
            ETS_Address_incomplete,
            //Icona colorata ok
            ETS_Address_ok,
            //Icona colorata warning
            ETS_Address_warning
        }
        #endregion

        #region EnvironmentVisibility Icon Index (Icons per la visibilità dell'ambiente)
        /// <summary>
        /// Matches AddRoomAreaIconIndex for its first five members (0 to 4) and adds
        /// ETS_Environment_Custom as 5, which is 7 in ConfigurationIconIndex.
        /// </summary>
        public enum EnvironmentVisibilityIconIndex
        {
            ETS_Area,
            ETS_Environment,
            ETS_Environment_CommonArea,
            ETS_Environment_Suite,
            ETS_Control_Cabinet,
            ETS_Environment_Custom
        }
        #endregion
    }
}
