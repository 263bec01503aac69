namespace Melveto.WCS.Package
{
    #region ChangeTextStatusDelegate
    /// <summary>
    /// The callbacks below have no parameters unless stated, and each file holds only its
    /// signature.
    /// </summary>
    internal delegate void ChangeTextStatusDelegate(string Message);
    #endregion

    #region ShowOKMessageDelegate
    internal delegate void ShowOKMessageDelegate();
    #endregion

    #region CloseWCSDelegate
    internal delegate void CloseWCSDelegate();
    #endregion

    #region RefreshSummerWinterTextDelegate
    /// <summary>
    /// delagate nel caso cambi qualcosa su KNX per refresh dello stato dell'oggetto
    /// </summary>
    internal delegate void RefreshSummerWinterTextDelegate();
    #endregion

	#region RefreshThermostatDataDelegate
	internal delegate void RefreshThermostatDataDelegate();
	#endregion

	#region ClearSupervisioneDelegate
	/// <summary>
	/// Delegate per la compilazione delle zone dal designer
	/// </summary>
	internal delegate void ClearSupervisioneDelegate();
    #endregion

    #region ClientNotAcceptedDelegate
    /// <summary>
    /// delegate in caso non sia possibile acceettare + client connessi
    /// </summary>
    internal delegate void ClientNotAcceptedDelegate();
    #endregion

    #region MaxRoomAcceptedWarningDelegate
    /// <summary>
    /// Delegate nel caso vengono lanciati troppi  richieste di notifica da cambio di stato delle camere
    /// </summary>
    internal delegate void MaxRoomAcceptedWarningDelegate();
    #endregion

    #region EndRepeat
    /// <summary>
    /// Delegate nel caso che i tot allarmi siano stati prodotti
    /// </summary>
    public delegate void EndRepeat(int IDTypeAlarm);
    #endregion

    #region OpenETSConfigutations
    internal delegate void OpenETSConfigutations();
    #endregion

    #region HardwareKeyNotPresentDelegate
    /// <summary>
    /// The optional parameter defaults to false. The returned bool is the handler's answer to the
    /// caller.
    /// </summary>
    internal delegate bool HardwareKeyNotPresentDelegate(bool IgnoreCheckClientServerCompatibility = false);
    #endregion

    #region CloseFormWaitingDelegate
    internal delegate void CloseFormWaitingDelegate();
    #endregion

    #region DoEventsDelegate
    internal delegate void DoEventsDelegate();
    #endregion

    #region LoadActiveAlarmMessageListDelegate
    internal delegate void LoadActiveAlarmMessageListDelegate();
    #endregion

    #region ActiveAllMenuCallback
    /// <summary>
    /// delegate per il reset del menu
    /// </summary>
    internal delegate void activeallmenucallback();
    #endregion

    #region Add notificat
    /// <summary>
    /// delegate per mostrare al form la notifica di arrivo messaggio
    /// </summary>
    internal delegate void addnotificat();
    #endregion

	/// <summary>
	/// The signatures from here on have no doc comments.
	/// </summary>
	internal delegate void RestartCheckHardwareKeyTimerDelegate();

	internal delegate void ServerBackupResponseDelegate(string Value);

    internal delegate void BusMonitorInsertTelegram(string ValueToAdd);

    internal delegate void RefreshGridDelegate();

    internal delegate void RefreshEventsListDelegate();

    internal delegate void OnAlarmDelegate();

	/// <summary>
	/// Check-in and check-out take the same three IDs in the same order: reservation, environment,
	/// customer.
	/// </summary>
	internal delegate void OnAutomaticCheckInReservation(int IDReservation, int IDEnvironment, int IDCustomer);

	internal delegate void OnAutomaticCheckOutReservation(int IDReservation, int IDEnvironment, int IDCustomer);
}
