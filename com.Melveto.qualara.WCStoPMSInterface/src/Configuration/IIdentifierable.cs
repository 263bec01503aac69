namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    /// <summary>
    /// Interfaccia che consente l'identificazione della classe implementante
    /// </summary>
    internal interface IIdentifierable
    {
        /// <summary>
        /// identificatore della classe implementante
        /// </summary>
        int Identifier { get; set; }
    }
}
