namespace BIG.ETS.Import
{
    /// <summary>
    /// Тип интерфейса для чтения файла проекта ETS
    /// Project filetype: v.4
    /// Read this file: For all ETS versions: 4.0, 4.1, 4.2
    /// </summary>
    public interface IFromETS4
    {
        string FileName { get; set; }
        /// <summary>
        /// There is no v.3 counterpart, because only single-file projects take a password.
        /// </summary>
        string ProjectPassword { get; set; }
        string UserName { get; set; }
        
        string DBConnectionString { get; set; }
        string FalconGatewayInstanceGuid { get; set; }
        
        bool IsHotelVersion { get; set; }
        bool CreateLog { get; set; }

        /// <summary>
        /// Если True, поиск данных будет осуществляться в БД,
        /// если False - в словаре данных
        /// </summary>
        bool UseDB { get; set; }
        int NumberOfCharForNRoom { get; set; }

        /// <summary>
        /// ErrorMessage is assigned on every normal return, so callers can read it whether Import
        /// returns true or false.
        /// </summary>
        bool Import(out string ErrorMessage);
        void Close();
        void ClearABBKnownDevices();
        void SetABBKnownDevices(string KnownDevicesList);
    }

}
