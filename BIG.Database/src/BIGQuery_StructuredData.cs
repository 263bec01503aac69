/*
 * Turns the current row of a SqlDataReader into a BIG*DB record object, with one method per record
 * type. Each method builds the object with the shared _bigLogger (passed by ref),
 * _connectionString and traceActive, then copies every non-null column into a property. For
 * calendars, PMS requests and macros, it also fills related data through further lookups on this
 * class. UpdatePreviousValues is called last in every method, after all columns and lookups, so it
 * sees the fully loaded state. The caller must position the reader on a row whose result set
 * contains every column the method reads.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database
{
	/// <summary>
	/// Classi mappate su una tabella che contiene informazioni strutturate.
	/// </summary>
	public partial class BIGQuery
	{
		#region Public methods

		/// <summary>
		/// Restituisce informazioni di un calendario.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni del calendario</returns>
		public BIGCalendarDB CalendarData(ref SqlDataReader Reader)
		{
			// The record gets the same logger, connection string and trace flag as this query
			// class, so it can run its own database calls later.
			var Result = new BIGCalendarDB(ref _bigLogger, _connectionString, traceActive);

			// Every column follows the same pattern: a DBNull value is skipped, so the property
			// keeps whatever the constructor set. The reader indexer throws
			// IndexOutOfRangeException if a column name is not in the result set, so the query
			// feeding this reader must return all these columns even when they are null.
			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["NAME"].Equals(DBNull.Value))
				Result.Name = Convert.ToString(Reader["NAME"]);
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
				Result.Description = Convert.ToString(Reader["DESCRIPTION"]);
			if (!Reader["ACTIVE"].Equals(DBNull.Value))
				Result.Active = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
			if (!Reader["COLOR"].Equals(DBNull.Value))
				Result.Color = Convert.ToInt32(Reader["COLOR"]);
			if (!Reader["SYSTEM_DEFINED"].Equals(DBNull.Value))
				Result.SystemDefined = (Static.Enum.CalendarSystemDefined)Reader["SYSTEM_DEFINED"];
			if (!Reader["KIND"].Equals(DBNull.Value))
				Result.Kind = (Static.Enum.CalendarKind)Reader["KIND"];
			if (!Reader["COUNTRY_CODE"].Equals(DBNull.Value))
				Result.CountryCode = Convert.ToString(Reader["COUNTRY_CODE"]);

			// Slave calendars are looked up for every kind except MasterCalendar, with Result.ID
			// as the master ID. If the ID column was null, the constructor's default ID is used.
			// When the lookup returns false, SlaveCalendars is left untouched.
			if (Result.Kind != Static.Enum.CalendarKind.MasterCalendar)
			{
				if (GetSlaveCalendarsByIDMaster(Result.ID, out List<BIGCalendarDB> SlaveCalendars))
					Result.SlaveCalendars = SlaveCalendars;
			}

			// Aggiungo le serie del calendario
			if (GetCalendarSeriesByIDCalendar(Result.ID, out List<BIGCalendarSerieDB> CalendarSeries))
				{
				// Series are attached only when GetCalendarSeriesByIDCalendar reports success;
				// otherwise CalendarSeries keeps its default.
				Result.CalendarSeries = CalendarSeries;
			}

			// Runs after the slave calendars and series are attached, so they are part of the
			// state it records.
			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una serie di un calendario.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della serie del calendario</returns>
		public BIGCalendarSerieDB CalendarSerieData(ref SqlDataReader Reader)
		{
			var Result = new BIGCalendarSerieDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_CALENDAR"].Equals(DBNull.Value))
				Result.IDCalendar = Convert.ToInt32(Reader["ID_CALENDAR"]);
			if (!Reader["NAME"].Equals(DBNull.Value))
				Result.Name = Convert.ToString(Reader["NAME"]);
			if (!Reader["START_DATE"].Equals(DBNull.Value))
				Result.StartDate = Convert.ToDateTime(Reader["START_DATE"], Static.BIG.ITCultureInfo());
			if(!Reader["REPEAT_KIND"].Equals(DBNull.Value))
				Result.RepeatKind = (Static.Enum.CalendarSerieRepeatKind)Reader["REPEAT_KIND"];
			if (!Reader["REPEAT_EVERY"].Equals(DBNull.Value))
				Result.RepeatEvery = Convert.ToInt32(Reader["REPEAT_EVERY"]);
			if (!Reader["REPEAT_END_KIND"].Equals(DBNull.Value))
				Result.RepeatEndKind = (Static.Enum.CalendarSerieRepeatEndKind)Reader["REPEAT_END_KIND"];
			if (!Reader["REPEAT_END_TIMES"].Equals(DBNull.Value))
				Result.RepeatEndTimes = Convert.ToInt32(Reader["REPEAT_END_TIMES"]);
			if (!Reader["REPEAT_END_DATE"].Equals(DBNull.Value))
				Result.RepeatEndDate = Convert.ToDateTime(Reader["REPEAT_END_DATE"], Static.BIG.ITCultureInfo());
			if (!Reader["REPEAT_WEEK_DAYS"].Equals(DBNull.Value))
			{
				// REPEAT_WEEK_DAYS is read as text and scanned for single digits. The digits 1 to
				// 6 are the DayOfWeek values Monday to Saturday, while Sunday is checked as "7"
				// because DayOfWeek.Sunday is 0. For example, "1,3,7" sets Monday, Wednesday and
				// Sunday, and a "0" sets nothing. Because the check is a substring Contains,
				// separators are ignored and a digit matches in any position.
				var repeatWeekDays = Convert.ToString(Reader["REPEAT_WEEK_DAYS"]);

				// This branch only ever assigns true. Days whose digit is absent keep the
				// constructor's value, whereas the else branch below clears all seven explicitly.
				if (repeatWeekDays.Contains(((int)DayOfWeek.Monday).ToString()))
					Result.RepeatWeekDay_Monday = true;
				if (repeatWeekDays.Contains(((int)DayOfWeek.Tuesday).ToString()))
					Result.RepeatWeekDay_Tuesday = true;
				if (repeatWeekDays.Contains(((int)DayOfWeek.Wednesday).ToString()))
					Result.RepeatWeekDay_Wednesday = true;
				if (repeatWeekDays.Contains(((int)DayOfWeek.Thursday).ToString()))
					Result.RepeatWeekDay_Thursday = true;
				if (repeatWeekDays.Contains(((int)DayOfWeek.Friday).ToString()))
					Result.RepeatWeekDay_Friday = true;
				if (repeatWeekDays.Contains(((int)DayOfWeek.Saturday).ToString()))
					Result.RepeatWeekDay_Saturday = true;
				if (repeatWeekDays.Contains("7"))
					Result.RepeatWeekDay_Sunday = true;
			}
			else
			{
				// When the column is null, all seven flags are forced to false rather than left at
				// their defaults.
				Result.RepeatWeekDay_Monday = false;
				Result.RepeatWeekDay_Tuesday = false;
				Result.RepeatWeekDay_Wednesday = false;
				Result.RepeatWeekDay_Thursday = false;
				Result.RepeatWeekDay_Friday = false;
				Result.RepeatWeekDay_Saturday = false;
				Result.RepeatWeekDay_Sunday = false;
			}
			if (!Reader["REPEAT_MONTH_KIND"].Equals(DBNull.Value))
				Result.MonthRepeatKind = (Static.Enum.CalendarSerieMonthRepeatKind)Reader["REPEAT_MONTH_KIND"];

			// Called once every column, including the weekday flags, has been copied.
			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una connessione workstation client.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della richiesta</returns>
		public BIGPMSClientActionDB PMSClientActionData(ref SqlDataReader Reader)
		{
			var Result = new BIGPMSClientActionDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_WORKSTATION"].Equals(DBNull.Value))
				Result.IDWorkstation = Convert.ToInt32(Reader["ID_WORKSTATION"]);
			if (!Reader["PMS_WORKSTATION"].Equals(DBNull.Value))
				Result.PMSWorkstation = Convert.ToString(Reader["PMS_WORKSTATION"]);
			if (!Reader["ID_PMS_REQUEST"].Equals(DBNull.Value))
				Result.IDPMSRequest = Convert.ToInt32(Reader["ID_PMS_REQUEST"]);
			if (!Reader["KIND"].Equals(DBNull.Value))
				Result.ActionKind = (Static.Enum.PMSAction)Convert.ToInt32(Reader["KIND"]);
			if (!Reader["ID_CARD"].Equals(DBNull.Value))
				Result.IDCard = Convert.ToInt32(Reader["ID_CARD"]);
			if (!Reader["EXECUTION_TIMESTAMP"].Equals(DBNull.Value))
				Result.TimeStamp = Convert.ToDateTime(Reader["EXECUTION_TIMESTAMP"], Static.BIG.ITCultureInfo());
			if (!Reader["RESULT_CODE"].Equals(DBNull.Value))
				Result.ResultCode = (Static.Enum.PMSResult)Convert.ToInt32(Reader["RESULT_CODE"]);
			if (!Reader["RESULT_DESCRIPTION"].Equals(DBNull.Value))
				Result.ResultDescription = Convert.ToString(Reader["RESULT_DESCRIPTION"]);

			// Client actions have no related lookups, so only the copied columns are recorded
			// here.
			Result.UpdatePreviousValues();

			return Result;
		}

        /// <summary>
        /// Restituisce informazioni di una richiesta di connessione locale.
        /// </summary>
        /// <param name="Reader">Reader per leggere informazioni</param>
        /// <returns>Informazioni della richiesta</returns>
        public BIGPMSRequestToClientDB PMSRequestToClientData(ref SqlDataReader Reader)
        {
            // Receives the exception produced by the customer lookup below.
            Exception BIGException = null;

            var Result = new BIGPMSRequestToClientDB(ref _bigLogger, _connectionString, traceActive);

            if (!Reader["ID"].Equals(DBNull.Value))
                Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_WORKSTATION"].Equals(DBNull.Value))
				Result.IDWorkstation = Convert.ToInt32(Reader["ID_WORKSTATION"]);
			if (!Reader["PMS_WORKSTATION"].Equals(DBNull.Value))
				Result.PMSWorkstation = Convert.ToString(Reader["PMS_WORKSTATION"]);
			if (!Reader["KIND"].Equals(DBNull.Value))
				Result.RequestKind = (Static.Enum.PMSAction)Convert.ToInt32(Reader["KIND"]);
			if (!Reader["ID_CARD"].Equals(DBNull.Value))
				Result.IDCard = Convert.ToInt32(Reader["ID_CARD"]);
			if (!Reader["TIMESTAMP"].Equals(DBNull.Value))
                Result.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());

			// Aggiungo la card
			if (GetCardByIDCard(Result.IDCard, out BIGCardDB Card))
            {
                // Card, reservation and customer are loaded as a chain. The reservation is fetched
                // only if the card was found and has IDReservation greater than zero. The customer
                // is fetched only if the reservation was found, using its IDCustomer. A card with
                // IDReservation 0 therefore yields Card set, with Reservation and Customer left at
                // their defaults. If ID_CARD was null, the card lookup runs with the default
                // IDCard.
                Result.Card = Card;
				// Aggiungo la prenotazione
				if (Card.IDReservation > 0 && GetReservationByID(Card.IDReservation, out SelraLio Reservation))
				{
                    Result.Reservation = Reservation;
					// Aggiungo il cliente
					if (GetCustomerStaffByID(Reservation.IDCustomer, out BIGCustomerStaffDB Customer, out BIGException, true))
                        Result.Customer = Customer;
				}
            }

			// Aggiungo i client actions
			GetPMSClientActionsByRequestID(Result.ID, out List<BIGPMSClientActionDB> listClientActions);
            // The boolean returned by GetPMSClientActionsByRequestID is not checked, so
            // ClientActions takes whatever the out list holds, even when the lookup reports
            // failure.
            Result.ClientActions = listClientActions;

            // Runs after card, reservation, customer and client actions are attached, so all of
            // them are part of the recorded state.
            Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una workstation.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della workstation</returns>
		public BIGWorkstationDB WorkstationData(ref SqlDataReader Reader)
		{
			var Result = new BIGWorkstationDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["BIG_WORKSTATION"].Equals(DBNull.Value))
			{
				Result.BIGWorkstation = Convert.ToString(Reader["BIG_WORKSTATION"]);
			}
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
				Result.Description = Convert.ToString(Reader["DESCRIPTION"]);
			if (!Reader["PMS_WORKSTATION"].Equals(DBNull.Value))
				Result.PMSWorkstation = Convert.ToString(Reader["PMS_WORKSTATION"]);

			Result.UpdatePreviousValues();

			return Result;

		}

		/// <summary>
		/// Restituisce informazioni di una workstation gateway.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della workstation gateway</returns>
		public BIGWorkstationGatewayDB WorkstationGatewayData(ref SqlDataReader Reader)
		{
			var Result = new BIGWorkstationGatewayDB(ref _bigLogger, _connectionString, traceActive);

			// This record has no ID column; it is read only as the pair of BIG workstation ID and
			// gateway ID.
			if (!Reader["ID_BIG_WORKSTATION"].Equals(DBNull.Value))
				Result.IDBIGWorkstation = Convert.ToInt32(Reader["ID_BIG_WORKSTATION"]);
			if (!Reader["ID_GATEWAY"].Equals(DBNull.Value))
				Result.IDGateway = Convert.ToInt32(Reader["ID_GATEWAY"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una strisciata di accessi che contiene uno slot di tempo di un varco.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della strisciata</returns>
		public BIGMACTimeSlotDeviceDB MACTimeSlotDeviceData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACTimeSlotDeviceDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_DEVICE"].Equals(DBNull.Value))
				Result.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
			if (!Reader["ID_TIME_SLOT"].Equals(DBNull.Value))
				Result.IDTimeSlot = Convert.ToInt32(Reader["ID_TIME_SLOT"]);
			// INDEX is converted with Convert.ToInt32, which throws OverflowException if a wider
			// numeric column holds a value outside the int range.
			if (!Reader["INDEX"].Equals(DBNull.Value))
				Result.Index = Convert.ToInt32(Reader["INDEX"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una strisciata di accessi che contiene uno slot di tempo di un gruppo.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della strisciata</returns>
		public BIGMACGroupTimeSlotDB MACGroupTimeSlotData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACGroupTimeSlotDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_GROUP"].Equals(DBNull.Value))
				Result.IDGroup = Convert.ToInt32(Reader["ID_GROUP"]);
			if (!Reader["ID_TIME_SLOT"].Equals(DBNull.Value))
				Result.IDTimeSlot = Convert.ToInt32(Reader["ID_TIME_SLOT"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di un codice impianto associato a un varco.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni del codice impianto</returns>
		public BIGMACPlantCodeDeviceDB MACPlantCodeDeviceData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACPlantCodeDeviceDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_PLANT_CODE"].Equals(DBNull.Value))
				Result.IDPlantCode = Convert.ToInt32(Reader["ID_PLANT_CODE"]);
			if (!Reader["ID_DEVICE"].Equals(DBNull.Value))
				Result.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di un varco che appartiene a un gruppo.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni del varco</returns>
		public BIGMACGroupDeviceDB MACGroupDeviceData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACGroupDeviceDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["ID_GROUP"].Equals(DBNull.Value))
				Result.IDGroup = Convert.ToInt32(Reader["ID_GROUP"]);
			if (!Reader["ID_DEVICE"].Equals(DBNull.Value))
				Result.IDDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di un gruppo di varchi.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni del gruppo</returns>
		public BIGMACGroupDB MACGroupData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACGroupDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["NAME"].Equals(DBNull.Value))
				Result.Name = Convert.ToString(Reader["NAME"]);
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
				Result.Description = Convert.ToString(Reader["DESCRIPTION"]);
			// INSTANCEGUID is kept as a string, so the text is stored as returned, without Guid
			// parsing or format checks.
			if (!Reader["INSTANCEGUID"].Equals(DBNull.Value))
				Result.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
			if (!Reader["INDEX"].Equals(DBNull.Value))
				Result.Index = Convert.ToInt32(Reader["INDEX"]);
			if (!Reader["KIND"].Equals(DBNull.Value))
				Result.Kind = Convert.ToInt32(Reader["KIND"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di un codice impianto non associato a un varco.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni del codice impianto</returns>
		public BIGMACPlantCodeDB MACPlantCodeData(ref SqlDataReader Reader)
		{
			var Result = new BIGMACPlantCodeDB(ref _bigLogger, _connectionString, traceActive);

			if (!Reader["ID"].Equals(DBNull.Value))
				Result.ID = Convert.ToInt32(Reader["ID"]);
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
				Result.Description = Convert.ToString(Reader["DESCRIPTION"]);
			if (!Reader["INSTANCEGUID"].Equals(DBNull.Value))
				Result.InstanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
			// CODE is converted to int, so a wider numeric column with a value beyond the int
			// range throws OverflowException instead of being truncated.
			if (!Reader["CODE"].Equals(DBNull.Value))
				Result.Code = Convert.ToInt32(Reader["CODE"]);

			Result.UpdatePreviousValues();

			return Result;
		}

		/// <summary>
		/// Restituisce informazioni di una macro del sistema.
		/// </summary>
		/// <param name="Reader">Reader per leggere informazioni</param>
		/// <returns>Informazioni della macro del sistema</returns>
		public BIGMacroDB MacroData(ref SqlDataReader Reader)
		{
			var Result = new BIGMacroDB(ref _bigLogger, _connectionString, traceActive);

			if(!Reader["ID"].Equals(DBNull.Value))
				Result.ID=Convert.ToInt32(Reader["ID"]);
			if (!Reader["NAME"].Equals(DBNull.Value))
				Result.Name = Convert.ToString(Reader["NAME"]);
			// The USERNAME column is stored in UserNameEdit.
			if (!Reader["USERNAME"].Equals(DBNull.Value))
				Result.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
			if (!Reader["TIMESTAMP"].Equals(DBNull.Value))
				Result.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
			if (!Reader["DESCRIPTION"].Equals(DBNull.Value))
				Result.Description = Convert.ToString(Reader["DESCRIPTION"]);
			if(!Reader["HELPFILE"].Equals(DBNull.Value))
				Result.SetByteArray((byte[])Reader["HELPFILE"]);
			// LoadDetails runs after ID and the other columns are set. The out text it returns is
			// not inspected here, and the macro is returned either way.
			Result.LoadDetails(out string exception);

			// Called after LoadDetails, so the loaded details are included in what it records.
			Result.UpdatePreviousValues();

			return Result;
		}

		#endregion

	}
}
