/*
 * Describes one environment for display: room number, beds, description, gateway, access
 * manufacturer system, parent area and lock state. The reader constructor copies non-NULL columns.
 * It also turns the reservation state, and for reservations in progress the person's presence,
 * into an EnvironmentState. IconState then picks an icon number from 1 to 4 using the reservation
 * count, the cleaning and minibar flags and that state. The parameterless constructor leaves every
 * field at its default.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGEnvironmentExtended
    {
        /// <summary>
        /// Read-only through ID and assigned only by the reader constructor.
        /// </summary>
        private int id = 0;

        private string instanceguid = "";

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Filled from ReservationCounter. Zero means free, and any other value counts as occupied
        /// in IconState.
        /// </summary>
        private int reservationCounter = 0;

        private string roomNumber = "";

        private string environmentDescription = "";

        private string beds = "";

        /// <summary>
        /// Configured is also the result when STATE is NULL, since nothing else in the constructor
        /// assigns this field.
        /// </summary>
        private Static.Enum.EnvironmentState environmentState = Static.Enum.EnvironmentState.Configured;

        /// <summary>
        /// isClean and isMinibarOK default to true, so NULL cleaning or minibar columns count as
        /// fine and do not push IconState to 2.
        /// </summary>
        private bool isClean = true;

        private bool isMinibarOK = true;

        private string gatewayName = "";

        private Static.Enum.EnvironmentType environmentType;

        private int idParentArea = 0;

        private Static.Enum.EnvironmentDeviceLockedState locked;

        private Static.Enum.ManufacturerSystem accessControlManufacturerSystem = Static.Enum.ManufacturerSystem.Melveto_DUEH;

        private string customSetting = "";


        /// <summary>
        /// accessStrategy and timeSlotEnable are not read by the reader constructor; they keep
        /// their defaults unless set through their properties.
        /// </summary>
        private Static.Enum.AccessStrategy accessStrategy;

        private bool timeSlotEnable = false;

        /// <summary>
        /// Example: counter 0 and isMinibarOK false give 2. Counter 2 with state Inspected gives 4;
        /// Inspected is set when the reservation state is CheckOut. Counter 2 with state Missing
        /// gives 3, because only Inspected yields 4 among occupied environments.
        /// </summary>
        public int IconState
        {
            get
            {
                int icon = 1; // L'ambiente è libero (nessuna prenotazione) e pulito.

                if (this.reservationCounter == 0)
                {
                    // L'ambiente o l'area è libero (nessuna prenotazione)

                    if (this.isClean == false || this.isMinibarOK == false)
                    {
                        // L'ambiente è sporco, serve la pulizia dei locali.
                        // Il minibar non è a posto, consumi non conteggiati.
                        icon = 2;
                    }
                    else
                    {
                        // L'ambiente è libero (nessuna prenotazione) e pulito.
                        icon = 1;
                    }
                }
                else
                {
                    // L'ambiente o l'area è occupato (con prenotazione)

                    if (this.environmentState == Static.Enum.EnvironmentState.Inspected)
                    {
                        // L'ambiente è in revisione.
                        icon = 4;
                    }
                    else
                    {
                        // L'ambiente o l'area è occupato (con prenotazione)
                        icon = 3;
                    }
                }

                return icon;
            }
        }

        public string InstanceGUID
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        public string EnvironmentDescription
        {
            get { return environmentDescription; }
        }

        public string GatewayName
        {
            get { return gatewayName; }
        }

        public string RoomNumber
        {
            get { return roomNumber; }
        }

        public string Beds
        {
            get { return beds; }
        }

        public bool IsClean
        {
            get { return isClean; }
        }

        public bool IsMinibarOK
        {
            get { return isMinibarOK; }
        }

        public Static.Enum.EnvironmentState EnvironmentState
        {
            get { return environmentState; }
            set { environmentState = value; }
        }

        public Static.Enum.EnvironmentType EnvironmentType
        {
            get { return environmentType; }
            set { environmentType = value; }
        }

        public int IDParentArea
        {
            get { return idParentArea; }
            set { idParentArea = value; }
        }

        public Static.Enum.EnvironmentDeviceLockedState Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        public Static.Enum.ManufacturerSystem AccessControlManufacturerSystem
        {
            get { return accessControlManufacturerSystem; }
            set { accessControlManufacturerSystem = value; }
        }

        public string CustomSetting
        {
            get { return customSetting; }
            set { customSetting = value; }
        }

        public Static.Enum.AccessStrategy AccessStrategy
        {
            get { return accessStrategy; }
            set { accessStrategy = value; }
        }

        public bool TimeSlotEnable
        {
            get { return timeSlotEnable; }
            set { timeSlotEnable = value; }
        }



        public BIGEnvironmentExtended()
        {

        }

        public BIGEnvironmentExtended(ref SqlDataReader Reader)
        {
            if (DBNull.Value.Equals(Reader["ID"]) == false)
            {
                this.id = Convert.ToInt32(Reader["ID"]);
            };

            if (DBNull.Value.Equals(Reader["ENVIRONMENT_INSTANCEGUID"]) == false)
            {
                // The GUID text is passed through SQLToStr, while N_ROOM, BEDS and CustomSetting
                // below are kept as returned.
                this.instanceguid = Static.Conversion.SQLToStr(Convert.ToString(Reader["ENVIRONMENT_INSTANCEGUID"]));
            };

            if (DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]) == false)
            {
                this.environmentDescription = Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
            };




            if (DBNull.Value.Equals(Reader["N_ROOM"]) == false)
            {
                this.roomNumber = Convert.ToString(Reader["N_ROOM"]);
            };


            if (DBNull.Value.Equals(Reader["BEDS"]) == false)
            {
                this.beds = Convert.ToString(Reader["BEDS"]);
            };

            if (DBNull.Value.Equals(Reader["CustomSetting"]) == false)
            {
                this.customSetting = Convert.ToString(Reader["CustomSetting"]);
            };



            // Stato pulizie.

            if (DBNull.Value.Equals(Reader["STATE_CLEANING"]) == false)
            {
                this.isClean = Static.Conversion.GetBoolFromObjectValue(Reader["STATE_CLEANING"].ToString());
            }

            // Stato minibar.

            if (DBNull.Value.Equals(Reader["STATE_MINIBAR"]) == false)
            {
                this.isMinibarOK = Static.Conversion.GetBoolFromObjectValue(Reader["STATE_MINIBAR"].ToString());
            }

            // Prenotazione associata all'ambiente.

            if (DBNull.Value.Equals(Reader["ReservationCounter"]) == false)
            {
                this.reservationCounter = Convert.ToInt32(Reader["ReservationCounter"]);
            };


            // Tipo di ambiente.
            if (DBNull.Value.Equals(Reader["TYPE_ENVIRONMENT"]) == false)
            {
                this.environmentType = (Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);
            };



            //Stato ambiente.
            if (DBNull.Value.Equals(Reader["STATE"]) == false)
            {

                // CheckOut maps to Inspected. InProgress depends on STATE_PERSON. Any other
                // reservation state maps to Configured. The STATE text is parsed again for each
                // comparison.
                if (Static.StringToEnum.ReservationStateFromString(Reader["STATE"].ToString()) == Static.Enum.ReservationState.CheckOut)
                {
                    environmentState = Static.Enum.EnvironmentState.Inspected;
                }
                else if (Static.StringToEnum.ReservationStateFromString(Reader["STATE"].ToString()) == Static.Enum.ReservationState.InProgress)
                {
                    // If STATE_PERSON is NULL, environmentState is left at its default,
                    // Configured.
                    if (DBNull.Value.Equals(Reader["STATE_PERSON"]) == false)
                    {
                        // Only a person marked NonPresent makes the environment Missing; any other
                        // person state gives Configured.
                        if (Static.StringToEnum.CustomerStaffStateFromString(Reader["STATE_PERSON"].ToString()) == Static.Enum.CustomerStaffState.NonPresent)
                        {
                            environmentState = Static.Enum.EnvironmentState.Missing;
                        }
                        else  // Nessuno c'è la camera viene sobbarcata nelle operazioni a fine giornata.
                        {
                            environmentState = Static.Enum.EnvironmentState.Configured;
                        }

                    }

                }
                else
                {
                    environmentState = Static.Enum.EnvironmentState.Configured;
                }
            }




            //Sistema di accesso.
            if (DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]) == false)
            {
                // Cast without a range check; an unknown code is stored as a raw enum value.
                accessControlManufacturerSystem = (Static.Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);
            }


            //Gateway.
            if (DBNull.Value.Equals(Reader["GATEWAY_NAME"]) == false)
            {
                gatewayName = Static.Conversion.SQLToStr(Convert.ToString(Reader["GATEWAY_NAME"]));
            }


            if (DBNull.Value.Equals(Reader["ID_AREA"]) == false)
            {
                idParentArea = Convert.ToInt32(Reader["ID_AREA"]);
            }


            if (DBNull.Value.Equals(Reader["ENVIRONMENT_LOCKED"]) == false)
            {

                // Cast without a range check, so the lock state holds whatever number the column
                // contains.
                this.locked = (Static.Enum.EnvironmentDeviceLockedState)Convert.ToInt32(Reader["ENVIRONMENT_LOCKED"]);
            }
        }
    }
}
