using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

using Microsoft.Win32;
using BIG.Database;
using BIG.Static;
using BIG.Database.Classes.Web.Interface;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
	/// Class that represents a
	/// gateway to be linked to the RMS server.
	/// </summary>
    public class BIGFinalGateway
	{

		#region Properties

		private int id = 0;
		private int kind = 0;
		private string instanceGUID = "";
		private string description = "";
		/// <summary>
		/// Without a STATUS column value this stays at the enum's default, which is the member
		/// equal to 0.
		/// </summary>
		private Enum.GatewayStatus status;
		/// <summary>
		/// Defaults to true, so a DBNull ACTIVE column leaves the gateway enabled.
		/// </summary>
		private bool active = true;
		private int failedBusOperationCount = 0;

		/// <summary>
		/// Unique identificier of the gateway
		/// </summary>
		public int Id
		{
			get 
			{
				return id;
			}
			set 
			{
				id = value;
			}
		}

		/// <summary>
		/// Kind of device to be linked to the RMS server.
		/// </summary>
		public int Kind
		{
			get
			{
				return kind;
			}
			set 
			{
				kind = value;
			}
		}

		/// <summary>
		/// GUID of the gateway BUS.
		/// </summary>
		public string InstanceGUID
		{
			get 
			{
				return instanceGUID;
			}
			set 
			{
				instanceGUID=value;
			}
		}

		/// <summary>
		/// Description of the device to be linked to the RMS server.
		/// </summary>
		public string Description
		{
			get 
			{
				return description;
			}
			set 
			{
				description=value;
			}
		}

		/// <summary>
		/// Status of the device to be linked to the RMS server.
		/// </summary>
		public Enum.GatewayStatus Status
		{
			get 
			{
				return status;
			}
			set 
			{
				status=value;
			}
		}

		/// <summary>
		/// Indicates if device is enabled to be linked to the RMS server.
		/// </summary>
		public bool Active
		{
			get 
			{
				return active;
			}
			set 
			{
				active=value;
			}
		}

		/// <summary>
		/// Number of failed bus operations, that is only valid for directstation gateway binded to waiting, pending or undefined status.
		/// In such a case, this value indicates that the BUS cannot be reached, showing the number of successive failed attempts.
		/// </summary>
		public int FailedBusOperationCount
		{
			get
			{
				return failedBusOperationCount;
			}
			set
			{
				failedBusOperationCount = value;
			}
		}

		#endregion

		/// <summary>
		/// Builder of the class "BIGFinalGateway".
		/// </summary>
		public BIGFinalGateway()
		{
		}

		/// <summary>
		/// Builder of the class "BIGFinalGateway".
		/// </summary>
        /// <param name="Kind">Kind of device to be linked to the RMS server</param>
        /// <param name="InstanceGUID">GUID of the gateway</param>
		/// <param name="Active">Indicates if device is enabled to be linked to the RMS server</param>
		/// <param name="Description">Description of the device to be linked to the RMS server</param>
		/// <param name="Status">Status of the device to be linked to the RMS server</param>
		/// <param name="FailedBusOperationCount">Number of failed bus operations, that is only valid for directstation gateway binded to waiting, pending or udefined status.
		/// In such a case, this value indicates that the BUS cannot be reached, showing the number of successive failed attempts.</param>
		public BIGFinalGateway(int Kind, string InstanceGUID, bool Active, string Description, BIG.Static.Enum.GatewayStatus Status, int FailedBusOperationCount)
		{
			// This constructor does not set id, which stays 0 until the Id property is assigned.
			kind = Kind;
			instanceGUID = InstanceGUID;
			description = Description;
			status = Status;
			failedBusOperationCount= FailedBusOperationCount;
			active = Active;
		}

		/// <summary>
		/// Builder of the class "BIGFinalGateway".
		/// </summary>
		/// <param name="Reader">SQL Data reader used to extract data</param>
		public BIGFinalGateway(ref SqlDataReader Reader)
		{
			if (!System.DBNull.Value.Equals(Reader["ID"]))
			{
				id = Convert.ToInt32(Reader["ID"]);
			}
			if (!System.DBNull.Value.Equals(Reader["KIND"]))
			{
                kind = Convert.ToInt32(Reader["KIND"]);
			}
			if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
			{
				description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
			}
			if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
			{
				instanceGUID = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
			}
			if (!System.DBNull.Value.Equals(Reader["FAILEDBUSOPERATIONS"]))
			{
				failedBusOperationCount = Convert.ToInt32(Reader["FAILEDBUSOPERATIONS"]);
			}
			if (!System.DBNull.Value.Equals(Reader["STATUS"]))
			{
				// The integer is cast straight to the enum; a number with no matching member is
				// kept as is without any error.
				status = (Enum.GatewayStatus)Convert.ToInt32(Reader["STATUS"]);
			}
			if (!System.DBNull.Value.Equals(Reader["ACTIVE"]))
			{
                // The conversion of the ACTIVE object to bool is delegated to a shared helper,
                // since the column may not hold a plain bit.
                active = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE"]);
			}
		}
	}

}
