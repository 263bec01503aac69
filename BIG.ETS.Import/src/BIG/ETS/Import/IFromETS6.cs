namespace BIG.ETS.Import
{
    /// <summary>
    /// Тип интерфейса для чтения файла проекта ETS
    /// Project filetype: v.6
    /// Read this file: For all ETS versions: 5.0, 5.1, 5.3, 5.4, 5.5, 5.6,5.7,5.7.1. Максимальная версия: 5.7.1
    /// </summary>
    public interface IFromETS6
    {
        /// <summary>
        /// The members match IFromETS4 one for one; keep both in step so callers can drive either
        /// interface the same way.
        /// </summary>
        string FileName { get; set; }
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
        /// ErrorMessage is assigned on every normal return, whatever the result.
        /// </summary>
        bool Import(out string ErrorMessage);
        void Close();
        void ClearABBKnownDevices();
        void SetABBKnownDevices(string KnownDevicesList);
    }

}
