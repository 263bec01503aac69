/*
 * Holds one property defined for a known device, read once from a data-reader row and exposed
 * read-only. The optional DuringUpdateDB flag lets the same constructor work on rows that lack the
 * four default-value columns.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Classe di servizio e rappresenta una propietà definita per dispositivi note/conosciuti nel sistema
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGKnownDeviceProperty : IBIGKnownDeviceProperty
    {
        private int idDeviceKind = 0;
        private int idKnownDevice = 0;
        private int propertyID = 0;
        private string propertyDescription = "";
        private string gatewayDataFormat = "";
        private string hiLevelDataFormat = "";
        private bool useAsCounter = false;
        /// <summary>
        /// These values remain when a column is NULL or skipped: -1 for the unit and the payment
        /// profile, a factor of 1 and the counter flag off.
        /// </summary>
        private int defaultUM = -1;
        private double defaultFactor = 1;
        private int defaultPaymentProfile = -1;

        public int IDDeviceKind
        {
            get { return idDeviceKind; }
        }

        public int IDKnownDevice
        {
            get { return idKnownDevice; }
        }

        public int PropertyID
        {
            get { return propertyID; }
        }

        public string PropertyDescription
        {
            get { return propertyDescription; }
        }

        public string GatewayDataFormat
        {
            get { return gatewayDataFormat; }
        }

        public string HiLevelDataFormat
        {
            get { return hiLevelDataFormat; }
        }

        public bool UseAsCounter
        {
            get { return useAsCounter; }
        }

        public int DefaultUM
        {
            get { return defaultUM; }
        }

        public double DefaultFactor
        {
            get { return defaultFactor; }
        }

        public int DefaultPaymentProfile
        {
            get { return defaultPaymentProfile; }
        }


        public BIGKnownDeviceProperty()
        {
            
        }

        /// <summary>
        /// Each column is read only when it is not DBNull; otherwise the field keeps its
        /// initializer.
        /// </summary>
        public BIGKnownDeviceProperty(ref SqlDataReader Reader, bool DuringUpdateDB = false)
        {
            if (!Convert.IsDBNull(Reader["ID_DEVICE_KIND"]))
                idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);

            // The ID_MELVETO_DEVICE column fills IDKnownDevice.
            if (!Convert.IsDBNull(Reader["ID_MELVETO_DEVICE"]))
                idKnownDevice = Convert.ToInt32(Reader["ID_MELVETO_DEVICE"]);

            if (!Convert.IsDBNull(Reader["PROPERTY_IDENTIFICATION"]))
                propertyID = Convert.ToInt32(Reader["PROPERTY_IDENTIFICATION"]);

            if (!Convert.IsDBNull(Reader["DESCRIPTION"]))
                propertyDescription = Convert.ToString(Reader["DESCRIPTION"]);

            if (!Convert.IsDBNull(Reader["GATEWAYDATAFORMAT"]))
                gatewayDataFormat = Convert.ToString(Reader["GATEWAYDATAFORMAT"]);

            if (!Convert.IsDBNull(Reader["HILEVELDATAFORMAT"]))
                hiLevelDataFormat = Convert.ToString(Reader["HILEVELDATAFORMAT"]);

            // With DuringUpdateDB true, the USE_AS_COUNTER, DEFAULT_UM, DEFAULT_FACTOR and
            // DEFAULT_PAYMENT_PROFILE columns are never accessed, so the reader need not contain
            // them. Asking SqlDataReader for a column name it lacks throws
            // IndexOutOfRangeException.
            if (!DuringUpdateDB)
            {
                if (!Convert.IsDBNull(Reader["USE_AS_COUNTER"]))
                    useAsCounter = Conversion.GetBoolFromObjectValue(Reader["USE_AS_COUNTER"].ToString());

                if (!Convert.IsDBNull(Reader["DEFAULT_UM"]))
                    defaultUM = Convert.ToInt32(Reader["DEFAULT_UM"].ToString());

                if (!Convert.IsDBNull(Reader["DEFAULT_FACTOR"]))
                    defaultFactor = Convert.ToDouble(Reader["DEFAULT_FACTOR"].ToString());

                if (!Convert.IsDBNull(Reader["DEFAULT_PAYMENT_PROFILE"]))
                    defaultPaymentProfile = Convert.ToInt32(Reader["DEFAULT_PAYMENT_PROFILE"].ToString());

            }
        }
    }
}
