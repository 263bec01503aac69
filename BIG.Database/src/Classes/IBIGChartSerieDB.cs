/*
 * Interface for a chart series tied to a chart by ID_Chart. It names a data process by ID and
 * name, and an address by string, instance GUID and full name. It also holds a ModBus
 * read-interval range ID and the common persistence members.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGChartSerieDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int ID_Chart { get; set; }

        string Name { get; set; }
        string Description { get; set; }

        int ID_DataProcess { get; set; }
        string DataProcessName { get; set; }

        string Address { get; set; }

        string InstanceGUID { get; set; }

        string AddressFullName { get; set; }

        int AddressReadIntervalForModBusRangeID { get; set; }

    }
}
