/*
 * Describes one input file to look for: a base path, an optional parameter and its ARC
 * configuration. From these it derives the actual input path and the prefixed in-progress path
 * used while the file is parsed.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System;
using System.IO;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    class CFileToCheckProperties
    {
        private const String FILE_NAME_STR = "{FileName}";
        private const String PARAMETER_STR = "{Parameter}";
        private const String FILE_EXTENSION_STR = "{FileExtension}";

        private CFileARCElement zFileARCElement = null;
        internal CFileARCElement FileARCElement
        {
            get
            {
                return zFileARCElement;
            }
        }

        private String zFileToCheckBaseFullName = string.Empty;
        internal String FileToCheckBaseFullName
        {
            get
            {
                return zFileToCheckBaseFullName;
            }
        }

        private String zParameter = String.Empty;
        internal String Parameter
        {
            get
            {
                return zParameter;
            }
        }


        internal CFileToCheckProperties(String fileToCheckBaseFullName, CFileARCElement fileARCElement, String parameter)
        {
            this.zFileToCheckBaseFullName = fileToCheckBaseFullName;
            this.zFileARCElement = fileARCElement;
            this.zParameter = parameter;
        }

        /// <summary>
        /// With no parameter, the base path is used as is. Otherwise the FileNameComposition
        /// template is filled in and placed in the base file's directory: base C:\in\ops.txt,
        /// template {FileName}_{Parameter}{FileExtension} and parameter A give C:\in\ops_A.txt,
        /// because Extension keeps its leading dot.
        /// </summary>
        internal String GetFileNameComposed()
        {
            String result = string.Empty;

            if (zParameter.Equals(string.Empty))
            {
                result = zFileToCheckBaseFullName;
            }
            else
            {
                FileInfo fileInfo = new FileInfo(zFileToCheckBaseFullName);

                String fileName = fileInfo.Name;
                String fileExtension = fileInfo.Extension;
                // Extension is empty for a name without a dot, and then the whole name stands in
                // for {FileName}.
                String fileNameWithoutExt = fileExtension.Length == 0 ? fileName : fileName.Replace(fileExtension, String.Empty);
                String fileDirectoryName = fileInfo.DirectoryName;

                String composition = zFileARCElement.FileNameComposition;
                composition = composition.Replace(FILE_NAME_STR, fileNameWithoutExt);
                composition = composition.Replace(FILE_EXTENSION_STR, fileExtension);
                composition = composition.Replace(PARAMETER_STR, zParameter);

                result = Path.Combine(fileDirectoryName, composition);
            }

            return result;
        }

        /// <summary>
        /// True when a FileNamePrefix is configured, which means inputs are renamed before they are
        /// parsed.
        /// </summary>
        internal bool IsElaboratingFileNameable()
        {
            return !zFileARCElement.FileNamePrefix.Equals(String.Empty);
        }

        /// <summary>
        /// Prefixes the composed file name within the same directory; prefix ELAB_ turns
        /// C:\in\ops_A.txt into C:\in\ELAB_ops_A.txt. With no prefix, it returns an empty string.
        /// </summary>
        internal String GetElaboratingFileName()
        {
            String resultFilePath = String.Empty;

            if (!zFileARCElement.FileNamePrefix.Equals(String.Empty))
            {
                FileInfo fileInfo = new FileInfo(this.GetFileNameComposed());
                String fileDirectory = fileInfo.DirectoryName;

                String fileName = fileInfo.Name;
                String resultFileName = zFileARCElement.FileNamePrefix + fileName;

                resultFilePath = Path.Combine(fileDirectory, resultFileName);
            }
            return resultFilePath;
        }
    }
}
