/*
 * Groups one BACnet device record with the BACnet object records that belong to it, and keeps the
 * matching tree nodes in step when objects are added, deleted or copied. Adding an object picks a
 * CUSTOM_ID not yet present in BACNET_OBJECTS, saves the object, then saves a tree node whose
 * handle is the new object ID, under the node held in treeNodeID. Deleting walks the in-memory
 * Objects list, so only objects that were added to that list are removed. Duplicate builds a
 * second device and its tree node, then copies every object through the same add path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;


namespace BIG.Database.Classes
{
    // This class needs to be visible to COM
    // For this reason we add these attributes
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGBACNETDevice : IBIGBACNETDevice
    {
        /// <summary>
        /// Handed by reference to every record and query object created in this class.
        /// </summary>
        private Logger bigLogger;                           // Logging class
        private string connectionString = ""; // Database connection string
        private BIGDeviceDB device = null;                  // Device
        /// <summary>
        /// Order matters: the next CUSTOM_ID, and the default type and instance of a new object,
        /// are taken from the last entry.
        /// </summary>
        private List<BIGBACNETObjectDB> objects = null;     // Objects ongoing
        /// <summary>
        /// Tree node of this device; new object nodes are saved under it, and object deletion only
        /// removes nodes under it. It stays -1 unless a caller sets it, as Duplicate does.
        /// </summary>
        public int treeNodeID = -1;

        public BIGBACNETDevice(ref Logger BigLogger, string connectionString, BIGDeviceDB device)
        {
            bigLogger = BigLogger;
            this.connectionString = connectionString;
            Device = device;
            // Always starts empty; database rows reach this list only through AddObject.
            objects = new List<BIGBACNETObjectDB>();
        }

        /// <summary>
        /// BIGDevice instance
        /// </summary>
        public BIGDeviceDB Device { get => device; set => device = value; }

        /// <summary>
        /// Objects list
        /// </summary>
        public List<BIGBACNETObjectDB> Objects { get => objects; set => objects = value; }

        /// <summary>
        /// Get objects list count
        /// </summary>
        public int ObjectsCount => objects.Count();

        /// <summary>
        /// Get BIGBACNETObjectDB istance for the passed Index
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGBACNETObjectDB Object(int Index)
        {
            // An index out of range returns null instead of throwing.
            return (Index >= 0 && Index < objects.Count()) ? objects[Index] : null;
        }

        /// <summary>
        /// Add object to the list
        /// </summary>
        /// <param name="NewObject"></param>
        public void AddObject(BIGBACNETObjectDB NewObject)
        {
            // Only appends to the list; unlike the other AddObject overloads, it saves nothing and
            // creates no tree node.
            objects.Add(NewObject);
        }


        /// <summary>
		/// Execute a request to database and return its result cast as integer
		/// </summary>
		/// <param name="CommandText">Query</param>
		/// <param name="CommandTimeout">The time in seconds to wait for the command to execute the default is 30</param>
		/// <returns>returns query cast as integer</returns>
		public int ExecuteScalarRequest(string CommandText, int CommandTimeout = 30)
        {
            int nRet = 0;
            SqlConnection cONDTmp = new SqlConnection();
            try
            {
                cONDTmp.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONDTmp;
                sqlCommand.CommandType = CommandType.Text;
                cONDTmp.Open();
                sqlCommand.CommandTimeout = CommandTimeout;

                sqlCommand.CommandText = CommandText;
                // Convert.ToInt32 turns a null result (no row) into 0. A DBNull result throws and
                // ends in the catch, which also yields 0, so callers cannot tell "no row" from a
                // failed query.
                nRet = Convert.ToInt32(sqlCommand.ExecuteScalar());

                cONDTmp.Close();
            }
            catch (Exception ex)
            {
                // The query text goes into the log so that the failing request can be identified.
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ExecuteScalarRequest (" + CommandText + ")", ex.Message);
                nRet = 0;
            }
            finally
            {
                if (cONDTmp != null && cONDTmp.State != ConnectionState.Closed)
                {
                    cONDTmp.Close();
                }
            }
            return nRet;
        }


        /// <summary>
        /// Add new object to device
        /// </summary>
        /// <param name="BACNETObjectType"></param>
        /// <param name="Instance"></param>
        /// <param name="CurrentUserNameEdit"></param>
        /// <returns></returns>
        public BIGBACNETObjectDB AddObject(
            BacnetObjectTypes BACNETObjectType,
            int Instance,
            string CurrentUserNameEdit,
            string NodeParentName = "",
            string NodeName = "") 
        {          
           
            // The new object has tracing on and has no database ID until SaveChanges below.
            BIGBACNETObjectDB NewObject = new BIGBACNETObjectDB(ref bigLogger, connectionString, true);
            
            if (NodeName == "") { NewObject.Name = "NEW_OBJECT";}
            else { NewObject.Name = NodeName;}

            // With a non-empty list, the new CUSTOM_ID follows the last listed object.
            int CustomID = 0;
            if (objects.Count() > 0)
            {
                CustomID = objects[objects.Count() - 1].CustomID + 1;
            }
            else
            {
                // With an empty list, it starts a block of 100 per device: the count of devices
                // whose known device has GATEWAY_KIND 250, times 100, plus 1. For example, 4 such
                // devices give 401.
                CustomID = this.ExecuteScalarRequest("SELECT COUNT(DEVICES.ID) FROM DEVICES INNER JOIN KNOWN_DEVICES ON KNOWN_DEVICES.ID = DEVICES.ID_MELVETO_DEVICE WHERE GATEWAY_KIND = 250", 30) * 100 + 1;
            }

            // Steps upward past any CUSTOM_ID already used by any device. Because errors also
            // return 0, a failing query ends the loop at the current value.
            while (this.ExecuteScalarRequest("SELECT TOP 1 ID FROM BACNET_OBJECTS WHERE CUSTOM_ID = " + CustomID.ToString(), 30) > 0)
            {
                CustomID++;
            }

            NewObject.CustomID = CustomID;
            NewObject.Instance = Instance;
            NewObject.IdDevice = device.ID;
            NewObject.BacnetObjectType = BACNETObjectType;
            // The object is saved first so that its ID exists to serve as the tree node handle.
            NewObject.SaveChanges(CurrentUserNameEdit);




            BIGTreeNodeDB treeNode = new BIGTreeNodeDB(ref bigLogger, connectionString, true);
            treeNode.InstanceGUID = device.InstanceGUID;
            if (NodeName == "") { treeNode.NodeName = NewObject.Name; }
            else { treeNode.NodeName = NodeName; }
            treeNode.Handle = NewObject.ID;
            // A dot is added even when NodeParentName is empty, so "" and "NEW_OBJECT" give
            // ".NEW_OBJECT".
            treeNode.FullName = NodeParentName + "." + treeNode.NodeName;
            treeNode.IDParentTreeNode = treeNodeID;
            treeNode.SaveChanges(CurrentUserNameEdit);

            // The object is appended after both saves, so it becomes the last entry that the next
            // call builds on.
            objects.Add(NewObject);
            return NewObject;
        }

        public BIGBACNETObjectDB AddObject(string CurrentUserNameEdit) 
        {
            if (objects.Count() > 0)
            {
                // Copies the last object's type and raises its instance by one; for example,
                // ANALOG_INPUT 7 gives ANALOG_INPUT 8. No parent name is passed, so the node
                // FullName starts with a dot.
                return AddObject(
                    objects[objects.Count() - 1].BacnetObjectType, 
                    objects[objects.Count() - 1].Instance + 1, 
                    CurrentUserNameEdit
                );
            }
            // If we don't have objects yet ... let's add the default one
            else 
            {
                // This function will create a BIGTreeNode as well
                return AddObject(BacnetObjectTypes.ANALOG_INPUT, 1, CurrentUserNameEdit);
            }
        }

        /// <summary>
        /// Delete specified object
        /// </summary>
        /// <param name="NewObject"></param>
        /// <param name="CurrentUserNameEdit"></param>
        public void DeleteObject(BIGBACNETObjectDB NewObject, string CurrentUserNameEdit)
        {
            // The lookup uses ==. An object that is not in the list is left alone and nothing is
            // deleted from the database.
            int nIndex = objects.FindIndex(obj => obj == NewObject);
            if (nIndex >= 0)
            {
                // Removed from the list before the database delete, so it is gone from memory even
                // if that delete fails.
                objects.RemoveAt(nIndex);
                // treeNodeID lets the object find its own tree node under this device.
                NewObject.Delete(CurrentUserNameEdit, treeNodeID);
            }
        }

        /// <summary>
        /// Delete this bacnet device and all the objects belonging to it too
        /// </summary>
        /// <param name="CurrentUserNameEdit"></param>
        public bool Delete(string CurrentUserNameEdit)
        {
            bool bRet = true;

            try
            {
                //Enumerator and remove all the objects
                for (int i = 0; i < objects.Count; i++)
                {
                    // The result for each object is ignored, and the list itself is not cleared.
                    objects[i].Delete(CurrentUserNameEdit, treeNodeID);
                }

                //Delete the device
                device.ManufacturerSystem = ManufacturerSystem.BACNET;
                // Only the device's result decides what this method returns.
                bRet = device.Delete(CurrentUserNameEdit);
            }
            catch (Exception)
            {
                // Any exception from deleting an object or the device becomes false.
                bRet = false;
            }

            return bRet;
        }

        public IBIGBACNETDevice Duplicate(string CurrentUserNameEdit)
        {
            // Used only to give each copied object the properties of its type.
            BIGQuery BIGQuery = new BIGQuery(ref bigLogger, connectionString, false);
            BIGBACNETDevice BACNETDevice = null;

            try
            {
                //Create the duplicated device
                BIGDeviceDB duplicatedDevice = new BIGDeviceDB(ref bigLogger, connectionString, true);
                // The copy keeps address, GUID and known-device link, and takes a BACNETID one
                // higher than the source.
                duplicatedDevice.Description = device.Description + "_copy";
                duplicatedDevice.PhysicalAddress = device.PhysicalAddress;
                duplicatedDevice.BACNETID = device.BACNETID + 1;
                duplicatedDevice.InstanceGUID = device.InstanceGUID;
                duplicatedDevice.IDMelvetoDevice = device.IDMelvetoDevice;
                duplicatedDevice.SaveChanges(CurrentUserNameEdit);

                BIGTreeNodeDB deviceTreeNode = new BIGTreeNodeDB(ref bigLogger, connectionString, true);
                deviceTreeNode.InstanceGUID = duplicatedDevice.InstanceGUID;
                deviceTreeNode.NodeName = duplicatedDevice.Description;
                deviceTreeNode.Handle = duplicatedDevice.ID;
                // The device node is saved with no parent set here; its ID then becomes the copy's
                // treeNodeID, so object nodes hang under it.
                deviceTreeNode.SaveChanges(CurrentUserNameEdit);

                BACNETDevice = new BIGBACNETDevice(ref bigLogger, connectionString, duplicatedDevice);
                BACNETDevice.treeNodeID = deviceTreeNode.ID;

                // An empty list makes the first copied object take its CUSTOM_ID from the device
                // count, with later ones following on.
                BACNETDevice.objects = new List<BIGBACNETObjectDB>();
                for (int i = 0; i < objects.Count(); i++)
                {                   
                    // Keeps each object's name, type and instance, under the device node name, so
                    // FullName reads as the description plus "_copy", a dot, and the object name.
                    BIGBACNETObjectDB NewObject = BACNETDevice.AddObject(
                        objects[i].BacnetObjectType,
                        objects[i].Instance,
                        CurrentUserNameEdit,
                        deviceTreeNode.NodeName,
                        objects[i].Name
                    );

                    // Now we add all the properties belonging to the object we're duplicating
                    BIGQuery.ChangeObjectType(BACNETDevice, NewObject, objects[i].BacnetObjectType, CurrentUserNameEdit);
                }
            }
            catch (Exception)
            {
                // On failure null is returned; records saved before the exception are not removed
                // here.
                BACNETDevice = null;
            }

            return BACNETDevice;
        }
    }
}
