/*
 * Works out which manufacturer numbering system a card belongs to, issues new card numbers that
 * are not yet stored for a manufacturer system, and reads template cards and card details.
 * GetNewCardNumber is the entry point for numbering: it maps a manufacturer system and card type
 * to a numeric range. It then draws random numbers with GetNewCardNumberInRange, takes the lowest
 * free number with GetFirstCardNumberFreeInRange, or builds keypad codes from an allowed-digit
 * table through NextSecureInt. Each generator tests candidates with
 * GetCardByCardNumberAndManufacturerSystem and yields 0 when it fails or gives up. Database
 * methods open a connection per call from _connectionString and close it in finally.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;

using System.Text;
using System.Data.SqlClient;

using BIG.Static;
using BIG.Database.Classes;
using BIG.Shared.Classes;

using Enum = BIG.Static.Enum;

#endregion

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Reads the MANUFACTURER_SYSTEM values of the access devices in the card's valid
        /// environments. If every value is compatible with the first one, the first value is
        /// returned; otherwise the result is None. Keypad-compatible results become GenericKeypad.
        /// A plain Melveto result becomes Csp when one of the card's environments is SyncCustom or
        /// VirtualHome.
        /// </summary>
        public Static.Enum.ManufacturerSystem GetAccessManufacturerSystemByCardID(int CardID)
        {
            // Melveto is the default whenever the card is linked to no matching device or a query
            // fails.
            Static.Enum.ManufacturerSystem retManufacturerSystem = Static.Enum.ManufacturerSystem.Melveto;

            // The connection and command are created outside the try, and the try reuses them for
            // both queries.
            SqlConnection sqlCon = new SqlConnection();
            SqlCommand sqlCmd;
            SqlDataReader rowReader = null;

            // The connection string comes from the shared _connectionString field, as in the other
            // query methods.
            sqlCon.ConnectionString = _connectionString;

            // The command is built once, and only its CommandText changes between the first and
            // second query.
            sqlCmd = new SqlCommand();
            sqlCmd.Connection = sqlCon;
            sqlCmd.CommandType = CommandType.Text;

            try
            {
                // Opening inside the try means a connection failure reaches the catch, which
                // returns Melveto.
                sqlCon.Open();

                // DISTINCT returns each manufacturer system once, however many matching devices
                // the card reaches. Only the device families listed in the OR chain count as
                // access devices. The card ID and family values are inserted as integer text.
                sqlCmd.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM" +
                                    " FROM ENVIRONMENT" +
                                    " INNER JOIN ENVIRONMENT_DEVICES" +
                                    " ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT" +
                                    " INNER JOIN DEVICES" +
                                    " ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID" +
                                    " INNER JOIN KNOWN_DEVICES" +
                                    " ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID" +
                                    " INNER JOIN CARD_ENVIRONMENT" +
                                    " ON ENVIRONMENT.ID = CARD_ENVIRONMENT.ID_ENVIRONMENT" +
                                    " WHERE CARD_ENVIRONMENT.ID_CARD=" + CardID.ToString() +
                                    " AND CARD_ENVIRONMENT.VALID=1" +
                                    " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_Hub).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_Keypad).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.EmbConcentrator).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_KeypadLCGRA).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_B3).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_B2).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Irox_B1).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.GenericKeypad).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)global::BIG.Static.Enum.DeviceFamily.Blumotix).ToString() +
                                    ");";

                // The reader is kept in the outer variable so that the finally block can close it
                // if a later step throws.
                rowReader = sqlCmd.ExecuteReader();
                // With no rows, the else branch sets Melveto, which is also the starting value.
                if (rowReader.HasRows)
                {
                    // The first row sets the candidate result, and each later row is only compared
                    // with that first value, not with the other later rows.
                    bool first = true;
                    while (rowReader.Read())
                    {
                        if (first)
                        {
                            // The integer is cast to the enum without validation, so a stored
                            // value that no member defines is carried through unchanged.
                            retManufacturerSystem = (Static.Enum.ManufacturerSystem)Convert.ToInt32(rowReader["MANUFACTURER_SYSTEM"]);
                        }
                        else
                        {
                            Static.Enum.ManufacturerSystem temp = (Static.Enum.ManufacturerSystem)Convert.ToInt32(rowReader["MANUFACTURER_SYSTEM"]);
                            // For example, if the first row gives X and the second gives Y, and
                            // ManufacturerSystemsCompatible(X, Y) is false, the result becomes
                            // None and reading stops. If it is true, the result stays X.
                            if (!AccessControl.ManufacturerSystemsCompatible(retManufacturerSystem, temp))
                            {
                                // None is the only value that marks an incompatible mix. It goes
                                // through the keypad mapping below, and it skips the environment
                                // query because that query runs only for Melveto.
                                retManufacturerSystem = Static.Enum.ManufacturerSystem.None;
                                break;
                            }
                        }
                        // This is cleared after the first row, so every later row takes the
                        // comparison branch.
                        first = false;
                    }
                }
                else
                {
                    // No linked access device: the card is treated as Melveto.
                    retManufacturerSystem = Static.Enum.ManufacturerSystem.Melveto;
                }

                // Gestione Keypad generico 435 Hampton Bay
                if (AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(retManufacturerSystem))
                {
                    // This mapping runs before the Melveto test below. A result that has become
                    // GenericKeypad therefore never reaches the environment-type query.
                    retManufacturerSystem = Static.Enum.ManufacturerSystem.GenericKeypad;
                }

                // The first reader must be closed before the second ExecuteReader on the same
                // connection. Unless the connection string enables multiple active result sets, an
                // open reader would make that call throw, and the catch would return Melveto.
                if (rowReader != null) { rowReader.Close(); }

                // Only a plain Melveto result is refined by environment type. A SyncCustom or
                // VirtualHome environment switches the result to Csp.
                if (retManufacturerSystem == Static.Enum.ManufacturerSystem.Melveto)
                {
                    #region Verifica se la tessera č utilizzata negli ambienti particolari di Sync Custom - Virtual Virtual Home

                    // This query reuses sqlCmd and the open connection. It lists the distinct
                    // environment types of every valid environment linked to the card.
                    sqlCmd.CommandText = "SELECT DISTINCT ENVIRONMENT.TYPE_ENVIRONMENT" +
                                         " FROM ENVIRONMENT" +
                                         " INNER JOIN CARD_ENVIRONMENT" +
                                         " ON ENVIRONMENT.ID = CARD_ENVIRONMENT.ID_ENVIRONMENT" +
                                         " WHERE CARD_ENVIRONMENT.ID_CARD=" + CardID.ToString() +
                                         " AND CARD_ENVIRONMENT.VALID=1" +
                                         " ";
                    // Reassigning rowReader means the finally block closes this second reader.
                    rowReader = sqlCmd.ExecuteReader();
                    if (rowReader.HasRows)
                    {
                        while (rowReader.Read())
                        {
                            // Any matching row switches the result to Csp, and later rows can only
                            // set Csp again, so row order does not matter. A value that does not
                            // parse as an integer throws into the catch, which returns Melveto.
                            if (Convert.ToInt32(rowReader["TYPE_ENVIRONMENT"].ToString()) == (int)BIG.Static.Enum.EnvironmentType.SyncCustom ||
                                Convert.ToInt32(rowReader["TYPE_ENVIRONMENT"].ToString()) == (int)BIG.Static.Enum.EnvironmentType.VirtualHome)
                            {
                                retManufacturerSystem = Static.Enum.ManufacturerSystem.Csp; // Per Sync-Custom si utilizza lo stesso codice per le chiavi Melveto e Hampton Bay
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The logger is checked for null here before use.
                if (_bigLogger != null)
                {
                    // Only the exception message is logged; the card ID is not included.
                    _bigLogger.Log(99, GetType().Name, "GetAccessManufacturerSystemByCardID , exception: ", ex.Message);
                }
                // Any failure falls back to Melveto, so callers cannot tell an error from a real
                // Melveto card.
                retManufacturerSystem = Static.Enum.ManufacturerSystem.Melveto;
            }
            finally
            {
                // rowReader holds whichever reader was opened last, so a reader left open by an
                // exception is closed here.
                if (rowReader != null) { rowReader.Close(); }
                // The connection is closed only when it is not already closed, so this is also
                // safe when Open failed.
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) { sqlCon.Close(); }
            }

            // Possible results are a value read from KNOWN_DEVICES, None, GenericKeypad, Csp, or
            // the Melveto fallback.
            return retManufacturerSystem;
        }

        /// <summary>
        ///  Metodo per generare un numero di tessera nell'intervallo specificato e verificare che non sia gia utilizzato.
        /// </summary>
        /// <param name="ManufacturerSystem">Produttore dei codici / Sistema di interfacciamento</param>
        /// <param name="CardNumberRange_MinValue">Valore minimo dell'intervallo per la generazione del codice</param>
        /// <param name="CardNumberRange_MaxValue">Valore massimo dell'intervallo per la generazione del codice</param>
        /// <returns>Codice di 6 cifre - Se gli ultimi due sono a zero č un codice Card - Se gli ultimi tre sono a zero č un codice Tag</returns>
        public UInt64 GetNewCardNumberInRange(Enum.ManufacturerSystem ManufacturerSystem, int CardNumberRange_MinValue, int CardNumberRange_MaxValue)
        {
            // Random search: draws numbers in [Min, Max] and stops at the first one that has no
            // card under the given manufacturer system. It returns 0 when 1000 draws all hit used
            // numbers, or when anything throws.
            try
            {
                // Logs the manufacturer system and both range bounds at level 1 on every call.
                _bigLogger.Log(1, "GetNewCardNumberInRange: " + ManufacturerSystem.ToString() + " - " + CardNumberRange_MinValue.ToString() + " - " + CardNumberRange_MaxValue.ToString());

                // Random.Next(min, max) excludes max, so nmDec = Max + 1 makes Max itself
                // reachable. For example, the range 1..65535 draws from 1 through 65535. If Min is
                // greater than Max + 1, Next throws and the catch returns 0.
                Random rnd = new Random();
                bool exit = false;

                // This stays 0 only if no draw happens, and the exit test below never returns a
                // number that failed the check.
                UInt64 newCardNumber = 0;

                BIGCardDB cardDB;
                int count = 0;
                int nmDec = CardNumberRange_MaxValue + 1;
                // Draws are made with replacement, so a used number can be drawn again. A range
                // that is nearly full can use up all 1000 attempts even though free numbers
                // remain.
                while (!exit && count < 1000)
                {
                    newCardNumber = (UInt64)(rnd.Next(CardNumberRange_MinValue, nmDec));
                    // GetCardByCardNumberAndManufacturerSystem returns true when the number is
                    // already stored, so exit becomes true on the first unused number. The card it
                    // loads is not used.
                    exit = !GetCardByCardNumberAndManufacturerSystem(newCardNumber, ManufacturerSystem, out cardDB);
                    count++;
                }
                // After 1000 consecutive used numbers, 0 is returned in place of the last
                // candidate drawn.
                if (!exit) { return 0; }

                return newCardNumber;
            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, GetType().Name, "GetNewCardNumberInRange", ex.Message);
                // Every failure, including a failure to log, ends as 0. 0 is the value
                // GetNewCardNumber passes on for "no number".
                return 0;
            }
        }


        /// <summary>
        /// Metodo per generare un numero di tessera nell'intervallo specificato.
        /// </summary>
        /// <param name="ManufacturerSystem">Produttore dei codici / Sistema di interfacciamento</param>
        /// <param name="CardNumberRange_MinValue">Valore minimo dell'intervallo per la generazione del codice</param>
        /// <param name="CardNumberRange_MaxValue">Valore massimo dell'intervallo per la generazione del codice</param>
        /// <returns></returns>
        public UInt64 GetFirstCardNumberFreeInRange(Enum.ManufacturerSystem ManufacturerSystem, int CardNumberRange_MinValue, int CardNumberRange_MaxValue)
        {
            // Deterministic search that returns the lowest free number in [Min, Max] for one
            // manufacturer system. It looks at the smallest used number in the range and then at
            // the first used number whose successor is unused. It returns 0 when the range is full
            // or an error occurs.
            UInt64 newCardNumber = 0;

            try
            {
                // The MIN(CARD_NUMBER) result is read as text through GetScalarRequestValue and
                // parsed into value.
                int value;
                // Only cards of this manufacturer system within [Min, Max] are counted. Cards of
                // other systems may hold the same numbers.
                if (int.TryParse(GetScalarRequestValue("SELECT MIN([CARD_NUMBER]) FROM CARDS WHERE CARD_NUMBER>=" + CardNumberRange_MinValue.ToString() +
                                                                                                                            " AND CARD_NUMBER<=" + CardNumberRange_MaxValue.ToString() +
                                                                                                                            " AND MANUFACTURER_SYSTEM=" + ((int)ManufacturerSystem).ToString() + ";"), out value))
                {
                    // If the smallest used number is above Min, then Min is free. For example,
                    // with the range 999001..999500 and the smallest used number 999005, the
                    // result is 999001. Otherwise value equals Min, because the query excludes
                    // anything lower.
                    if(value> CardNumberRange_MinValue)
                    {
                        // Primo numero libero č il valore iniziale
                        newCardNumber = (UInt64)CardNumberRange_MinValue;
                    }
                    else
                    {
                        // Finds the lowest used number whose successor is unused. For example,
                        // with 999001 and 999002 taken, this gives 999003. The result may be
                        // MaxValue + 1, one past the range; the final check below rejects it.
                        if (!UInt64.TryParse(GetScalarRequestValue("SELECT TOP 1 t1.[CARD_NUMBER]+1 FROM CARDS t1 WHERE CARD_NUMBER>=" + CardNumberRange_MinValue.ToString()+
                                                                                                                            "AND CARD_NUMBER<=" + CardNumberRange_MaxValue.ToString()+
                                                                                                                            " AND MANUFACTURER_SYSTEM="+((int)ManufacturerSystem).ToString()+
                                                                                                                            " AND NOT EXISTS (SELECT * FROM CARDS t2 WHERE t2.CARD_NUMBER=t1.CARD_NUMBER + 1"+
                                                                                                                                                                " AND MANUFACTURER_SYSTEM=" + ((int)ManufacturerSystem).ToString() + ")" +
                                                                                                                            " ORDER BY t1.CARD_NUMBER;"), out newCardNumber))
                        {
                            // Prendo il campo min CARD_NUMBER --->Č il valore minimo dell'intervallo
                            newCardNumber = (UInt64)CardNumberRange_MinValue;
                        }
                    }
                }
                else
                {
                    // Prendo il campo min CARD_NUMBER --->Č il valore minimo dell'intervallo
                    newCardNumber = (UInt64)CardNumberRange_MinValue;
                }

                BIGCardDB cardDB;
                // Final guard: if the chosen number is outside the range or already taken for
                // this manufacturer, 0 is returned instead.
                if (newCardNumber > (UInt64)CardNumberRange_MaxValue || GetCardByCardNumberAndManufacturerSystem(newCardNumber, ManufacturerSystem, out cardDB))
                {
                    newCardNumber = 0;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a failed conversion of the scalar result, gives 0.
                _bigLogger.Log(99, GetType().Name, "GetFirstCardNumberFreeInRange", ex.Message);
                newCardNumber = 0;
            }

            // The result is either a number inside [Min, Max] that the final check found unused,
            // or 0.
            return newCardNumber;
        }

        /// <summary>
        /// Maps a manufacturer system and card type to a number range and a generation method, and
        /// returns the new number or 0. Main ranges are filled randomly. Lift and mother-card
        /// ranges of MelvetoEtik and HamptonBayUniversale are filled lowest-first. Blumotix and the
        /// home and keypad group get digit codes, or the call is repeated with another manufacturer
        /// system found in the plant.
        /// </summary>
        public UInt64 GetNewCardNumber(Enum.ManufacturerSystem ManufacturerSystem, Enum.CardType CardType)
        {
            // Logs every request at level 99, including the recursive calls made below.
            _bigLogger.Log(99, "GetNewCardNumber " + ManufacturerSystem.ToString() + " - " + CardType.ToString());

            UInt64 retVal = 0;

            try
            {
                // These defaults, 1..999999, remain in effect whenever an inner switch has no case
                // for the card type and the outer case still calls a generator.
                int CardNumberRange_MinValue = 1;
                int CardNumberRange_MaxValue = 999999;
                // Manufacturer systems not listed, and MelvetoEtik or HamptonBayUniversale with an
                // unlisted CardType, leave retVal at 0.
                switch (ManufacturerSystem)
                {
                    // Ave, Digit and Wiral share the range 1..65535, but each is checked under its
                    // own manufacturer system. The same number can therefore be issued once under
                    // each of them.
                    case Enum.ManufacturerSystem.Ave:
                    case Enum.ManufacturerSystem.Digit:
                    case Enum.ManufacturerSystem.Wiral:
                        CardNumberRange_MinValue = 1;
                        CardNumberRange_MaxValue = 65535;

                        retVal = GetNewCardNumberInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                        break;
                    // Card numbers are random in 1..999000. The other types get fixed blocks at
                    // the top of the range that are filled lowest-first: 999001..999500 holds 500
                    // numbers, each later block holds 100, and MotherCard (999901..999999) holds
                    // 99.
                    case Enum.ManufacturerSystem.MelvetoEtik:

                        switch (CardType)
                        {
                            case Enum.CardType.Card:
                                CardNumberRange_MinValue = 1;
                                CardNumberRange_MaxValue = 999000;

                                retVal = GetNewCardNumberInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInStandard:
                                CardNumberRange_MinValue = 999001;
                                CardNumberRange_MaxValue = 999500;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInSilenzioso:
                                CardNumberRange_MinValue = 999501;
                                CardNumberRange_MaxValue = 999600;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Lift_UserInLifoInStandard:
                                CardNumberRange_MinValue = 999601;
                                CardNumberRange_MaxValue = 999700;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInLifoInSilenzioso:
                                CardNumberRange_MinValue = 999701;
                                CardNumberRange_MaxValue = 999800;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_Custom:
                                CardNumberRange_MinValue = 999801;
                                CardNumberRange_MaxValue = 999900;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.MotherCard:
                                CardNumberRange_MinValue = 999901;
                                CardNumberRange_MaxValue = 999999;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            default:
                                break;
                        }

                        break;
                    case Enum.ManufacturerSystem.MelvetoEconomica:
                    case Enum.ManufacturerSystem.MelvetoEvolutaAvanzata6000:
                    case Enum.ManufacturerSystem.MelvetoEvolutaPiu:
                    case Enum.ManufacturerSystem.MelvetoStandard:
                    case Enum.ManufacturerSystem.MelvetoPlana:
                    case Enum.ManufacturerSystem.MelvetoLinea:

                        // Unlike MelvetoEtik, every type here is drawn randomly. Card uses
                        // 1..999000, UserInStandard 999001..999800 (800 numbers), UserInSilenzioso
                        // 999801..999900, and Custom 999901..999999.
                        switch (CardType)
                        {
                            case Enum.CardType.Card:
                                CardNumberRange_MinValue = 1;
                                CardNumberRange_MaxValue = 999000;
                                break;
                            case Enum.CardType.Card_Lift_UserInStandard:
                                CardNumberRange_MinValue = 999001;
                                CardNumberRange_MaxValue = 999800;
                                break;
                            case Enum.CardType.Card_Lift_UserInSilenzioso:
                                CardNumberRange_MinValue = 999801;
                                CardNumberRange_MaxValue = 999900;
                                break;
                            case Enum.CardType.Card_Lift_Custom:
                                CardNumberRange_MinValue = 999901;
                                CardNumberRange_MaxValue = 999999;
                                break;
                        }
                        // All Melveto line variants share one numbering space, checked and stored
                        // under MelvetoStandard. This keeps a number from being issued twice across
                        // those systems. A CardType not listed keeps the default 1..999999.
                        retVal = GetNewCardNumberInRange(Enum.ManufacturerSystem.MelvetoStandard, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                        break;
                    // No case handles CardType.Card here, so Card and any other unlisted type draw
                    // from the default 1..999999, which overlaps all four lift blocks.
                    case Enum.ManufacturerSystem.HamptonBayAntares:
                        switch (CardType)
                        {
                            case Enum.CardType.Card_Lift_UserInStandard:
                                CardNumberRange_MinValue = 1;
                                CardNumberRange_MaxValue = 999000;
                                break;
                            case Enum.CardType.Card_Lift_UserInSilenzioso:
                                CardNumberRange_MinValue = 999001;
                                CardNumberRange_MaxValue = 999800;
                                break;
                            case Enum.CardType.Lift_UserInLifoInStandard:
                                CardNumberRange_MinValue = 999801;
                                CardNumberRange_MaxValue = 999900;
                                break;
                            case Enum.CardType.Card_Lift_UserInLifoInSilenzioso:
                                CardNumberRange_MinValue = 999901;
                                CardNumberRange_MaxValue = 999999;
                                break;
                        }
                        retVal = GetNewCardNumberInRange(Enum.ManufacturerSystem.HamptonBayAntares, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                        break;
                    // Only three lift types have their own range. Card, UserInLifoInSilenzioso and
                    // the other types use the default 1..999999. Numbers are checked under
                    // MelvetoRemotabile2 alone.
                    case Enum.ManufacturerSystem.MelvetoRemotabile2:
                        switch (CardType)
                        {
                            case Enum.CardType.Card_Lift_UserInStandard:
                                CardNumberRange_MinValue = 1;
                                CardNumberRange_MaxValue = 999000;
                                break;
                            case Enum.CardType.Card_Lift_UserInSilenzioso:
                                CardNumberRange_MinValue = 999001;
                                CardNumberRange_MaxValue = 999800;
                                break;
                            case Enum.CardType.Lift_UserInLifoInStandard:
                                CardNumberRange_MinValue = 999801;
                                CardNumberRange_MaxValue = 999900;
                                break;
                        }
                        retVal = GetNewCardNumberInRange(Enum.ManufacturerSystem.MelvetoRemotabile2, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                        break;
                    // Uses the same block layout as MelvetoEtik: Card is random in 1..999000, and
                    // the lift and mother-card blocks above it are filled lowest-first. Numbers
                    // are checked under HamptonBayUniversale itself.
                    case Enum.ManufacturerSystem.HamptonBayUniversale:
                        switch (CardType)
                        {
                            case Enum.CardType.Card:
                                CardNumberRange_MinValue = 1;
                                CardNumberRange_MaxValue = 999000;
                                retVal = GetNewCardNumberInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInStandard:
                                CardNumberRange_MinValue = 999001;
                                CardNumberRange_MaxValue = 999500;
                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInSilenzioso:
                                CardNumberRange_MinValue = 999501;
                                CardNumberRange_MaxValue = 999600;
                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;

                            case Enum.CardType.Lift_UserInLifoInStandard:

                                CardNumberRange_MinValue = 999601;
                                CardNumberRange_MaxValue = 999700;
                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_UserInLifoInSilenzioso:
                                CardNumberRange_MinValue = 999701;
                                CardNumberRange_MaxValue = 999800;
                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.Card_Lift_Custom:
                                CardNumberRange_MinValue = 999801;
                                CardNumberRange_MaxValue = 999900;

                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                            case Enum.CardType.MotherCard:
                                CardNumberRange_MinValue = 999901;
                                CardNumberRange_MaxValue = 999999;
                                retVal = GetFirstCardNumberFreeInRange(ManufacturerSystem, CardNumberRange_MinValue, CardNumberRange_MaxValue);
                                break;
                        }
                        break;
                    // Builds a digit code by appending random entries of BLUMOTIX5_ALLOWEDNUMBERS
                    // until the text is at least lenghtCode characters long. It then checks the
                    // code against Blumotix cards and retries up to 1000 times.
                    case Enum.ManufacturerSystem.Blumotix:
                        try
                        {
                            bool exit = false;

                            UInt64 newCardNumber = 0;

                            // Indexes are drawn through NextSecureInt from a cryptographic
                            // generator rather than System.Random.
                            RandomNumberGenerator rndGenerator = RandomNumberGenerator.Create();

                            BIGCardDB cardDB_check;
                            int count = 0;
                            int allowedNumbersLowerBound = AccessControl.BLUMOTIX5_ALLOWEDNUMBERS.GetLowerBound(0);
                            // Adding 1 turns the inclusive upper bound into the exclusive maximum
                            // NextSecureInt expects, so every index of the table can be chosen.
                            int allowedNumbersUpperBound = AccessControl.BLUMOTIX5_ALLOWEDNUMBERS.GetUpperBound(0) + 1;
                            // The code length comes from the SETTINGS row named KeypadCodeLenght
                            // and is read on every call.
                            int lenghtCode = BIG.Static.DB.GetDatabaseParameterAsInt(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "KeypadCodeLenght", "VALUE", 6, true);

                            while (!exit && count < 1000)
                            {
                                string temp = "";
                                // Appending stops once the length reaches or passes lenghtCode, so
                                // the final length depends on the table entries.
                                while (temp.Length < lenghtCode)
                                {
                                    temp += BIG.Static.AccessControl.BLUMOTIX5_ALLOWEDNUMBERS[NextSecureInt(rndGenerator, allowedNumbersLowerBound , allowedNumbersUpperBound)];
                                }
                                // Parsing drops leading zeros, so a code that starts with zero is
                                // stored as a shorter number. Text that is not digits, or that is
                                // too large for UInt64, throws and the catch returns 0.
                                newCardNumber = Convert.ToUInt64(temp);
                                // Uniqueness is checked under Blumotix only.
                                exit = !GetCardByCardNumberAndManufacturerSystem(newCardNumber, ManufacturerSystem, out cardDB_check);
                                count++;
                            }
                            // Exhausting the 1000 attempts gives 0, matching the other generators.
                            if (!exit) { retVal = 0; } else { retVal = newCardNumber; }
                        }
                        catch (Exception ex)
                        {
                            // This inner catch keeps a Blumotix failure local and logs it under
                            // its own label before the outer switch exits.
                            _bigLogger.Log(99, GetType().Name, "GetNewCardNumber (Blumotix)", ex.Message);
                            retVal = 0;
                        }
                        break;
                    // These systems have no range of their own. The code looks at the
                    // access-control manufacturer systems present in the plant. It then either
                    // repeats the request with a single eligible system, uses the MelvetoStandard
                    // ranges, or generates a random keypad code.
                    case Enum.ManufacturerSystem.MelvetoHome:
                    case Enum.ManufacturerSystem.Csp:
                    case Enum.ManufacturerSystem.PantuttiHomeTouch:
                    case Enum.ManufacturerSystem.PantuttiHomeChannel:
                    case Enum.ManufacturerSystem.PantuttiHomeSpeak:
                    case Enum.ManufacturerSystem.PantuttiHomeVision:
                    case Enum.ManufacturerSystem.PantuttiHomePhone:
                    case Enum.ManufacturerSystem.GenericKeypad:
                    case Enum.ManufacturerSystem.Irox:

                        try
                        {
                            #region RIPRENDENDO LA FUNZIONE Originale di MelvetoAcces
                            // The list comes from AccessControl and describes the whole plant, not
                            // the card being numbered.
                            List<Enum.ManufacturerSystem> accessControlManufacturerInPlant = AccessControl.GetAccessControlManufacturerSystemInPlant();
                            _bigLogger.Log(99, "GetNewCardNumber accessControlManufacturerInPlant COUNT = " + accessControlManufacturerInPlant.Count().ToString());
                            // Removing the requested system stops the single-system case below
                            // from calling GetNewCardNumber with the same arguments again.
                            accessControlManufacturerInPlant = accessControlManufacturerInPlant.Where(manufacturer => manufacturer != ManufacturerSystem).ToList();

                            // For GenericKeypad, the systems that
                            // GetAccessManufacturerSystemByCardID would map to GenericKeypad are
                            // removed as well.
                            if (ManufacturerSystem == Enum.ManufacturerSystem.GenericKeypad)
                            {
                                accessControlManufacturerInPlant = accessControlManufacturerInPlant.Where(manufacturer => !BIG.Static.AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(manufacturer)).ToList();
                            }
                            _bigLogger.Log(99, "GetNewCardNumber accessControlManufacturerInPlant FILTERED COUNT = " + accessControlManufacturerInPlant.Count().ToString());

                            // For example, with the plant list [Irox, X], a request for Irox
                            // leaves [X]. If X is not in
                            // AccessControlManufacturerNoRangeForCardNumber, the call is repeated
                            // for X and X's ranges and checks apply.
                            if (accessControlManufacturerInPlant.Count == 1 && !BIG.Static.AccessControl.AccessControlManufacturerNoRangeForCardNumber.Contains(accessControlManufacturerInPlant[0]))// Melveto, Irox, ecc...
                            {
                                retVal = GetNewCardNumber(accessControlManufacturerInPlant[0], CardType);
                            }
                            else
                            {
                                // Reached when no single eligible manufacturer is found. If every
                                // remaining manufacturer is in the compatible set (this also holds
                                // when the list is empty), numbering falls back to the
                                // MelvetoStandard ranges. Otherwise a random keypad code is
                                // generated.
                                if (accessControlManufacturerInPlant.Where(m => !BIG.Static.AccessControl.CompatibleAccessManufacturerSystem.Contains(m)).ToList().Count() == 0) // (Melveto, Hampton, Antares, Universal) || (Melveto, Irox, Hampton, Universal)
                                {
                                    // The early return skips the rest of the branch; the outer
                                    // return would give the same value.
                                    retVal = GetNewCardNumber(Enum.ManufacturerSystem.MelvetoStandard, CardType);
                                    return retVal;
                                }
                                {
                                    // Builds a random code of at least lenghtCode characters from
                                    // BLUMOTIX10_ALLOWEDNUMBERS, with up to 1000 attempts.
                                    bool exit = false;

                                    UInt64 newCardNumber = 0;

                                    RandomNumberGenerator rndGenerator = RandomNumberGenerator.Create();

                                    BIGCardDB cardDB_check;
                                    int count = 0;
                                    // The lower bound is read so the first draw can skip it, and
                                    // the upper bound is read plus one for the exclusive maximum.
                                    int allowedNumbersLowerBound = AccessControl.BLUMOTIX10_ALLOWEDNUMBERS.GetLowerBound(0);
                                    int allowedNumbersUpperBound = AccessControl.BLUMOTIX10_ALLOWEDNUMBERS.GetUpperBound(0) + 1;
                                    int lenghtCode = BIG.Static.DB.GetDatabaseParameterAsInt(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "KeypadCodeLenght", "VALUE", 6, true);
                                    bool firstCard = true;
                                    while (!exit && count < 1000)
                                    {
                                        string temp = "";
                                        while (temp.Length < lenghtCode)
                                        {
                                            // While firstCard is true, the table's lowest index is
                                            // left out of the draw because the lower bound is
                                            // raised by one.
                                            if(firstCard)
                                            {
                                                temp += BIG.Static.AccessControl.BLUMOTIX10_ALLOWEDNUMBERS[NextSecureInt(rndGenerator, allowedNumbersLowerBound+1, allowedNumbersUpperBound)];
                                            }
                                            else
                                            {
                                                temp += BIG.Static.AccessControl.BLUMOTIX10_ALLOWEDNUMBERS[NextSecureInt(rndGenerator, allowedNumbersLowerBound, allowedNumbersUpperBound)];
                                            }
                                            firstCard = false;
                                        }
                                        // As in the Blumotix case, leading zeros vanish in the
                                        // conversion and text that does not parse throws into the
                                        // catch.
                                        newCardNumber = Convert.ToUInt64(temp);
                                        // Uniqueness is checked under the requested
                                        // ManufacturerSystem, not under the systems found in the
                                        // plant.
                                        exit = !GetCardByCardNumberAndManufacturerSystem(newCardNumber, ManufacturerSystem, out cardDB_check);
                                        count++;
                                    }
                                    if (!exit) { retVal = 0; } else { retVal = newCardNumber; }
                                }

                            }
                            #endregion

                        }
                        catch (Exception ex)
                        {
                            // The label text differs from the enum name, which matters when
                            // searching the logs.
                            _bigLogger.Log(99, GetType().Name, "GetNewCardNumber (GenerigKeypad)", ex.Message);
                            retVal = 0;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // This catches exceptions raised outside the inner try blocks, such as in the
                // range-only generator calls, and returns 0.
                _bigLogger.Log(99, GetType().Name, "GetNewCardNumber", ex.Message);
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Returns a uniformly distributed int in [minValue, maxValue) from a cryptographic
        /// generator, and returns minValue when the range is empty. Raw 32-bit values at or above
        /// the largest multiple of the range are rejected and redrawn, so the remainder does not
        /// favour small results.
        /// </summary>
        private static int NextSecureInt(RandomNumberGenerator generator, int minValue, int maxValue)
        {
            if (maxValue <= minValue) { return minValue; }

            // The subtraction is done in long so that a wide span such as negative to positive int
            // does not overflow before the cast to uint.
            uint range = (uint)((long)maxValue - minValue);
            // For example, with range 10: uint.MaxValue is 4294967295, its remainder modulo 10 is
            // 5, so limit is 4294967290. Values 0..4294967289 cover each remainder equally often.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                generator.GetBytes(buffer);
                // Four random bytes form one unsigned 32-bit candidate.
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);

            // Adding in long keeps minValue plus the offset from overflowing, and the sum is
            // always below maxValue, so it fits in int.
            return (int)(minValue + (long)(value % range));
        }

        /// <summary>
        /// Card-type numbering here always uses the MelvetoEtik ranges.
        /// </summary>
        public UInt64 GetNewCardNumberByCardType(Enum.CardType CardType)
        {
            // Card gets a random number in 1..999000, and the lift and mother-card types get the
            // lowest free number in their blocks. A type MelvetoEtik does not handle returns 0.
            return GetNewCardNumber(Enum.ManufacturerSystem.MelvetoEtik, CardType);
        }


        /// <summary>
        /// Loads the ID and DESCRIPTION of every valid template card, sorted by description, and
        /// converts each row with TemplateCardData. Returns true only when at least one row was
        /// read. The out list is never null.
        /// </summary>
        public bool GetTemplateCards(out List<BIGTemplateCard> TemplateCards)
        {
            bool fGetTemplateCards = false;

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader rowReader = null;

            // Assigning the list before the try sets the out parameter on every path, including
            // the exception path.
            TemplateCards = new List<BIGTemplateCard>();
            try
            {
                TemplateCards.Clear();

                // Prepare the SQLCommand object...
                SqlCommand sqlCmd = new SqlCommand();
                sqlCon.ConnectionString = _connectionString;
                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();

                // Only cards flagged IS_TEMPLATE=1 and VALID=1 are listed.
                sqlCmd.CommandText = "SELECT ID, DESCRIPTION FROM CARDS WHERE IS_TEMPLATE=1 AND VALID = 1 ORDER BY DESCRIPTION;";

                rowReader = sqlCmd.ExecuteReader();

                // Procediamo con la lettura...
                if (rowReader.HasRows)
                {
                    while (rowReader.Read())
                    {
                        // The reader is passed by ref, and TemplateCardData reads the current row.
                        TemplateCards.Add(TemplateCardData(ref rowReader));
                    }
                    fGetTemplateCards = true;
                }
                else
                {
                    // An empty result gives false with an empty list, which is the same return
                    // value as an error.
                    fGetTemplateCards = false;
                }

                // Closing here releases the connection before the finally block runs. The checks
                // in finally keep a second Close from happening on these objects.
                if (rowReader != null) { rowReader.Close(); }
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) { sqlCon.Close(); }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetTemplateCards, exception: ", ex.Message);
                }
                // After an exception, the list may already hold the rows read before the failure,
                // even though false is returned.
                fGetTemplateCards = false;
            }
            finally
            {
                if (rowReader != null && rowReader.IsClosed == false) { rowReader.Close(); }
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) { sqlCon.Close(); }
            }

            return (fGetTemplateCards);
        }

        /// <summary>
        /// Lists cards joined to their customer staff record. A null or empty Where returns every
        /// card. Otherwise the text is appended verbatim after WHERE.
        /// </summary>
        public bool GetCardsByWhereClause(string Where, out List<BIGCardDB> Cards)
        {
            if (Where != null && Where.Length > 0)
            {
                // The LEFT JOIN keeps cards that have no staff record. The NAME and SURNAME
                // aliases give the staff columns their own names next to CARDS columns in SELECT
                // *.
                return (GetCardsByQuery("SELECT *, CUSTOMERS_STAFF.NAME AS CARD_CUSTOMER_STAFF_NAME, CUSTOMERS_STAFF.SURNAME AS CARD_CUSTOMER_STAFF_SURNAME" +
                                        " FROM CARDS LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER WHERE " + Where + ";", out Cards));
            }

            return (GetCardsByQuery("SELECT *, CUSTOMERS_STAFF.NAME AS CARD_CUSTOMER_STAFF_NAME, CUSTOMERS_STAFF.SURNAME AS CARD_CUSTOMER_STAFF_SURNAME" +
                                    " FROM CARDS" +
                                    " LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER;", out Cards));
        }

        /// <summary>
        /// Looks up a valid card by number and manufacturer system. When the exact system has no
        /// match, the search widens to related systems. Returns true with the first match, or false
        /// with CardDetails set to null.
        /// </summary>
        public bool GetCardDetailsByCardNumber(int CardNumber, Static.Enum.ManufacturerSystem ManufacturerSystem, out BIGCardDetail CardDetails)
        {
            List<BIGCardDetail> cardDetails;
            // The card number and the enum's integer value are written into the clause that
            // GetCardsDetailsByWhereClause receives.
            bool ret = GetCardsDetailsByWhereClause("CARDS.CARD_NUMBER=" + CardNumber.ToString() + " AND CARDS.MANUFACTURER_SYSTEM=" + ((int)ManufacturerSystem).ToString()+" AND CARDS.VALID = 1", out cardDetails);

            // Only the first returned element is used when several valid cards share the number.
            if (ret) { CardDetails = cardDetails[0]; }
            else
            {
                // đ un caso di compatibilitā con il sistema che sostituisce il sistema indicato.
                if (AccessControl.CompatibleAccessManufacturerSystemMifare.Contains(ManufacturerSystem))
                {
                    // This fallback query uses the same VALID = 1 filter as the others.
                    ret = GetCardsDetailsByWhereClause("CARDS.CARD_NUMBER=" + CardNumber.ToString() + " AND CARDS.MANUFACTURER_SYSTEM IN (" + ((int)Enum.ManufacturerSystem.MelvetoEtik).ToString() + "," + ((int)Enum.ManufacturerSystem.PantuttiHomeVision).ToString() + ")" + " AND CARDS.VALID = 1", out cardDetails);
                    // Mifare-compatible systems fall back to cards stored under MelvetoEtik or
                    // PantuttiHomeVision.
                    if (ret) { CardDetails = cardDetails[0]; }
                    else { CardDetails = null; }
                }
                else if (ManufacturerSystem == Enum.ManufacturerSystem.MelvetoStandard ||
                        ManufacturerSystem == Enum.ManufacturerSystem.MelvetoPlana ||
                        ManufacturerSystem == Enum.ManufacturerSystem.MelvetoEvolutaAvanzata6000 ||
                        ManufacturerSystem == Enum.ManufacturerSystem.MelvetoEvolutaPiu ||
                        ManufacturerSystem == Enum.ManufacturerSystem.MelvetoEconomica)
                {
                    // The Melveto line variants share one number space, so a card stored under any
                    // of them matches.
                    ret = GetCardsDetailsByWhereClause("CARDS.CARD_NUMBER=" + CardNumber.ToString() + " AND CARDS.MANUFACTURER_SYSTEM IN (" +
                                        ((int)Enum.ManufacturerSystem.MelvetoStandard).ToString() + "," +
                                        ((int)Enum.ManufacturerSystem.MelvetoPlana).ToString() + "," +
                                        ((int)Enum.ManufacturerSystem.MelvetoEvolutaAvanzata6000).ToString() + "," +
                                        ((int)Enum.ManufacturerSystem.MelvetoEvolutaPiu).ToString() + "," +
                                        ((int)Enum.ManufacturerSystem.MelvetoEconomica).ToString() + ")"+
                                        " AND CARDS.VALID = 1", out cardDetails);
                    // A card found under any of the listed Melveto variants is returned even if
                    // its stored system differs from the requested one.
                    if (ret) { CardDetails = cardDetails[0]; }
                    else { CardDetails = null; }
                }
                else { CardDetails = null; }
            }
            // ret reflects the last query made: the exact match, or the fallback when the exact
            // match failed.
            return ret;
        }

    }
}
