namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGMelvetoDeviceDeviceKindDB" />.
    /// </summary>
    public interface IBIGMelvetoDeviceDeviceKindDB
    {
        #region (de)serialize
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToDelete.
        /// </summary>
        bool ToDelete { get; set; }

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="ExceptionMessage">The ExceptionMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);
        #endregion (de)serialize

        #region properties
        /// <summary>
        /// Gets or sets the IdDeviceKind.
        /// </summary>
        int IdDeviceKind { get; set; }

        /// <summary>
        /// Gets or sets the IdMelvetoDevice.
        /// </summary>
        int IdMelvetoDevice { get; set; }

        /// <summary>
        /// Gets or sets the PropertyIdentification.
        /// </summary>
        int PropertyIdentification { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Fromdatabank.
        /// </summary>
        bool Fromdatabank { get; set; }

        /// <summary>
        /// Gets or sets the HighLeveDataFormat.
        /// </summary>
        string HighLeveDataFormat { get; set; }

        /// <summary>
        /// Gets or sets the GatewayDataFormat.
        /// </summary>
        string GatewayDataFormat { get; set; }

        /// <summary>
        /// Gets or sets the LoraAddressDecodingIdValue.
        /// </summary>
        string LoraAddressDecodingIdValue { get; set; }

        /// <summary>
        /// Gets or sets the LoraIdentificatorDescription.
        /// </summary>
        string LoraIdentificatorDescription { get; set; }

        /// <summary>
        /// Gets or sets the LoraDefaultEncode.
        /// </summary>
        string LoraDefaultEncode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether UseAsCounter.
        /// </summary>
        bool UseAsCounter { get; set; }

        /// <summary>
        /// Gets or sets the DefaultUM.
        /// </summary>
        int DefaultUM { get; set; }

        /// <summary>
        /// Gets or sets the DefaultFactor.
        /// </summary>
        double DefaultFactor { get; set; }

        /// <summary>
        /// Gets or sets the DefaultPaymentProfile.
        /// </summary>
        int DefaultPaymentProfile { get; set; }
        #endregion properties
    }
}
