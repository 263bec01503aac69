namespace BIG.Database.Classes
{
    /// <summary>
    /// What a licence enables, as WelbeRia2FeatureActivation exposes it to COM clients.
    /// </summary>
    public interface IWelbeRia2FeatureActivation
    {
        Static.Enum.WelbeRia2VersionType VersionType { get; }
        Static.Enum.WelbeRia2Version2018 Version { get; }
        System.DateTime ExpirationDate { get; }
        string Username { get; }
        int AllowedRooms { get; }
        int AllowedAddresses { get; }
        int AllowedGateways { get; }
        int AllowedCardProgrammerGateways { get; }
        bool MultiInstanceGUID { get; }
        bool AccessControl { get; }
        bool Preconditioning { get; }
        bool Supervisioning { get; }
        bool DeviceAndAddress { get; }
        bool SceneAndSchedule { get; }
        bool LogicAndAlarm { get; }
        bool Calendar { get; }
        bool Report { get; }
        bool BlackBox { get; }
        bool EnergyPeriod { get; }
        bool Accounting { get; }
        bool DataProcess { get; }
        bool ScheduledReport { get; }
        bool HospitalCall { get; }
        bool EmergencyLamps { get; }
        bool PMSInterface { get; set; }
        bool Fidelio { get; }
        bool Saflock { get; }
        bool Salto { get; }
        bool SIP { get; }
        bool SimonVoss { get; }
        bool GSM { get; }
        bool Intesis { get; }
        bool BlueWave { get; }
        bool PlateRecognition { get; }
        bool LoRa { get; }
        bool ADS { get; }
        bool Network { get; }
        bool Security { get; }
        bool DAHUA { get; }
        bool GatewayKNXEnabled { get; }
        bool GatewayMODBUSEnabled { get; }
        bool GatewayMBUSEnabled { get; }
        void LoadActiveModule(string ConnectionString);
        bool Save(string ConnectionString);
    }
}
