namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGCustomInterfaceAddress" />.
    /// </summary>
    public interface IBIGCustomInterfaceAddress
    {
        #region properties

        /// <summary>
        /// Gets the ID.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Gets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; }

        /// <summary>
        /// Gets the Address.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the FullName.
        /// </summary>
        string FullName { get; }


        /// <summary>
        /// Gets the HiLevelDataFormat.
        /// </summary>
        string HiLevelDataFormat { get; }

        /// <summary>
        /// Gets the LastState.
        /// </summary>
        string LastState { get; }

        /// <summary>
        /// Gets the StatesCount.
        /// </summary>
        int StatesCount { get; }

        /// <summary>
        /// Gets or sets the LastValue.
        /// </summary>
        string LastValue { get; set; }

        /// <summary>
        /// Gets or sets the LastTechValue.
        /// </summary>
        string LastTechValue { get; set; }

        /// <summary>
        /// Gets or sets the LastValueTimestamp.
        /// </summary>
        string LastValueTimestamp { get; set; }

        /// <summary>
        /// Gets the Quality.
        /// </summary>
        string Quality { get; }

        /// <summary>
        /// Gets the NRoom.
        /// </summary>
        string NRoom { get; }

        /// <summary>
        /// Gets the RoomDescription.
        /// </summary>
        string RoomDescription { get; }

        /// <summary>
        /// Gets the States.
        /// </summary>
        string States { get; }

        /// <summary>
        /// Gets a value indicating whether IsAVariable.
        /// </summary>
        bool IsAVariable { get; }

        /// <summary>
        /// Gets the MethodsCount.
        /// </summary>
        int MethodsCount { get; }

        /// <summary>
        /// Gets a value indicating whether ReadOnly.
        /// </summary>
        bool ReadOnly { get; }

        /// <summary>
        /// Gets the UserLanguage.
        /// </summary>
        string UserLanguage { get; }

        /// <summary>
        /// Gets the MeasureUnit.
        /// </summary>
        string MeasureUnit { get; }
        #endregion properties

        #region methods

        /// <summary>
        /// The Method.
        /// </summary>
        /// <param name="index">The index<see cref="int"/>.</param>
        /// <returns>The <see cref="BIGMethod"/>.</returns>
        BIGMethod Method(int index);

        /// <summary>
        /// The GetMethodByValue.
        /// </summary>
        /// <param name="Value">The Value<see cref="string"/>.</param>
        /// <returns>The <see cref="BIGMethod"/>.</returns>
        BIGMethod GetMethodByValue(string Value);

        /// <summary>
        /// The State.
        /// </summary>
        /// <param name="Index">The Index<see cref="int"/>.</param>
        /// <returns>The <see cref="BIGState"/>.</returns>
        BIGState State(int Index);

        /// <summary>
        /// The GetStateByValue.
        /// </summary>
        /// <param name="value">The value<see cref="string"/>.</param>
        /// <returns>The <see cref="BIGState"/>.</returns>
        BIGState GetStateByValue(string value);

        /// <summary>
        /// Gets or sets the IDDeviceKind.
        /// </summary>
        int IDDeviceKind { get; set; }

        /// <summary>
        /// Gets or sets the IDNormalImage.
        /// </summary>
        int IDNormalImage { get; set; }

        /// <summary>
        /// Gets or sets the MinAllowedValueNull.
        /// </summary>
        bool MinAllowedValueNull { get; set; }

        /// <summary>
        /// Gets or sets the MinAllowedValue.
        /// </summary>
        double MinAllowedValue { get; set; }

        /// <summary>
        /// Gets or sets the MaxAllowedValueNull.
        /// </summary>
        bool MaxAllowedValueNull { get; set; }

        /// <summary>
        /// Gets or sets the MaxAllowedValue.
        /// </summary>
        double MaxAllowedValue { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceUserValue.
        /// </summary>
        string ReferenceUserValue { get; set; }

        /// <summary>
        /// Gets or sets the UserOffsetLower.
        /// </summary>
        string UserOffsetLower { get; set; }

        /// <summary>
        /// Gets or sets the UserOffsetGreater.
        /// </summary>
        string UserOffsetGreater { get; set; }
        #endregion methods
    }
}
