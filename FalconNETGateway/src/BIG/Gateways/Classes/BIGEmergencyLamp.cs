/*
 * Holds the configuration of one emergency lamp: its identity, device family, manufacturer system,
 * state and result addresses, and the main and middle group names. An instance is filled either
 * through the property setters or, in one step, from the current row of a SqlDataReader. Database
 * NULLs leave the matching field at its default. The main group name is derived from the row's
 * custom id, with a prefix chosen by device family.
 */
using System;

using BIG.Static;

using System.Data.SqlClient;

using Enum = BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    public class BIGEmergencyLamp
    {

        private int id;
        private string name;
        private Enum.DeviceFamily deviceFamily;
        private Enum.ManufacturerSystem manufacturer;
        private string stateAddress;
        private string resultAddress;

		private string mainGroup;
		private string middleGroup;

		/// <summary>
		/// Starts as an empty string when the lamp is built from a reader, not null; the
		/// parameterless constructor leaves it null.
		/// </summary>
		private string previous_value;

        public int Id
        {
            get { return id; }
            set { this.id = value; }
        }

        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public string StateAddress
        {
            get { return stateAddress; }
            set { this.stateAddress = value; }
        }

        public string ResultAddress
        {
            get { return resultAddress; }
            set { this.resultAddress = value; }
        }

        public string MainGroup
        {
            get { return mainGroup; }
            set { this.mainGroup = value; }
        }

        public string MiddleGroup
        {
            get { return middleGroup; }
            set { this.middleGroup = value; }
        }

        public Enum.DeviceFamily DeviceFamily
        {
            get { return deviceFamily; }
            set { this.deviceFamily = value; }
        }

        public Enum.ManufacturerSystem Manufacturer
        {
            get { return manufacturer; }
            set { this.manufacturer = value; }
        }


		public string PreviousValue
		{
			 get { return previous_value; }
			 set { this.previous_value = value; }
		}

        public BIGEmergencyLamp()
        {
        }


		/// <summary>
		/// Reads the row the reader is already positioned on and does not advance it. Each column
		/// is tested against DBNull before conversion, because Convert on DBNull would throw.
		/// </summary>
		public BIGEmergencyLamp(ref SqlDataReader Reader)
		{
			if (Reader["NAME"] != System.DBNull.Value)
				this.name = Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

			if (Reader["ID"] != System.DBNull.Value)
				this.id = Convert.ToInt32(Reader["ID"]);

			if (Reader["DEVICE_FAMILY"] != System.DBNull.Value)
				this.deviceFamily = (Enum.DeviceFamily) Convert.ToInt32(Reader["DEVICE_FAMILY"]);

			if (Reader["MANUFACTURER_SYSTEM"] != System.DBNull.Value)
				this.manufacturer = (Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);

			if (Reader["ADDRESS"] != System.DBNull.Value)
				this.stateAddress = Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));

			if (Reader["ADDRESSRESULT"] != System.DBNull.Value)
				this.resultAddress = Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESSRESULT"]));

			// DEVICE_FAMILY must be read before this test. If that column was NULL, the test
			// compares the enum's default value. For example, a CUSTOM_ID of 7 gives "DGNS_0007"
			// for a DALI gateway and "GWEM_0007" otherwise. The "0000" format pads but never
			// truncates, so 12345 gives "DGNS_12345".
			if (this.deviceFamily == Enum.DeviceFamily.DALIGateway)
			{
				if (Reader["CUSTOM_ID"] != System.DBNull.Value)
					this.mainGroup = "DGNS_" + Convert.ToInt32(Reader["CUSTOM_ID"]).ToString("0000");

				this.middleGroup = "0";
			}
			else
			{
				if (Reader["CUSTOM_ID"] != System.DBNull.Value)
					this.mainGroup = "GWEM_" + Convert.ToInt32(Reader["CUSTOM_ID"]).ToString("0000");

				this.middleGroup = "0";
			}


			// Blank starting value so that later reads of PreviousValue on a reader-built lamp
			// never see null.
			previous_value = "";
		}
	}
}
