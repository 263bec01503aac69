/*
 * Turns the current row of an open SqlDataReader into an entity object, with one method per table:
 * emergency lamp report details, lamp-to-group links, lamp groups, payment note details,
 * translations and addresses. Each method builds a fresh entity from this query object's logger,
 * connection string and trace flag. It copies each column only when it is not DBNull, so a null
 * column leaves the entity's default in place. Dates go through Convert.ToDateTime with
 * BIG.Static.BIG.ITCultureInfo(), and text and decimals go through the Conversion helpers. Each
 * method then calls UpdatePreviousValues last and returns the object. The caller must already have
 * positioned the reader on a row, because none of these methods calls Read.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using DocumentFormat.OpenXml.Spreadsheet;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Data
        #region EmergencyLampsReportsDetails

        /// <summary>
        /// Maps one report-detail row. The SELECT must return ID, ID_REPORT, ID_EMERGENCYLAMP,
        /// TIMESTAMP_START, TIMESTAMP_END and RESULT, because the reader's name indexer throws
        /// IndexOutOfRangeException for a column missing from the result set.
        /// </summary>
        public BIGEmergencyLampsReportsDetailsDB EmergencyLampsReportsDetailsData(ref System.Data.SqlClient.SqlDataReader Reader)
		{
			BIGEmergencyLampsReportsDetailsDB TmpEmergencyLampsReportsDetails = new BIGEmergencyLampsReportsDetailsDB(ref _bigLogger, _connectionString, traceActive);
			// ID gets no null check, so a DBNull here makes Convert.ToInt32 throw
			// InvalidCastException; callers must only pass rows with a non-null key.
			TmpEmergencyLampsReportsDetails.ID = Convert.ToInt32(Reader["ID"]);
			if (!(DBNull.Value.Equals(Reader["ID_REPORT"])))
			{
				TmpEmergencyLampsReportsDetails.IdReport = Convert.ToInt32(Reader["ID_REPORT"]);
			}
			if (!(DBNull.Value.Equals(Reader["ID_EMERGENCYLAMP"])))
			{
				TmpEmergencyLampsReportsDetails.IdEmergencyLamp = Convert.ToInt32(Reader["ID_EMERGENCYLAMP"]);
			}
			if (!(DBNull.Value.Equals(Reader["TIMESTAMP_START"])))
			{
				// If the provider already returns a DateTime, Convert.ToDateTime hands it back
				// unchanged and the culture is ignored; the culture only matters when the column
				// comes back as text.
				TmpEmergencyLampsReportsDetails.TimestampStart = Convert.ToDateTime(Reader["TIMESTAMP_START"], BIG.Static.BIG.ITCultureInfo());
			}
			if (!(DBNull.Value.Equals(Reader["TIMESTAMP_END"])))
			{
				TmpEmergencyLampsReportsDetails.TimestampEnd = Convert.ToDateTime(Reader["TIMESTAMP_END"], BIG.Static.BIG.ITCultureInfo());
			}
			if (!(DBNull.Value.Equals(Reader["RESULT"])))
			{
				TmpEmergencyLampsReportsDetails.Result = Convert.ToInt32(Reader["RESULT"]);
			}
			// Runs after every column has been copied, so whatever it records reflects the fully
			// loaded row rather than a half-filled one.
			TmpEmergencyLampsReportsDetails.UpdatePreviousValues();
			return TmpEmergencyLampsReportsDetails;
		}
		#endregion
		#region EmergencyLampsEmergencyLampsGroups

		/// <summary>
		/// Maps one row of the link table between emergency lamps and lamp groups. Either foreign
		/// key may be null, and then the entity keeps its default.
		/// </summary>
		public BIGEmergencyLampsEmergencyLampsGroupsDB EmergencyLampsEmergencyLampsGroupsData(ref System.Data.SqlClient.SqlDataReader Reader)
		{
            // Unlike the group entity below, this link entity is built without a reference to this
            // query object.
            BIGEmergencyLampsEmergencyLampsGroupsDB TmpEmergencyLampsEmergencyLampsGroups = new BIGEmergencyLampsEmergencyLampsGroupsDB(ref _bigLogger, _connectionString, traceActive);
			TmpEmergencyLampsEmergencyLampsGroups.ID = Convert.ToInt32(Reader["ID"]);
			if (!(DBNull.Value.Equals(Reader["ID_EMERGENCY_LAMP"])))
			{
				TmpEmergencyLampsEmergencyLampsGroups.IdEmergencyLamp = Convert.ToInt32(Reader["ID_EMERGENCY_LAMP"]);
			}
			if (!(DBNull.Value.Equals(Reader["ID_EMERGENCY_LAMPS_GROUP"])))
			{
				TmpEmergencyLampsEmergencyLampsGroups.IdEmergencyLampGroup = Convert.ToInt32(Reader["ID_EMERGENCY_LAMPS_GROUP"]);
			}
			TmpEmergencyLampsEmergencyLampsGroups.UpdatePreviousValues();
			return TmpEmergencyLampsEmergencyLampsGroups;
		}
		#endregion
		#region EmergencyLampsGroups

		/// <summary>
		/// Maps a lamp group row and passes this query object into the entity, which is the only
		/// constructor here that receives it.
		/// </summary>
		public BIGEmergencyLampsGroupsDB EmergencyLampsGroupsData(ref System.Data.SqlClient.SqlDataReader Reader)
		{
			BIGEmergencyLampsGroupsDB TmpEmergencyLampsGroups = new BIGEmergencyLampsGroupsDB(this, ref _bigLogger, _connectionString, traceActive);
			TmpEmergencyLampsGroups.ID = Convert.ToInt32(Reader["ID"]);
			// The `is DBNull` test checks the same thing as DBNull.Value.Equals in the methods
			// above, because DBNull has a single instance.
			if ( !( Reader["NAME"] is DBNull ) )
			{
				// Text columns are turned into strings first and then passed through
				// Conversion.SQLToStr before they are stored.
				TmpEmergencyLampsGroups.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
			}
			if ( !( Reader["DESCRIPTION"] is DBNull ) )
			{
				TmpEmergencyLampsGroups.Description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["DELAY"])))
			{
				TmpEmergencyLampsGroups.Delay = Convert.ToInt32(Reader["DELAY"]);
			}
			// The column name is in mixed case while the others are upper case. Reader lookups by
			// name try an exact match first and then a case-insensitive one, so the query's alias
			// must match in one of those two ways.
			if ( !( Reader["MailReceivers"] is DBNull ) )
			{
				TmpEmergencyLampsGroups.MailReceivers = Conversion.SQLToStr(Reader["MailReceivers"].ToString());
			}
			if ( !( Reader["LANGUAGE"] is DBNull ) )
			{
				TmpEmergencyLampsGroups.Language = Conversion.SQLToStr(Reader["LANGUAGE"].ToString());
			}
			if ( !( Reader["INSTANCEGUID"] is DBNull ) )
			{
				TmpEmergencyLampsGroups.InstanceGUID = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());
			}
			TmpEmergencyLampsGroups.UpdatePreviousValues();
			return TmpEmergencyLampsGroups;
		}
		#endregion
		#region PaymentsNoteDetails

		/// <summary>
		/// Maps one payment-note detail row with about twenty columns. Numeric amounts come from
		/// each value's string form via Conversion.SQLToFloat, and IDs are converted directly with
		/// Convert.ToInt32.
		/// </summary>
		public BIGPaymentsNoteDetailsDB PaymentsNoteDetailsData(ref System.Data.SqlClient.SqlDataReader Reader)
		{
			BIGPaymentsNoteDetailsDB TmpPaymentsNoteDetails = new BIGPaymentsNoteDetailsDB(ref _bigLogger, _connectionString, traceActive);
			// No null guard here either, so a row with a null ID cannot be mapped.
			TmpPaymentsNoteDetails.ID = Convert.ToInt32(Reader["ID"]);
			if (!(DBNull.Value.Equals(Reader["ID_PAYMENT_NOTE"])))
			{
				TmpPaymentsNoteDetails.IdPaymentNote = Convert.ToInt32(Reader["ID_PAYMENT_NOTE"]);
			}
			if (!(DBNull.Value.Equals(Reader["ID_PAYMENT_ENTITY"])))
			{
				TmpPaymentsNoteDetails.IdPaymentEntity = Convert.ToInt32(Reader["ID_PAYMENT_ENTITY"]);
			}
			if (!(DBNull.Value.Equals(Reader["START_VALUE"])))
			{
				// The value is turned into a string before SQLToFloat, so how it is parsed depends
				// on that helper and not on the column's SQL type.
				TmpPaymentsNoteDetails.StartValue = Conversion.SQLToFloat(Reader["START_VALUE"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["END_VALUE"])))
			{
				TmpPaymentsNoteDetails.EndValue = Conversion.SQLToFloat(Reader["END_VALUE"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["VALUE"])))
			{
				TmpPaymentsNoteDetails.Value = Conversion.SQLToFloat(Reader["VALUE"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["START_VALUE_DATETIME"])))
			{
				// START_VALUE_DATETIME and END_VALUE_DATETIME are filled separately from
				// START_VALUE and END_VALUE. A row can have a value without its timestamp or the
				// reverse, and each field is then left at its default on its own.
				TmpPaymentsNoteDetails.StartValueDatetime = Convert.ToDateTime(Reader["START_VALUE_DATETIME"], BIG.Static.BIG.ITCultureInfo());
			}
			if (!(DBNull.Value.Equals(Reader["END_VALUE_DATETIME"])))
			{
				TmpPaymentsNoteDetails.EndValueDatetime = Convert.ToDateTime(Reader["END_VALUE_DATETIME"], BIG.Static.BIG.ITCultureInfo());
			}
			if (!(DBNull.Value.Equals(Reader["THOUSANDTHS"])))
			{
				TmpPaymentsNoteDetails.Thousandths = Conversion.SQLToFloat(Reader["THOUSANDTHS"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["PERCENTAGE"])))
			{
				TmpPaymentsNoteDetails.Percentage = Conversion.SQLToFloat(Reader["PERCENTAGE"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["UNIT_PRICE"])))
			{
				TmpPaymentsNoteDetails.UnitPrice = Conversion.SQLToFloat(Reader["UNIT_PRICE"].ToString());
			}
			// Unlike the other discount columns, DISCOUNT_1 is read without a DBNull check.
			TmpPaymentsNoteDetails.Discount1 = Conversion.SQLToFloat(Reader["DISCOUNT_1"].ToString());
			if (!(DBNull.Value.Equals(Reader["DISCOUNT_2"])))
			{
				TmpPaymentsNoteDetails.Discount2 = Conversion.SQLToFloat(Reader["DISCOUNT_2"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["DISCOUNT_3"])))
			{
				TmpPaymentsNoteDetails.Discount3 = Conversion.SQLToFloat(Reader["DISCOUNT_3"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["DISCOUNT_4"])))
			{
				TmpPaymentsNoteDetails.Discount4 = Conversion.SQLToFloat(Reader["DISCOUNT_4"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["AMOUNT"])))
			{
				TmpPaymentsNoteDetails.Amount = Conversion.SQLToFloat(Reader["AMOUNT"].ToString());
			}
			if (!(DBNull.Value.Equals(Reader["TEMP_ID"])))
			{
				// TEMP_ID is read as an integer, while the other non-key amounts here are read as
				// floats.
				TmpPaymentsNoteDetails.TempId = Convert.ToInt32(Reader["TEMP_ID"]);
			}
			if (!(DBNull.Value.Equals(Reader["CHILDREN_VALUE"])))
			{
				TmpPaymentsNoteDetails.ChildrenValue = Conversion.SQLToFloat(Reader["CHILDREN_VALUE"].ToString());
			}
			// Snapshot taken only after all fields, CHILDREN_VALUE included, have been set.
			TmpPaymentsNoteDetails.UpdatePreviousValues();
			return TmpPaymentsNoteDetails;
		}
		#endregion
		#region Translation

		/// <summary>
		/// Maps a translation row that holds one text per language column, from IT_STRING to
		/// DE_STRING. Each language stays unset when its column is null.
		/// </summary>
		public BIGTranslationDB TranslationData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            BIGTranslationDB TmpTranslation = new BIGTranslationDB(ref _bigLogger, _connectionString, traceActive);
            // This is the only method in this file that null-checks ID. A null ID leaves the
            // entity's default in place, and the method does not throw.
            if ( Reader["ID"] != DBNull.Value )
            {
                // The ID goes through its string form and is then parsed, so a non-numeric text
                // value would throw FormatException.
                TmpTranslation.ID = Convert.ToInt32( Reader["ID"].ToString() );
            }
            if ( Reader["IDENTIFY"] != DBNull.Value )
            {
                // Translation strings are stored as returned and are not passed through
                // Conversion.SQLToStr, unlike the names in the other mappers.
                TmpTranslation.Identify = Convert.ToString( Reader["IDENTIFY"] );
            }
            if ( Reader["IT_STRING"] != DBNull.Value )
            {
                TmpTranslation.ItString = Convert.ToString( Reader["IT_STRING"] );
            }
            if ( Reader["EN_STRING"] != DBNull.Value )
            {
                TmpTranslation.EnString = Convert.ToString( Reader["EN_STRING"] );
            }
            if ( Reader["FR_STRING"] != DBNull.Value )
            {
                TmpTranslation.FrString = Convert.ToString( Reader["FR_STRING"] );
            }
            if ( Reader["ES_STRING"] != DBNull.Value )
            {
                TmpTranslation.EsString = Convert.ToString( Reader["ES_STRING"] );
            }
            if ( Reader["DE_STRING"] != DBNull.Value )
            {
                TmpTranslation.DeString = Convert.ToString( Reader["DE_STRING"] );
            }
            TmpTranslation.UpdatePreviousValues();
            return TmpTranslation;
        }
		#endregion
		#region Address

		/// <summary>
		/// Maps an address row with the most columns in this file: identity and state, logging and
		/// send thresholds, software-response links, last value, scaling, counter settings, allowed
		/// ranges and user offsets. Every listed column must be present in the SELECT.
		/// </summary>
		public BIGAddressDB AddressData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            BIGAddressDB TmpAddress = new BIGAddressDB(ref _bigLogger, _connectionString, traceActive);
            TmpAddress.ID = Convert.ToInt32( Reader["ID"] );
            if ( Reader["HANDLE"] != DBNull.Value )
            {
                TmpAddress.Handle = Convert.ToInt32( Reader["HANDLE"] );
            }
            if ( Reader["ADDRESS"] != DBNull.Value )
            {
                // ADDRESS is copied as is, while NAME and FULL_NAME below go through
                // Conversion.SQLToStr.
                TmpAddress.Address = Convert.ToString( Reader["ADDRESS"] );
            }
            if ( Reader["NAME"] != DBNull.Value )
            {
                TmpAddress.Name = Conversion.SQLToStr( Convert.ToString( Reader["NAME"] ) );
            }
            if ( ! ( Reader["ACTIVE"] is DBNull ) )
            {
                // Flag columns are turned into strings and read by GetBoolFromObjectValue, so what
                // counts as true depends on that helper.
                TmpAddress.Active = Conversion.GetBoolFromObjectValue( Reader["ACTIVE"].ToString());
            }
           
            if ( ! ( Reader["DISPLAYED"] is DBNull ) )
            {
                TmpAddress.Displayed = Conversion.GetBoolFromObjectValue(Reader["DISPLAYED"].ToString());
            }
            if ( Reader["ID_STATE_ADDRESS"] != DBNull.Value )
            {
                TmpAddress.IDStateAddress = Convert.ToInt32( Reader["ID_STATE_ADDRESS"] );
            }
            if ( Reader["ID_ALARM"] != DBNull.Value )
            {
                TmpAddress.IDAlarm = Convert.ToInt32( Reader["ID_ALARM"] );
            }
            if ( ! ( Reader["LOGREQUIRED"] is DBNull ) )
            {
                TmpAddress.LogRequired = Conversion.GetBoolFromObjectValue( Reader["LOGREQUIRED"].ToString());
            }
            if ( Reader["LOG_ON_SECONDS_ELAPSED"] != DBNull.Value )
            {
                // The log and send rules each come as a seconds-elapsed integer and a
                // minimum-change float. These are separate columns, and each one may be null
                // without affecting the other.
                TmpAddress.LogOnSecondsElapsed = Convert.ToInt32( Reader["LOG_ON_SECONDS_ELAPSED"] );
            }
            if ( Reader["LOG_ON_VALUE_MIN_CHANGE"] != DBNull.Value )
            {
                TmpAddress.LogOnValueMinChange = Conversion.SQLToFloat( Reader["LOG_ON_VALUE_MIN_CHANGE"].ToString() );
            }
            if ( Reader["SEND_ON_SECONDS_ELAPSED"] != DBNull.Value )
            {
                TmpAddress.SendOnSecondsElapsed = Convert.ToInt32( Reader["SEND_ON_SECONDS_ELAPSED"] );
            }
            if ( Reader["SEND_ON_VALUE_MIN_CHANGE"] != DBNull.Value )
            {
                TmpAddress.SendOnValueMinChange = Conversion.SQLToFloat( Reader["SEND_ON_VALUE_MIN_CHANGE"].ToString() );
            }
            if ( Reader["READINTERVAL"] != DBNull.Value )
            {
                TmpAddress.ReadInterval = Convert.ToInt32( Reader["READINTERVAL"] );
            }
            if ( ! ( Reader["SERVICEREAD"] is DBNull ) )
            {
                TmpAddress.ServiceRead = Conversion.GetBoolFromObjectValue( Reader["SERVICEREAD"].ToString());
            }
            if ( ! ( Reader["UPDATED"] is DBNull ) )
            {
                TmpAddress.Updated = Conversion.GetBoolFromObjectValue(Reader["UPDATED"].ToString());
            }
      
            if ( Reader["PRIORITY"] != DBNull.Value )
            {
                // PRIORITY is stored as a string even though it reads like a numeric setting.
                TmpAddress.Priority = Convert.ToString( Reader["PRIORITY"] );
            }
            if ( Reader["INSTANCEGUID"] != DBNull.Value )
            {
                TmpAddress.InstanceGUID = Convert.ToString( Reader["INSTANCEGUID"] );
            }
            if ( Reader["ID_DEVICE_KIND"] != DBNull.Value )
            {
                TmpAddress.IDDeviceKind = Convert.ToInt32( Reader["ID_DEVICE_KIND"] );
            }
            if ( ! ( Reader["READONLY"] is DBNull ) )
            {
                TmpAddress.ReadOnly = Conversion.GetBoolFromObjectValue( Reader["READONLY"].ToString());
            }
            if ( Reader["REQUIRE_CONFIRMATION"] != DBNull.Value )
            {
                TmpAddress.RequireConfirmation = Convert.ToInt32( Reader["REQUIRE_CONFIRMATION"] );
            }
            if ( !( Reader["RELATED_ADDRESSES"] is DBNull ) )
            {
                TmpAddress.RelatedAddresses = Convert.ToString( Reader["RELATED_ADDRESSES"] );
            }
            if ( ! ( Reader["SWRESPONSE"] is DBNull ) )
            {
                // The software-response flag comes with a target instance GUID, an address and a
                // case number. Each of them is loaded on its own, so a row can set the flag with
                // some of them null.
                TmpAddress.SwResponse = Conversion.GetBoolFromObjectValue( Reader["SWRESPONSE"].ToString());
            }
            if ( Reader["INSTANCEGUIDSWRESPONSE"] != DBNull.Value )
            {
                TmpAddress.InstanceGUIDSWResponse = Reader["INSTANCEGUIDSWRESPONSE"].ToString();
            }
            if ( Reader["ADDRESSSWRESPONSE"] != DBNull.Value )
            {
                TmpAddress.AddressSWResponse = Reader["ADDRESSSWRESPONSE"].ToString();
            }
            if ( Reader["SWRESPONSECASE"] != DBNull.Value )
            {
                TmpAddress.SWResponseCase = Convert.ToInt32( Reader["SWRESPONSECASE"] );
            }
            if ( Reader["RESTORE_CASE"] != DBNull.Value )
            {
                TmpAddress.RestoreCase = Convert.ToInt32( Reader["RESTORE_CASE"] );
            }
            if ( Reader["LASTVALUE"] != DBNull.Value )
            {
                // The last value is kept as raw text, so the consumer decides how to parse it.
                TmpAddress.LastValue = Reader["LASTVALUE"].ToString();
            }
            if ( Reader["ID_MEASURE_UNIT"] != DBNull.Value )
            {
                // Parsed through its string form, as TranslationData does with ID.
                TmpAddress.IDMeasureUnit = Convert.ToInt32( Reader["ID_MEASURE_UNIT"].ToString() );
            }
            if ( Reader["LASTVALUE_TIMESTAMP"] != DBNull.Value )
            {
                TmpAddress.LastValueTimeStamp = Convert.ToDateTime( Reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo() );
            }
            if ( Reader["USERNAME"] != DBNull.Value )
            {
                // The USERNAME column goes to the property named UserNameEdit.
                TmpAddress.UserNameEdit = Convert.ToString( Reader["USERNAME"]) ;
            }
            if ( Reader["TIMESTAMP"] != DBNull.Value )
            {
                TmpAddress.TimeStamp = Convert.ToDateTime( Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo() );
            }
            if ( ! ( Reader["USER_LOCKED"] is DBNull ) )
            {
                TmpAddress.UserLocked = Conversion.GetBoolFromObjectValue( Reader["USER_LOCKED"].ToString());
            }
            if ( ! ( Reader["IsVariable"] is DBNull ) )
            {
                TmpAddress.IsVariable = Conversion.GetBoolFromObjectValue(Reader["IsVariable"].ToString());
            }
            if ( Reader["FACTOR"] != DBNull.Value )
            {
                // FACTOR and OFFSET are read as floats through SQLToFloat; this method only stores
                // them and does not apply them.
                TmpAddress.Factor = Conversion.SQLToFloat( Reader["FACTOR"].ToString() );
            }
            if ( Reader["OFFSET"] != DBNull.Value )
            {
                TmpAddress.Offset = Conversion.SQLToFloat( Reader["OFFSET"].ToString() );
            }
            if ( Reader["MODBUS_RANGE_ID"] != DBNull.Value )
            {
                TmpAddress.ModbusRangeID = Convert.ToInt32( Reader["MODBUS_RANGE_ID"] );
            }
            if ( ! ( Reader["RESTORE_AFTER_RESET"] is DBNull ) )
            {
                TmpAddress.RestoreAfterReset = Conversion.GetBoolFromObjectValue( Reader["RESTORE_AFTER_RESET"].ToString());
            }
            if ( Reader["LOG_OFFSET"] != DBNull.Value )
            {
                TmpAddress.LogOffset = Convert.ToInt32( Reader["LOG_OFFSET"] );
            }
            if ( Reader["COUNTER_KIND"] != DBNull.Value )
            {
                // Casting an int to an enum in C# never checks it, so a value with no matching
                // AddressesCounterKind member is still stored.
                TmpAddress.CounterKind = (BIG.Static.Enum.AddressesCounterKind) Convert.ToInt32( Reader["COUNTER_KIND"] );
            }
            if ( Reader["COUNTERMaster"] != DBNull.Value )
            {
                // The null check uses COUNTERMaster while the read uses counterMaster. Both
                // resolve through the reader's case-insensitive fallback when only one casing
                // exists in the result set.
                TmpAddress.CounterMaster = Reader["counterMaster"].ToString();
            }
            if ( Reader["FULL_NAME"] != DBNull.Value )
            {
                TmpAddress.FullName = Conversion.SQLToStr( Convert.ToString( Reader["FULL_NAME"] ) );
            }
            if ( Reader["IDMQTT_DEVICE_KIND"] != DBNull.Value )
            {
                // These two device-kind IDs pass through Convert.ToString before they are parsed,
                // so a non-numeric text value throws FormatException.
                TmpAddress.IDMQTTDeviceKind = Convert.ToInt32( Convert.ToString( Reader["IDMQTT_DEVICE_KIND"] ) );
            }
            if ( Reader["IDAPI_DEVICE_KIND"] != DBNull.Value )
            {
                TmpAddress.IDAPIDeviceKind = Convert.ToInt32( Convert.ToString( Reader["IDAPI_DEVICE_KIND"] ) );
            }

            if ( Reader["ISCOUNTER"] != DBNull.Value )
            {
                // This is the only flag here that passes the raw column object to
                // GetBoolFromObjectValue and not its string form.
                TmpAddress.IsCounter = Conversion.GetBoolFromObjectValue(Reader["ISCOUNTER"]);
            }

           
            if (!(Reader["MAX_ALLOWED_VALUE"] is DBNull))
            {
                // Each allowed-range value comes with a companion Null flag. The flag is cleared
                // only when the column holds a value, so for a null column it keeps whatever the
                // entity set by default, and callers can tell "no limit" from a limit of 0.
                TmpAddress.MaxAllowedValue = Convert.ToInt32(Reader["MAX_ALLOWED_VALUE"]);
                TmpAddress.MaxAllowedValueNull = false;
            }
            if (!(Reader["MIN_ALLOWED_VALUE"] is DBNull))
            {
                TmpAddress.MinAllowedValue = Convert.ToInt32(Reader["MIN_ALLOWED_VALUE"]);
                TmpAddress.MinAllowedValueNull = false;
            }
            if (!(Reader["MAX_ALLOWED_VALUE_LOG"] is DBNull))
            {
                // The log thresholds come in their own pair with their own Null flags, set apart
                // from the plain max and min, so either pair may be present without the other.
                TmpAddress.MaxAllowedValueLog = Convert.ToInt32(Reader["MAX_ALLOWED_VALUE_LOG"]);
                TmpAddress.MaxAllowedValueNullLog = false;
            }
            if (!(Reader["MIN_ALLOWED_VALUE_LOG"] is DBNull))
            {
                TmpAddress.MinAllowedValueLog = Convert.ToInt32(Reader["MIN_ALLOWED_VALUE_LOG"]);
                TmpAddress.MinAllowedValueNullLog = false;
            }
            if (!(Reader["MAX_NOT_RECEIVED_TIME"] is DBNull))
            {
                // MAX_NOT_RECEIVED_TIME has no Null flag, so a null column and a stored 0 look the
                // same on the entity.
                TmpAddress.MaxNotReceivedTime = Convert.ToInt32(Reader["MAX_NOT_RECEIVED_TIME"]);
            }
            if (!(Reader["CHECK_RECEIVED_SAME_VALUE"] is DBNull))
            {
                TmpAddress.CheckReceivedSameValue = Conversion.GetBoolFromObjectValue(Reader["CHECK_RECEIVED_SAME_VALUE"].ToString());
            }

            if (!(Reader["NOT_RECEIVED_NOTIFICATION"] is DBNull))
            {
                // The column is named NOT_RECEIVED_NOTIFICATION and the property
                // NotReceivedNotifications; the value is stored as unparsed text.
                TmpAddress.NotReceivedNotifications = Reader["NOT_RECEIVED_NOTIFICATION"].ToString();
            }

            if (!(Reader["REFERENCE_USER_VALUE"] is DBNull))
            {
                // The reference value and both user offsets are kept as strings; this method does
                // no numeric parsing or range check on them.
                TmpAddress.ReferenceUserValue = Reader["REFERENCE_USER_VALUE"].ToString();
            }
            if (!(Reader["USER_OFFSET_LOWER"] is DBNull))
            {
                TmpAddress.UserOffsetLower = Reader["USER_OFFSET_LOWER"].ToString();
            }
            if (!(Reader["USER_OFFSET_GREATER"] is DBNull))
            {
                TmpAddress.UserOffsetGreater = Reader["USER_OFFSET_GREATER"].ToString();
            }
            // Runs last, after the range fields and their Null flags are set, so whatever it
            // records matches the whole address as loaded.
            TmpAddress.UpdatePreviousValues();
            return TmpAddress;
        }
        #endregion
        #endregion
    }
}
