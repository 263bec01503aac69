/*
 * Programs and reads access-control cards through a BIG Server gateway, using the database for
 * card, plant, customer, timeslot and environment data. WriteCardWithGateway checks that the
 * gateway is connected and loads the card. For the WCP system it writes key A and then the card
 * data; for the CISA system it writes one payload of rooms, holder name, permissions and time
 * profile. Each write goes through bigSrv3.WriteWaiting, and the returned card UID is saved on the
 * card record. ReadCardWithGateway starts a device read with ReadWaiting, then polls the cached
 * gateway address through Address2Address until a value newer than the one seen before the read
 * appears, decodes it, finds the owner and builds a localized summary. The two private helpers
 * copy a MAC device record into a BIGTransponderMAC and send it a read-card command;
 * CheckCardPresence also polls the address for an answer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Serialization;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;

using static BIG.Static.AccessControl;
using Enum = System.Enum;
using Task = System.Threading.Tasks.Task;
using Priority = BIGServer3.Priority;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Programmazione tessere
        /// <param name="bigSrv3"> Gateway BIG Server</param>
        /// <param name="InstanceGUIDGateway">Instance ID Gateway</param>
        /// <param name="ManufacturerSystemCardProgrammer">Programmatore TDE </param>
        /// <param name="CardID">ID Tessera (CARDS)</param>
        /// <param name="MACID">ID MAC (CARDS)</param>
        public CardWriteResult WriteCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string InstanceGUIDGateway, ManufacturerSystem ManufacturerSystemCardProgrammer, int CardID, int MACID, out string ErrorMessage)
        {
            if (_bigLogger != null) _bigLogger.Log(1, "WriteCardWithGateway: InstanceGUIDGateway " + InstanceGUIDGateway + ",ManufacturerSystemCardProgrammer " + ManufacturerSystemCardProgrammer + ", CardID " + CardID);

            //30104 - created for writing cards directly from Edit Customer Staff
            CardWriteResult retVal = CardWriteResult.cwErrorGeneric;
            // Starts empty so callers always get a non-null message; the default switch case and
            // the exception path never assign it, so there it is either empty or the last value
            // set before the throw.
            ErrorMessage = "";

            // Any exception below, including a failed number conversion or a null reply, is caught
            // at the end and returned as cwErrorUnknown instead of being thrown to the caller.
            try
            {
                BIGGatewayDB gateway = null;
                // The || short-circuits, so gateway.Status is read only when the lookup succeeded;
                // an unknown GUID and a gateway not in gsConnected both return
                // cwErrorCardProgrammerDisconnected at once.
                if (!GetGatewayByInstanceGUID(InstanceGUIDGateway, out gateway) || gateway.Status != GatewayStatus.gsConnected)
                {
                    retVal = CardWriteResult.cwErrorCardProgrammerDisconnected;
                    ErrorMessage = "Device not connected";
                    return retVal;
                }

                string DataWCP = "";
                BIGCardDB card = null;

                long TID = 0;
                bool res;
                string Address = "";
                object ValueReaded = "";
                string PlantCode = "";
                bool MoreThanOnePlants = false;

                // Only msWCP and msCISA lead to a write; any other programmer system falls to the
                // default case.
                switch (ManufacturerSystemCardProgrammer)
                {
                    case ManufacturerSystem.msWCP:
                    {
                        if (_bigLogger != null) _bigLogger.Log(1, "Writing card WCP");
                        // A false return and a true return with MoreThanOnePlants set are rejected
                        // with the same result and log line; only a true return with the flag
                        // clear goes on, with PlantCode then used as the card's plant code.
                        if (!CheckPlantCode(CardID, out PlantCode, out MoreThanOnePlants))
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "More than one plan code found");
                            retVal = CardWriteResult.cwErrorMoreThanOnePlantCodeFound;
                            ErrorMessage = retVal.ToString();
                            return retVal;
                        }

                        if (MoreThanOnePlants)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "More than one plan code found");
                            retVal = CardWriteResult.cwErrorMoreThanOnePlantCodeFound;
                            ErrorMessage = retVal.ToString();
                            return retVal;
                        }

                        // The card record is loaded before the compatibility check because its own
                        // ManufacturerSystem is compared with the programmer's; a missing card
                        // gives cwErrorCardNotFound.
                        if (GetCardByIDCard(CardID, out card))
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "Get card " + CardID + " with manufacturer system " + card.ManufacturerSystem + "; write using card programmer " + ManufacturerSystemCardProgrammer);
                            if (AccessControl.ManufacturerSystemsCompatible(card.ManufacturerSystem, ManufacturerSystemCardProgrammer))
                            {
                                // 1) get! Key A (low + mid + top) from settings
                                string CardAccessControlUpperKeyA = "AAAA";
                                string CardAccessControlMidKeyA = "AAAA";
                                string CardAccessControlLowerKeyA = "AAAA";
                                List<BIGSetting> bigsettings;
                                // Each key part keeps its default unless the settings lookup
                                // succeeds; the name is passed already quoted, only the first
                                // returned setting is used, and its Value must convert to Int32 or
                                // the exception path is taken.
                                if (GetSettingsByNames("'CardAccessControlUpperKeyA'", -1, out bigsettings))
                                    CardAccessControlUpperKeyA = Conversion.IntToHexString(Convert.ToInt32(bigsettings[0].Value), 4);
                                if (GetSettingsByNames("'CardAccessControlMidKeyA'", -1, out bigsettings))
                                    CardAccessControlMidKeyA = Conversion.IntToHexString(Convert.ToInt32(bigsettings[0].Value), 4);
                                if (GetSettingsByNames("'CardAccessControlLowerKeyA'", -1, out bigsettings))
                                    CardAccessControlLowerKeyA = Conversion.IntToHexString(Convert.ToInt32(bigsettings[0].Value), 4);

                                // 2) write Key A on the Card programmer
                                Address = "AC_KEYA";
                                // The three parts are joined lower, mid, upper, the reverse of the
                                // order they were read above; each part was formatted by
                                // IntToHexString with a width of 4.
                                DataWCP = CardAccessControlLowerKeyA + CardAccessControlMidKeyA + CardAccessControlUpperKeyA;

                                if (_bigLogger != null) _bigLogger.Log(1, "Writing key A");
                                // Key A must be accepted before any card data is sent; if this
                                // write returns false, nothing else is written and the gateway
                                // reply becomes the error message with cwErrorUnknown.
                                res = bigSrv3.WriteWaiting(InstanceGUIDGateway, Address, DataWCP, out TID, "", "", "", false, Priority.prHigh, BIGServer3.WriteCase.wcWrite, DEFAULT_REFRESH_DELAY, out ValueReaded);
                                if (_bigLogger != null) _bigLogger.Log(1, "Writing key A success " + res);
                                if (res)
                                {
                                    // 3) write Plant Code + Card Number on the Card programmer
                                    if (_bigLogger != null) _bigLogger.Log(1, "Writing card plantCode1:" + PlantCode + ", card.CardNumber:" + card.CardNumber + ", card.CardType " + card.CardType);
                                    // The plant code text must parse as Int32. The expiration date
                                    // is fixed at 2000-01-01, the exact date ReadCardWithGateway
                                    // treats as "no expiration", so a card written here is later
                                    // shown without an expiry line.
                                    DataWCP = MakeCardDataWCP(Convert.ToInt32(PlantCode), card.CardNumber, card.CardType, new DateTime(2000, 1, 1, 0, 0, 0));
                                    if (_bigLogger != null) _bigLogger.Log(1, "Writing card with value : " + DataWCP);
                                    Address = "AC_CARDDATA";

                                    // AC_CARDDATA is the same address the WCP read branch polls;
                                    // on success the reply text carries the UID of the card just
                                    // programmed.
                                    res = bigSrv3.WriteWaiting(InstanceGUIDGateway, Address, DataWCP, out TID, "", "", "", false, Priority.prHigh, BIGServer3.WriteCase.wcWrite, DEFAULT_REFRESH_DELAY, out ValueReaded);
                                    // This runs only when the write succeeded and the gateway
                                    // returned reply text.
                                    if (res && ValueReaded.ToString() != "")
                                    {
                                        // Strips the reply wrapper, so
                                        // "<ParametersRoot>CURRENT_CARD_UID:04A1B2C3</ParametersRoot>"
                                        // becomes "04A1B2C3"; a reply in any other shape is stored
                                        // with whatever text is left after the two replacements.
                                        string CardUID = ValueReaded.ToString().Replace("<ParametersRoot>CURRENT_CARD_UID:", "").Replace("</ParametersRoot>", "");
                                        card.UpdateCardUID("BIGQuery_UPDATECARDUID", CardUID);
                                        // Clears CARDUID on every other card row whose value
                                        // equals card.CardUID as the object holds it after
                                        // UpdateCardUID; ID <> card.ID keeps this card's row,
                                        // doubling the quotes keeps the value inside the SQL
                                        // literal, and a null CardUID is matched as an empty
                                        // string.
                                        ExecuteNonQueryRequest("UPDATE CARDS SET [CARDUID]='' WHERE [CARDUID]='" + (card.CardUID ?? "").Replace("'", "''") + "' AND ID <> " + card.ID, 30);
                                    }

                                    // The result depends only on the write flag; a successful
                                    // write with an empty reply is still cwOK, but then no UID is
                                    // stored.
                                    if (res)
                                    {
                                        retVal = CardWriteResult.cwOK;
                                    }
                                    else
                                    {
                                        retVal = CardWriteResult.cwErrorUnknown;
                                        ErrorMessage = ValueReaded.ToString();
                                    }
                                }
                                else
                                {
                                    retVal = CardWriteResult.cwErrorUnknown;
                                    ErrorMessage = ValueReaded.ToString(); ;
                                }
                            }
                            else
                            {
                                retVal = CardWriteResult.cwErrorIncompatibleCardProgrammerManufacturerSystem;
                                ErrorMessage = retVal.ToString()
                                    ;
                            }
                        }
                        else
                        {
                            retVal = CardWriteResult.cwErrorCardNotFound;
                            ErrorMessage = retVal.ToString();
                        }

                        break;
                    }

                    // The CISA branch has no plant-code check and no key A step; it builds one
                    // payload from the card, its time profile, its rooms and its holder.
                    case ManufacturerSystem.msCISA:
                    {
                        if (GetCardByIDCard(CardID, out card))
                        {
                            if (AccessControl.ManufacturerSystemsCompatible(card.ManufacturerSystem, ManufacturerSystemCardProgrammer))
                            {
                                // Each permission flag is set by a text search of CISAOptions for
                                // the enum member's integer value written as a decimal string.
                                bool bPH = card.CISAOptions.Contains(Convert.ToString((int)global::BIG.Static.Enum.CISAPermissions.PH));
                                bool bW = card.CISAOptions.Contains(Convert.ToString((int)global::BIG.Static.Enum.CISAPermissions.W));
                                bool bREFEL = card.CISAOptions.Contains(Convert.ToString((int)global::BIG.Static.Enum.CISAPermissions.REFEL));

                                string vTPPW = "";
                                // An IDMACGroup of 1 or less uses a built-in profile: seven day
                                // flags all set, then two start/end ranges from 00:00 to 23:45,
                                // separated by %.
                                if (card.IDMACGroup <= 1)
                                {
                                    // Default TP
                                    vTPPW = "1111111%00:00%23:45%00:00%23:45";
                                }
                                else
                                {
                                    BIGTimeSlotDB ts;
                                    // Otherwise IDMACGroup is used as a timeslot ID and only the
                                    // first slot, index 0, is used. For example, Monday to Friday
                                    // active with ranges 8:30–12:00 and 14:00–18:00 gives
                                    // "1111100%8:30%12:0%14:0%18:0**", because hours and minutes
                                    // are joined as plain integers with no zero padding. If the
                                    // lookup fails, vTPPW stays "".
                                    if (GetTimeSlotByID(card.IDMACGroup, out ts))
                                    {
                                        vTPPW = Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnMonday).ToString() +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnTuesday) +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnWednesday) +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnThursday) +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnFriday) +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnSaturday) +
                                                Convert.ToInt32(ts.GetTimeSlots1(0).ActiveOnSunday)
                                                + "%" +
                                                ts.GetTimeSlots1(0).StartTime.Hour + ":" +
                                                ts.GetTimeSlots1(0).StartTime.Minute + "%" +
                                                ts.GetTimeSlots1(0).EndTime.Hour + ":" +
                                                ts.GetTimeSlots1(0).EndTime.Minute + "%" +
                                                ts.GetTimeSlots1(0).StartTime2.Hour + ":" +
                                                ts.GetTimeSlots1(0).StartTime2.Minute + "%" +
                                                ts.GetTimeSlots1(0).EndTime2.Hour + ":" +
                                                ts.GetTimeSlots1(0).EndTime2.Minute + "**";
                                    }
                                }

                                string vRoom = "";
                                List<BIGCardEnvironmentDB> ocards;
                                BIGEnvironmentDB oenv;
                                //100121 Building
                                string wherecard = "ID_CARD = " + card.ID + " AND ID_ENVIRONMENT IN (SELECT DISTINCT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT = " + Convert.ToInt32(EnvironmentType.etBuilding) + ") AND VALID = 1";
                                if (GetCardEnvironmentByWhereClause(wherecard, out ocards) && GetEnvironmentByID(ocards[0].IDEnvironment, out oenv))
                                    vRoom = oenv.CustomDescription;

                                List<string> SecondVRoom = new List<string>();
                                // Builds the list of rooms for the card from every valid
                                // card-environment link whose environment can be loaded; the
                                // filtering and the choice of text depend on the environment type
                                // and the card type.
                                if (GetCardEnvironmentByIDCard(card.ID, out ocards))
                                {
                                    for (int i = 0; i < ocards.Count; i++)
                                    {
                                        if (ocards[i].IsValid && GetEnvironmentByID(ocards[i].IDEnvironment, out oenv))
                                        {
                                            // 20051 - Controllo che la stanza sia associata a CISA o meno e in caso contrario la escludo dalla lista
                                            if (oenv.TypeEnvironment != EnvironmentType.etElevator)
                                            {
                                                // Elevators skip these checks; any type other than
                                                // room is dropped, and a room is kept only when
                                                // GetDevicesByManufacturerSystemAndWhere returns
                                                // true for CISA devices linked to it through
                                                // ENVIRONMENT_DEVICES.
                                                if (oenv.TypeEnvironment != EnvironmentType.etRoom)
                                                    continue;

                                                List<BIGDeviceDB> devices;
                                                if (!GetDevicesByManufacturerSystemAndWhere(ManufacturerSystem.msCISA, " DEVICES.ID IN (SELECT ID_dEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT = " + oenv.ID + ")", out devices))
                                                    continue;
                                            }

                                            // For example, with one kept elevator "Lift A" and one
                                            // kept room numbered "101", a technician card gets
                                            // both NRoom values, while any other card type gets
                                            // only "Lift A"; rooms add nothing for non-technician
                                            // cards.
                                            if (oenv.TypeEnvironment == EnvironmentType.etElevator && card.CardType != CardType.ctTechnician)
                                                SecondVRoom.Add(oenv.CustomDescription);
                                            else if (card.CardType == CardType.ctTechnician)
                                            {
                                                SecondVRoom.Add(oenv.NRoom);
                                            }
                                        }
                                    }
                                }

                                // There must be a building or at least one listed environment;
                                // with neither, nothing is written and cwErrorCISADataNotValid is
                                // returned.
                                if (vRoom != "" || SecondVRoom.Count > 0)
                                {
                                    // write CISA
                                    BIGCustomerStaffDB customerstaff;
                                    // The holder is looked up by card.IDCustomer, and the holder
                                    // name is written as surname, a space, then name.
                                    if (GetCustomerStaffByID(card.IDCustomer, out customerstaff, true))
                                    {
                                        // The first argument turns a bool into a CardType: a
                                        // technician card gives 0 and any other card type gives 1.
                                        // Validity dates, permission flags, copy count and the
                                        // time profile come from the values built above.
                                        DataWCP = MakeCardDataCISAWCP((CardType)Convert.ToInt32(card.CardType != CardType.ctTechnician), card.ValidFromDate, card.ExpirationDate, SecondVRoom, vRoom, customerstaff.Surname + " " + customerstaff.Name, bPH, bW, bREFEL, card.CISANCopy, vTPPW);
                                        if (_bigLogger != null) _bigLogger.Log(1, "DataToWrite : " + DataWCP);
                                        Address = "AC_CARDDATA_CISA";
                                        // AC_CARDDATA_CISA is the same address the CISA read
                                        // branch polls.
                                        res = bigSrv3.WriteWaiting(InstanceGUIDGateway, Address, DataWCP, out TID, "", "", "", false, Priority.prHigh, BIGServer3.WriteCase.wcWrite, DEFAULT_REFRESH_DELAY, out ValueReaded);
                                        if (res)
                                        {
                                            // BusWritten is set and the UID saved only when the
                                            // reply has text. Unlike the WCP branch, no other
                                            // card's CARDUID is cleared here; the result is cwOK
                                            // either way once the write flag is true.
                                            if (ValueReaded.ToString() != "")
                                            {
                                                string CardUID = ValueReaded.ToString().Replace("<ParametersRoot>CURRENT_CARD_UID:", "").Replace("</ParametersRoot>", "");
                                                card.BusWritten = true;
                                                card.UpdateCardUID("BIGQuery_UPDATECARDUID", CardUID);
                                            }

                                            retVal = CardWriteResult.cwOK;
                                        }
                                        else
                                        {
                                            retVal = CardWriteResult.cwErrorUnknown;
                                            ErrorMessage = ValueReaded.ToString();
                                        }
                                    }
                                    else
                                    {
                                        retVal = CardWriteResult.cwErrorUnknown;
                                        ErrorMessage = "No customer found!";
                                    }
                                }
                                else
                                {
                                    retVal = CardWriteResult.cwErrorCISADataNotValid;
                                    ErrorMessage = "No CISA data to write on the card";
                                }
                            }
                            else
                            {
                                retVal = CardWriteResult.cwErrorIncompatibleCardProgrammerManufacturerSystem;
                                ErrorMessage = retVal.ToString();
                            }
                        }
                        else
                        {
                            retVal = CardWriteResult.cwErrorCardNotFound;
                            ErrorMessage = retVal.ToString();
                        }

                        break;
                    }

                    default:
                    {
                        // The error message is left empty for an unsupported programmer system.
                        retVal = CardWriteResult.cwErrorCardProgrammerDisconnected;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log call names WriteCard; only the exception message is logged, not its
                // stack trace.
                retVal = CardWriteResult.cwErrorUnknown;

                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "WriteCard, exception: ", ex.Message);
            }

            return retVal;
        }// WriteCardWithGateway
        #endregion

        #region Lettura Tessere

        /// <summary>
        /// Sends a read-card command to a MAC device and then checks the device's watched address
        /// to decide whether a card is present. The transponder is passed by ref, so the fields set
        /// below stay visible to the caller. Any exception, such as a timestamp that cannot be
        /// parsed, returns the starting cwErrorUnknown.
        /// </summary>
        private CardWriteResult CheckCardPresence(ref BIGServer3.BIGServer bigSrv3, string InstanceGUIDGateway, BIGDeviceDB MAC, ref BIGTransponderMAC MACTransponder)
        {
            CardWriteResult retVal = CardWriteResult.cwErrorUnknown;

            try
            {
                // Copies the device record into the transponder before the command string is
                // built, because GetStringForReadCard reads these values.
                MACTransponder.ACC1_Address = MAC.AccessCode;
                MACTransponder.ACC14_Address = MAC.GuestData;
                MACTransponder.IsTacteo = (MAC.ManufacturerSystem == ManufacturerSystem.msTacteo);
                MACTransponder.PhysicalAddress = MAC.PhysicalAddress;

                string UGID_MAC;
                MAC_Response Response;
                string Address;
                // Returns the command text and, through the out values, the target UGID, the
                // expected response and the gateway address whose value is then watched.
                string val = MACTransponder.GetStringForReadCard(out UGID_MAC, out Response, out Address);

                if (_bigLogger != null)
                    _bigLogger.Log(1, "Send value to read card on " + UGID_MAC + " value:" + val);

                // The send result is ignored here; presence is decided only from the address value
                // read afterwards.
                SendCommandToMac(ref bigSrv3, ref MACTransponder, InstanceGUIDGateway, UGID_MAC, val, Response, Address, true);

                BIGCustomInterfaceAddress MacAddressReaded;

                DateTime LastValueTimestampAppoggio;
                TimeSpan TSTimeStamp;
                int index = 0;
                // Polls up to 20 times, 100 ms apart, which is about 2 seconds, parsing the
                // timestamp with the Italian culture; the loop ends early only when the current
                // time minus that timestamp comes to exactly zero seconds.
                do
                {
                    MacAddressReaded = Address2Address(InstanceGUIDGateway, Address, "IT");
                    LastValueTimestampAppoggio = System.Convert.ToDateTime(MacAddressReaded.LastValueTimestamp, BIG.Static.BIG.ITCultureInfo());
                    index++;
                    System.Threading.Thread.Sleep(100);
                    TSTimeStamp = DateTime.Now - LastValueTimestampAppoggio;
                } while ((Math.Abs(TSTimeStamp.TotalSeconds) > 0) && index < 20);

                // Presence is decided by the prefix of the last value after polling ends; any
                // other value gives cwErrorCardProgrammerNoCardDetected.
                if (MacAddressReaded.LastValue.StartsWith("D9"))
                {
                    retVal = CardWriteResult.cwOK;
                }
                else
                {
                    retVal = CardWriteResult.cwErrorCardProgrammerNoCardDetected;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "ReadCardWithMacByKNX, exception: ", ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Prepares the transponder and sends the read command exactly as CheckCardPresence does,
        /// but never polls: the result is only whether SendCommandToMac returned true, or
        /// cwErrorMACWriteCommandFailed when it did not.
        /// </summary>
        private CardWriteResult ReadCardWithMacByKNX(ref BIGServer3.BIGServer bigSrv3, string InstanceGUIDGateway, BIGDeviceDB MAC, ref BIGTransponderMAC MACTransponder)
        {
            CardWriteResult retVal = CardWriteResult.cwErrorUnknown;

            try
            {
                MACTransponder.ACC1_Address = MAC.AccessCode;
                MACTransponder.ACC14_Address = MAC.GuestData;
                MACTransponder.IsTacteo = (MAC.ManufacturerSystem == ManufacturerSystem.msTacteo);
                MACTransponder.PhysicalAddress = MAC.PhysicalAddress;

                string UGID_MAC;
                MAC_Response Response;
                string Address;
                string val = MACTransponder.GetStringForReadCard(out UGID_MAC, out Response, out Address);

                if (_bigLogger != null)
                    _bigLogger.Log(1, "Send value to read card on " + UGID_MAC + " value:" + val);

                if (SendCommandToMac(ref bigSrv3, ref MACTransponder, InstanceGUIDGateway, UGID_MAC, val, Response, Address, true))
                {
                    retVal = CardWriteResult.cwOK;
                }
                else
                {
                    retVal = CardWriteResult.cwErrorMACWriteCommandFailed;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "ReadCardWithMacByKNX, exception: ", ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Reads the card currently on the programmer. On success, InfoReaded holds a multi-line
        /// summary in Italian or English, and IDCard holds the matching CARDS ID, or 0 when no
        /// match is found. IDMAC is not read by this method.
        /// </summary>
        public CardWriteResult ReadCardWithGateway(ref BIGServer3.BIGServer bigSrv3, string Language, string InstanceGUIDGateway, ManufacturerSystem ManufacturerSystemCardProgrammer, int IDMAC, out string ErrorMessage, out string InfoReaded, out int IDCard)
        {
            if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: InstanceGUIDGateway " + InstanceGUIDGateway + ",ManufacturerSystemCardProgrammer " + ManufacturerSystemCardProgrammer);

            // Starts at cwOK; only a disconnected gateway, msNone, a failed ReadWaiting or an
            // exception change it to an error.
            CardWriteResult retVal = CardWriteResult.cwOK;

            ErrorMessage = "";
            InfoReaded = "";
            IDCard = 0;
            // Answer holds the timestamp of the address value seen before the read, used to tell a
            // fresh value from an old one; it stays MinValue when that timestamp cannot be parsed.
            DateTime Answer = DateTime.MinValue;
            BIGCardDetail CardDetails = null;
            // These defaults appear in the summary whenever no matching card or owner is found.
            string CustomerDetails = "Unknown";
            string CardUID = "---";
            UInt64 CardNumber = 0;

            try
            {
                long TID = 0;
                string Address = "";
                object ValueReaded = "";

                BIGGatewayDB gateway = null;
                if (!GetGatewayByInstanceGUID(InstanceGUIDGateway, out gateway) || gateway.Status != GatewayStatus.gsConnected)
                {
                    retVal = CardWriteResult.cwErrorCardProgrammerDisconnected;
                    ErrorMessage = "Device not connected";
                    return retVal;
                }

                // Both branches reset this and AddressReaded before use, because the polling task
                // writes to them from another thread.
                DateTime LastValueTimestampPreRead = DateTime.Now;
                BIGCustomInterfaceAddress AddressReaded = null;


                switch (ManufacturerSystemCardProgrammer)
                {
                    case ManufacturerSystem.msNone:
                    {
                        retVal = CardWriteResult.cwErrorCardProgrammerDisconnected;
                        break;
                    }

                    case ManufacturerSystem.msWCP:
                    {
                        LastValueTimestampPreRead = DateTime.MinValue;
                        AddressReaded = null;

                        if (_bigLogger != null) _bigLogger.Log(1, "Reading card WCP");
                        if (ManufacturerSystemCardProgrammer == ManufacturerSystem.msWCP)
                            Address = "AC_CARDDATA";
                        else
                            Address = "AC_CARDDATA_ABB";

                        // Takes a snapshot of the address before reading; its timestamp is the
                        // reference point, and the log line keeps the old value for comparison.
                        AddressReaded = Address2Address(InstanceGUIDGateway, Address, Language);
                        if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: ReadWaiting info pre read: " + AddressReaded.LastValueTimestamp + " - " + AddressReaded.LastValue);

                        try
                        {
                            // A parse failure is ignored on purpose: Answer then stays
                            // DateTime.MinValue, so any non-empty value found while polling counts
                            // as new.
                            Answer = System.Convert.ToDateTime(AddressReaded.LastValueTimestamp, BIG.Static.BIG.ITCultureInfo());
                        }
                        catch (Exception ex)
                        {
                        }

                        // Asks the device itself, through rfDevice, for a read. The reply text is
                        // used below as the card UID, while the card data is taken from the
                        // address value that arrives later.
                        if (bigSrv3.ReadWaiting(InstanceGUIDGateway, Address, out TID, BIGServer3.ReadFrom.rfDevice,
                            Priority.prDefault, DEFAULT_REFRESH_DELAY, out ValueReaded))
                        {
                            int count = 0;
                            if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: Read result OK");

                            // Polls the address up to 40 times, 500 ms apart, which is about 20 seconds,
                            // and stops once a value newer than the one seen before the read arrives.
                            // The calling thread blocks until the polling finishes, checking every
                            // 500 ms.
                            Task Campo = Task.Factory.StartNew(() =>
                            {
                                do
                                {
                                    if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: pre Address2Address");
                                    AddressReaded = Address2Address(InstanceGUIDGateway, Address, Language);
                                    if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: addressReaded.LastValue: " + AddressReaded.LastValue);
                                    // Empty values are skipped. The break comes before count++, so
                                    // count stays below 40 only when a value with a timestamp
                                    // newer than Answer was found.
                                    if (AddressReaded.LastValue != "")
                                    {
                                        LastValueTimestampPreRead = System.Convert.ToDateTime(AddressReaded.LastValueTimestamp, BIG.Static.BIG.ITCultureInfo());
                                        if (LastValueTimestampPreRead > Answer)
                                            break;
                                    }

                                    count++;
                                    if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: ReadWaiting last value =  " + AddressReaded.LastValue + " - [" + AddressReaded.LastValueTimestamp + "]");
                                    System.Threading.Thread.Sleep(500);
                                } while (count < 40);
                            });

                            // The caller's thread waits here, so the captured count and
                            // AddressReaded are read only after the task has finished.
                            while (!Campo.IsCompleted)
                            {
                                Thread.Sleep(500);
                            }

                            Campo.Dispose();
                            if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: readed card " + AddressReaded.LastValue);

                            // If 40 polls pass with no fresh value, nothing below runs: retVal
                            // stays cwOK, InfoReaded stays empty and IDCard stays 0.
                            if (count < 40)
                            {
                                string CurrentCardUID = "";
                                // The UID must be taken from the ReadWaiting reply before
                                // ValueReaded is replaced with the address value on the next
                                // lines.
                                if (ValueReaded != null && ValueReaded.ToString() != "")
                                {
                                    CurrentCardUID = ValueReaded.ToString().Replace("<ParametersRoot>", "").Replace("</ParametersRoot>", "");
                                }

                                ValueReaded = AddressReaded.LastValue;
                                retVal = CardWriteResult.cwOK;

                                int PlantCode;
                                int ctype;
                                DateTime ExpirationDate;
                                int Group, Pos;
                                int Credit;
                                // Decodes the card data text into plant code, card number, type,
                                // expiration date, group, position and credit; CardNumber is
                                // declared outside the try so it is still visible here.
                                SplitCardDataMifare(ValueReaded.ToString(), out PlantCode, out CardNumber, out ctype, out ExpirationDate, out Group, out Pos, out Credit);

                                if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: readed card: PlantID: " + PlantCode + " |CardNumber: " + CardNumber + " |CType: " + ctype + "|ExpirationDate: " + ExpirationDate + "| Group:" + Group + " |Pos: " + Pos + " |Creadit: " + Credit);

                                string CardTypeAsString = "";
                                if (ManufacturerSystemCardProgrammer == ManufacturerSystem.msWCP)
                                    CardTypeAsString = GetCardTypeAsString((CardType)ctype);
                                else
                                    CardTypeAsString = GetCardTypeAsString(GetCardTypeOnMacCardType((MAC_CardType)ctype));

                                // Convert.ToInt32 throws OverflowException for a card number above
                                // Int32.MaxValue, which sends control to the outer catch as
                                // cwErrorUnknown. When the card is found, the owner text, the card
                                // identification and IDCard are filled in.
                                if (GetCardDetailsByCardNumber(Convert.ToInt32(CardNumber), ManufacturerSystemCardProgrammer, out CardDetails))
                                {
                                    string SurnameCustomer = CardDetails.CustomerSurname + " ";
                                    string NameCustomer = CardDetails.CustomerName + " ";
                                    string CityCustomer = CardDetails.CustomerCity + " ";
                                    // Each part ends with a trailing space before formatting, so
                                    // an empty surname, name or city still leaves a single space.
                                    CustomerDetails = BIG.Static.BIG.FormatCustomerStaffDetail(SurnameCustomer, NameCustomer, CityCustomer);
                                    CardUID = CardDetails.CardIdentification.ToString();
                                    IDCard = CardDetails.IDCard;

                                    if (CurrentCardUID != "")
                                    {
                                        // Fills CARDUID only when it is null or empty, never
                                        // overwriting it. The CAST keeps at most 8 characters and
                                        // RIGHT with zero padding left-pads shorter values, so
                                        // "A1B2" is stored as "0000A1B2".
                                        ExecuteNonQueryRequest("UPDATE CARDS SET CARDUID = RIGHT('00000000'+CAST('" + CurrentCardUID.Replace("'", "''") + "' AS VARCHAR(8)),8) WHERE ISNULL(CARDUID, '') = '' AND CARDS.ID = " + IDCard, 30);
                                    }
                                }

                                // The fixed date 2000-01-01 is the one WriteCardWithGateway
                                // writes, so such cards get a summary with no expiration line.
                                if (ExpirationDate.Day == 1 && ExpirationDate.Month == 1 && ExpirationDate.Year == 2000)
                                {
                                    // The check is case-sensitive, so "it" or "it-IT" selects
                                    // Italian, while "IT" or any other language gets English.
                                    if (Language.Contains("it"))
                                        InfoReaded = InfoReaded +
                                                     "Codice chiave: " + CardNumber + Environment.NewLine +
                                                     "ID chiave: " + CardUID + Environment.NewLine +
                                                     "Tipo:" + CardTypeAsString + Environment.NewLine +
                                                     "Codice impianto: " + PlantCode + Environment.NewLine +
                                                     "Proprietario: " + CustomerDetails;
                                    else
                                        InfoReaded = InfoReaded +
                                                     "Card number: " + CardNumber + Environment.NewLine +
                                                     "Card ID: " + CardUID + Environment.NewLine +
                                                     "Kind:" + CardTypeAsString + Environment.NewLine +
                                                     "Plant code: " + PlantCode + Environment.NewLine +
                                                     "Owner: " + CustomerDetails;
                                }
                                else
                                {
                                    if (Language.Contains("it"))
                                        InfoReaded = InfoReaded +
                                                     "Codice chiave: " + CardNumber + Environment.NewLine +
                                                     "ID chiave: " + CardUID + Environment.NewLine +
                                                     "Tipo:" + CardTypeAsString + Environment.NewLine +
                                                     "Codice impianto: " + PlantCode + Environment.NewLine +
                                                     "Data di scadenza: " +
                                                     BIG.Static.BIG.GetTimeStampWelbeRiaFormat(ExpirationDate, true) + Environment.NewLine +
                                                     "Proprietario: " + CustomerDetails;
                                    else
                                        InfoReaded = InfoReaded +
                                                     "Card number: " + CardNumber + Environment.NewLine +
                                                     "Card ID: " + CardUID + Environment.NewLine +
                                                     "Kind:" + CardTypeAsString + Environment.NewLine +
                                                     "Plant code: " + PlantCode + Environment.NewLine +
                                                     "Expiration date (on card):" +
                                                     BIG.Static.BIG.GetTimeStampWelbeRiaFormat(ExpirationDate, true) + Environment.NewLine +
                                                     "Owner: " + CustomerDetails;
                                }
                            }
                        }
                        else
                        {
                            retVal = CardWriteResult.cwErrorReadCardValueFailed;
                            ErrorMessage = System.Convert.ToString(ValueReaded);
                        }

                        break;
                    }

                    // Reads the card the same way as the WCP branch, but decodes the data with the
                    // CISA splitter, finds the card by its decoded UID instead of its number, and
                    // leaves plant code and expiry out of the summary.
                    case ManufacturerSystem.msCISA:
                    {
                        LastValueTimestampPreRead = DateTime.MinValue;
                        AddressReaded = null;

                        if (_bigLogger != null) _bigLogger.Log(1, "Reading card CISA");
                        Address = "AC_CARDDATA_CISA";

                        AddressReaded = Address2Address(InstanceGUIDGateway, Address, Language);
                        if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: ReadWaiting info pre read: " + AddressReaded.LastValueTimestamp + " - " + AddressReaded.LastValue);


                        try
                        {
                            // As in the WCP branch, a parse failure leaves Answer at MinValue, so
                            // any non-empty value read later counts as fresh.
                            Answer = System.Convert.ToDateTime(AddressReaded.LastValueTimestamp, BIG.Static.BIG.ITCultureInfo());
                        }
                        catch (Exception ex)
                        {
                        }

                        // Here the ReadWaiting reply is not used for the UID; after polling,
                        // ValueReaded is replaced by the address value and the UID is decoded from
                        // that.
                        if (bigSrv3.ReadWaiting(InstanceGUIDGateway, Address, out TID, BIGServer3.ReadFrom.rfDevice, Priority.prDefault, DEFAULT_REFRESH_DELAY, out ValueReaded))
                        {
                            int count = 0;

                            // Same 40-pass, 500 ms polling as the WCP branch, with the same rule
                            // that breaking out early leaves count below 40.
                            Task Campo = Task.Factory.StartNew(() =>
                            {
                                do
                                {
                                    AddressReaded = Address2Address(InstanceGUIDGateway, Address, Language);
                                    if (AddressReaded.LastValue != "")
                                    {
                                        LastValueTimestampPreRead = System.Convert.ToDateTime(AddressReaded.LastValueTimestamp, BIG.Static.BIG.ITCultureInfo());
                                        if (LastValueTimestampPreRead > Answer)
                                            break;
                                    }

                                    count++;
                                    if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: ReadWaiting last value =  " + AddressReaded.LastValue + " - [" + AddressReaded.LastValueTimestamp + "]");
                                    System.Threading.Thread.Sleep(500);
                                } while (count < 40);
                            });

                            while (!Campo.IsCompleted)
                            {
                                Thread.Sleep(500);
                            }

                            Campo.Dispose();
                            if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: readed card " + AddressReaded.LastValue);

                            // When no fresh value arrives, the result stays cwOK with an empty
                            // summary and IDCard 0.
                            if (count < 40)
                            {
                                string CardUIDDecoded = "";

                                ValueReaded = AddressReaded.LastValue;
                                retVal = CardWriteResult.cwOK;

                                int PlantCode;
                                int ctype;
                                DateTime ExpirationDate;
                                int Group, Pos;
                                int Credit;
                                // The CISA splitter returns the card UID as text in place of a
                                // numeric card number; PlantCode, Group, Pos and Credit are only
                                // logged.
                                SplitCardDataMifareCISA(ValueReaded.ToString(), out PlantCode, out CardUIDDecoded, out ctype, out ExpirationDate, out Group, out Pos, out Credit);

                                if (_bigLogger != null) _bigLogger.Log(1, "ReadCardWithGateway: readed card: PlantID: " + PlantCode + " |CardNumber: " + CardNumber + " |CType: " + ctype + "|ExpirationDate: " + ExpirationDate + "| Group:" + Group + " |Pos: " + Pos + " |Creadit: " + Credit);

                                string CardTypeAsString = "";
                                // The decoded type is cast directly to CardType, with no MAC
                                // mapping.
                                CardTypeAsString = GetCardTypeAsString((CardType)ctype);

                                BIGCardDB cards;
                                // The card is matched by decoded UID. When it is found, IDCard,
                                // CardNumber and the identification come from the database row,
                                // and the details lookup only sets the owner text; when it is not
                                // found, CardNumber stays 0 and the defaults are shown.
                                if (GetCardByUID(CardUIDDecoded, out cards))
                                {
                                    if (GetCardDetailsByCardNumber((int)cards.CardNumber, cards.ManufacturerSystem, out CardDetails))
                                    {
                                        string SurnameCustomer = CardDetails.CustomerSurname + " ";
                                        string NameCustomer = CardDetails.CustomerName + " ";
                                        string CityCustomer = CardDetails.CustomerCity + " ";
                                        CustomerDetails = BIG.Static.BIG.FormatCustomerStaffDetail(SurnameCustomer, NameCustomer, CityCustomer);
                                    }

                                    IDCard = cards.ID;
                                    CardNumber = cards.CardNumber;
                                    CardUID = cards.CardIdentification.ToString();

                                    if (CardUIDDecoded != "")
                                    {
                                        // Stores the decoded UID as-is, without the zero padding
                                        // used in the WCP branch, and only when the row has no UID
                                        // yet.
                                        ExecuteNonQueryRequest("UPDATE CARDS SET CARDUID = '" + (CardUIDDecoded ?? "").Replace("'", "''") + "' WHERE ISNULL(CARDUID, '') = '' AND CARDS.ID = " + IDCard, 30);
                                    }
                                }

                                // Language is chosen by the same case-sensitive "it" test as the
                                // WCP summary; the CISA summary has no plant code or expiration
                                // line.
                                if (Language.Contains("it"))
                                    InfoReaded = InfoReaded +
                                                 "Codice chiave: " + CardNumber + Environment.NewLine +
                                                 "ID chiave: " + CardUID + Environment.NewLine +
                                                 "Tipo:" + CardTypeAsString + Environment.NewLine +
                                                 "Proprietario: " + CustomerDetails;
                                else
                                    InfoReaded = InfoReaded +
                                                 "Card number: " + CardNumber + Environment.NewLine +
                                                 "Card ID: " + CardUID + Environment.NewLine +
                                                 "Kind:" + CardTypeAsString + Environment.NewLine +
                                                 "Owner: " + CustomerDetails;

                            }

                        }
                        else
                        {
                            // A failed device read gives cwErrorReadCardValueFailed with the
                            // gateway reply as text, or an empty string when the reply is null.
                            retVal = CardWriteResult.cwErrorReadCardValueFailed;
                            ErrorMessage = System.Convert.ToString(ValueReaded);
                        }
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one raised inside the polling task, which Dispose does
                // not rethrow, leaves earlier out values as they were and returns cwErrorUnknown.
                retVal = CardWriteResult.cwErrorUnknown;

                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "ReadCard, exception: ", ex.Message);
            }

            return retVal;
        }

        #endregion
    }
}
