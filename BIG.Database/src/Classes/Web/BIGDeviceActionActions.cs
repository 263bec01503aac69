/*
 * Holds one action entry read from a SqlDataReader row: card direction, access result, command
 * text, scenario ID and an enabled flag. Each column is copied only when it is not DBNull;
 * otherwise the field keeps its initializer. BIGDeviceAction keeps these entries in its Actions
 * list.
 */
using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;
using System.Net.NetworkInformation;
using System.Resources;

namespace BIG.Database.Classes.Web
{
    public class BIGDeviceActionActions
    {
        /// <summary>
        /// Both enum defaults are casts of plain numbers and remain when the matching column is
        /// NULL. The casts are not checked against the enum's defined values.
        /// </summary>
        MelvetoWCS_AccessControlResult cardDirection = (MelvetoWCS_AccessControlResult)998;
        MelvetoWCS_AccessControlResult accessResult = (MelvetoWCS_AccessControlResult)40;
        string commandTrue = "";
        /// <summary>
        /// The public field and the Enable property read and write this same value.
        /// </summary>
        public bool enable;
        int idScenario;

        public MelvetoWCS_AccessControlResult CardDirection
        {
            get
            {
                return cardDirection;
            }
        }
        public MelvetoWCS_AccessControlResult AccessResult
        {
            get
            {
                return accessResult;
            }
        }
        public string CommandTrue
        {
            get
            {
                return commandTrue;
            }
        }

        public int IDScenario
        {
            get
            {
                return idScenario;
            }
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        public BIGDeviceActionActions(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["CARD_DIRECTION"]))
                cardDirection = (MelvetoWCS_AccessControlResult)Convert.ToInt32(Reader["CARD_DIRECTION"]);

            if (!System.DBNull.Value.Equals(Reader["ACCESS_RESULT"]))
                accessResult = (MelvetoWCS_AccessControlResult)Convert.ToInt32(Reader["ACCESS_RESULT"]);

            if (!System.DBNull.Value.Equals(Reader["TRUECOMMANDS"]))
                commandTrue = Conversion.SQLToStr(Convert.ToString(Reader["TRUECOMMANDS"]));

            if (!System.DBNull.Value.Equals(Reader["ID_SCENARIO"]))
                idScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);

            // ENABLED is first turned into a string and then into a bool by
            // Conversion.GetBoolFromObjectValue; a NULL column leaves the flag false.
            if (!System.DBNull.Value.Equals(Reader["ENABLED"]))
                enable = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["ENABLED"]));
        }
    }
}
