/*
 * Describes a saveable, deletable record that ties a known-device key to a named call: a URL and
 * method, the content type and format for input and for return, a user name and a timestamp.
 */
using System;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    public interface IBIGAPIDeviceDeviceKind
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);


        /// <summary>
        /// An integer key only; no known-device object is carried alongside it.
        /// </summary>
        int IdknownDevice { get; set; }
        string Name { get; set; }
        string URL { get; set; }
        string Method { get; set; }
        string ReturnContentType { get; set; }
        string ReturnContentFormat { get; set; }
        string InputContentType { get; set; }
        string InputContentFormat { get; set; }
        string Username { get; set; }
        DateTime Timestamp { get; set; }
    }
}
