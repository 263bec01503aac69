namespace BIG.ETS.Import
{
    /// <summary>
    /// Тип интерфейса для чтения файла проекта ETS
    /// Project filetype: v.3
    /// Read this file: For all ETS versions: 2.0, 3.0, 3.0.5037,3.0 CPn.xxx, 3.0 deV.yyyy, 3.0 f, 3.0 SP
    /// </summary>
	public interface IFromETS3
    {
        /// <summary>
        /// Version 3 projects arrive as four separate files, while the v.4 and v.6 interfaces each
        /// take a single FileName.
        /// </summary>
        string FileName_Structure { get; set; }
        string FileName_Device { get; set; }
        string FileName_DeviceConfiguration { get; set; }
        string FileName_ESF { get; set; }

        string UserName { get; set; }

        string DBConnectionString { get; set; }
        string FalconGatewayInstanceGuid { get; set; }

        bool IsHotelVersion { get; set; }
        bool CreateLog { get; set; }

        /// <summary>
        /// Every implementation must assign ErrorMessage before returning normally.
        /// </summary>
        bool Import(out string ErrorMessage);

        void Close();
    }

}
