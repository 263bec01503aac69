namespace BIG.Database.Classes.Web.Interface
{
    /// <summary>
    /// Defines the <see cref="IBIGAddress" />.
    /// </summary>
    public interface IBIGAddress
    {
        #region properties

        /// <summary>
        /// Gets the ID.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Gets the Handle.
        /// </summary>
        int Handle { get; }

        /// <summary>
        /// Gets the Address.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the FullName.
        /// </summary>
        string FullName { get; }


        /// <summary>
        /// Gets the GatewayDescription.
        /// </summary>
        string GatewayDescription { get; }

        /// <summary>
        /// Gets the HiLevelDataFormat.
        /// </summary>
        string HiLevelDataFormat { get; }

        /// <summary>
        /// Gets the GatewayDataFormat.
        /// </summary>
        string GatewayDataFormat { get; }


        /// <summary>
        /// Gets the NRoom.
        /// </summary>
        string NRoom { get; }

        /// <summary>
        /// Gets the RoomDescription.
        /// </summary>
        string RoomDescription { get; }

        /// <summary>
        /// Gets a value indicating whether ReadOnly.
        /// </summary>
        bool ReadOnly { get; }

        /// <summary>
        /// Gets or sets a value indicating whether LogRequired.
        /// </summary>
        bool LogRequired { get; set; }

        /// <summary>
        /// Gets or sets the ReadInterval.
        /// </summary>
        int ReadInterval { get; set; }

        /// <summary>
        /// Gets or sets the ReadIntervalForModBusRangeID.
        /// </summary>
        int ReadIntervalForModBusRangeID { get; set; }

        /// <summary>
        /// Gets the AutomaticReadInterval.
        /// </summary>
        int AutomaticReadInterval { get; }

        /// <summary>
        /// Gets or sets a value indicating whether ServiceRead.
        /// </summary>
        bool ServiceRead { get; set; }

         /// <summary>
        /// Gets the LastValue.
        /// </summary>
        string LastValue { get; }

        /// <summary>
        /// Gets the LastValueDay.
        /// </summary>
        string LastValueDay { get; }

        /// <summary>
        /// Gets the LastValueTime.
        /// </summary>
        string LastValueTime { get; }

        /// <summary>
        /// Gets the DeviceKindName.
        /// </summary>
        string DeviceKindName { get; }

        /// <summary>
        /// Gets or sets the LogValueMinChange.
        /// </summary>
        double LogValueMinChange { get; set; }

        /// <summary>
        /// Gets or sets the LogSecondsElapsed.
        /// </summary>
        int LogSecondsElapsed { get; set; }


        /// <summary>
        /// Gets or sets the SendValueMinChange.
        /// </summary>
        double SendValueMinChange { get; set; }

        /// <summary>
        /// Gets or sets the SendSecondsElapsed.
        /// </summary>
        int SendSecondsElapsed { get; set; }

        /// <summary>
        /// Gets the Methods.
        /// </summary>
        string Methods { get; }

        /// <summary>
        /// Gets the ModbusRangeID.
        /// </summary>
        int ModbusRangeID { get; }

        /// <summary>
        /// Gets or sets a value indicating whether MinAllowedValueNull.
        /// </summary>
        bool MinAllowedValueNull { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether MaxAllowedValueNull.
        /// </summary>
        bool MaxAllowedValueNull { get; set; }

        /// <summary>
        /// Gets or sets the MinAllowedValue.
        /// </summary>
        double MinAllowedValue { get; set; }

        /// <summary>
        /// Gets or sets the MaxAllowedValue.
        /// </summary>
        double MaxAllowedValue { get; set; }

        /// <summary>
        /// Gets or sets the MinAllowedValueLog.
        /// </summary>
        double MinAllowedValueLog { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether MaxAllowedValueNullLog.
        /// </summary>
        bool MaxAllowedValueNullLog { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether MinAllowedValueNullLog.
        /// </summary>
        bool MinAllowedValueNullLog { get; set; }

        /// <summary>
        /// Gets or sets the MaxAllowedValueLog.
        /// </summary>
        double MaxAllowedValueLog { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether RestoreAfterReset.
        /// </summary>
        bool RestoreAfterReset { get; set; }

        /// <summary>
        /// Gets or sets the LogOffset.
        /// </summary>
        double LogOffset { get; set; }

        /// <summary>
        /// Gets or sets the CounterKind.
        /// </summary>
        BIG.Static.Enum.AddressesCounterKind CounterKind { get; set; }

        /// <summary>
        /// Gets or sets the IdMeasureUnit.
        /// </summary>
        int IdMeasureUnit { get; set; }
        #endregion properties
    }
}
