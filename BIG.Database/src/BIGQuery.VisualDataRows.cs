/*
 * Maps the current row of an open SqlDataReader onto one of the BIG...DB data objects, with one
 * method per object type, for callers that walk through query results. Every method follows the
 * same path: build a new object from this BIGQuery's shared logger, connection string and trace
 * flag; copy each non-DBNull column into its property, converting numbers, flags, enum codes and
 * timestamps on the way; then call UpdatePreviousValues and return the object. A NULL column
 * leaves the constructor's default in place, except in TreeNodeData, where three keys are set to
 * -1 instead. The reader must already be on a row, and the query must return every column a method
 * names, because the reader's indexer throws on an unknown column name. Only TreeNodeData can make
 * a further query, and only when asked, to fetch the current user's permission for the node.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.IO;
using System.Data.SqlClient;
using System.Collections.Generic;
using BIG.Static;

namespace BIG.Database
{
    /// <summary>File di codice relativo alla classe BigQUery.</summary>
    public partial class BIGQuery
    {
        #region  Visual data classes methods

        /// <summary>Fornisce i dati relativi all'oggetto BIGEnvironmentAddressDB.</summary>
        public BIGEnvironmentAddressDB EnvironmentAddressData(ref SqlDataReader Reader)
        {
            // The new object gets this BIGQuery's logger by reference, plus its connection string
            // and trace flag, so anything it logs or queries later uses the same settings. Its
            // properties start at constructor defaults and change below only for columns that are
            // not NULL.
            BIGEnvironmentAddressDB GetEnvironmentAddressData;
            GetEnvironmentAddressData = new BIGEnvironmentAddressDB(ref _bigLogger, _connectionString, traceActive);

            // Each column is compared with DBNull.Value before conversion because Convert.ToInt32
            // on DBNull throws InvalidCastException; skipping the column keeps the constructor
            // default instead.
            if (Reader["ID"].Equals(DBNull.Value) == false)
            {
                GetEnvironmentAddressData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if (Reader["ID_ENVIRONMENT"].Equals(DBNull.Value) == false)
            {
                GetEnvironmentAddressData.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            }

            if (Reader["ID_ADDRESS"].Equals(DBNull.Value) == false)
            {
                GetEnvironmentAddressData.IDAddress = Convert.ToInt32(Reader["ID_ADDRESS"]);
            }

            if (Reader["PROPERTY_IDENTIFICATION"].Equals(DBNull.Value) == false)
            {
                // PROPERTY_IDENTIFICATION is copied with a plain ToString, without
                // Conversion.SQLToStr, unlike the text columns of most later methods.
                GetEnvironmentAddressData.PropertyIdentification = Reader["PROPERTY_IDENTIFICATION"].ToString();
            }

            if (Reader["GROUP_INDEX"].Equals(DBNull.Value) == false)
            {
                GetEnvironmentAddressData.GroupIndex = Convert.ToInt32(Reader["GROUP_INDEX"]);
            }

            // The combined key is built only when both parts are present; with INSTANCEGUID "g1"
            // and ADDRESS "1/1/5" it becomes "g1_1/1/5". If either part is NULL,
            // InstanceGUID_Address keeps its default.
            if (Reader["INSTANCEGUID"].Equals(DBNull.Value) == false & Reader["ADDRESS"].Equals(DBNull.Value) == false)
            {
                GetEnvironmentAddressData.InstanceGUID_Address = Reader["INSTANCEGUID"].ToString() + "_" + Reader["ADDRESS"].ToString();
            }

            // Convert.ToDateTime with the culture from BIG.Static.BIG.ITCultureInfo returns a
            // DateTime column value unchanged and uses the culture only when the value arrives as
            // text, so dates stored as strings must follow that culture's format.
            if (Reader["TIMESTAMP"].Equals(DBNull.Value) == false & Reader["TIMESTAMP"].Equals(DBNull.Value) == false)
                GetEnvironmentAddressData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            // UpdatePreviousValues runs last, after every property is assigned, so whatever it
            // records comes from the loaded row; calling it before the assignments would leave it
            // recording the constructor defaults.
            GetEnvironmentAddressData.UpdatePreviousValues();

            return GetEnvironmentAddressData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGCommunicationsDB.</summary>
        public BIGCommunicationsDB CommunicationsData(ref SqlDataReader Reader)
        {
            BIGCommunicationsDB GetCommunicationsData;
            // Unlike every other mapper in this class, this one reads no ID column; it fills only
            // kind, direction, parties, texts, result, editor and timestamps.
            GetCommunicationsData = new BIGCommunicationsDB(ref _bigLogger, _connectionString, traceActive);

            if (Reader["COMMUNICATION_KIND"].Equals(DBNull.Value) == false)
            {
                // COMMUNICATION_KIND, IN_OUT and RESULT are read as integers and cast to their
                // enums; C# allows the cast for any integer, so a code with no matching member is
                // kept as a bare number rather than rejected.
                GetCommunicationsData.Kind = (Static.Enum.Communications_Kind)Convert.ToInt32(Reader["COMMUNICATION_KIND"]);
            }

            if (Reader["IN_OUT"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.InOut = (Static.Enum.Communications_InOut)Convert.ToInt32(Reader["IN_OUT"]);
            }


            if (Reader["GUID_FINAL_GATEWAY"].Equals(DBNull.Value) == false)
            {
                // The text columns here are taken with Convert.ToString, so they reach the
                // properties without passing through Conversion.SQLToStr.
                GetCommunicationsData.GuidFinalGateway = Convert.ToString(Reader["GUID_FINAL_GATEWAY"]);
            }

            if (Reader["CLIENT_WORKSTATION"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.ClientWorkstation = Convert.ToString(Reader["CLIENT_WORKSTATION"]);
            }

            if (Reader["ID_USER"].Equals(DBNull.Value) == false)
            {
                // ID_USER and USERNAME_USER fill IdUser and UserNameUser, while the USERNAME
                // column further down fills a different property, UserNameEdit.
                GetCommunicationsData.IdUser = Convert.ToInt32(Reader["ID_USER"]);
            }

            if (Reader["USERNAME_USER"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.UserNameUser = Convert.ToString(Reader["USERNAME_USER"]);
            }

            if (Reader["NUMBER_SENDER"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.NumberSender = Convert.ToString(Reader["NUMBER_SENDER"]);
            }

            if (Reader["NUMBER_RECEIVER"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.NumberReceiver = Convert.ToString(Reader["NUMBER_RECEIVER"]);
            }

            if (Reader["MAIL_SENDER"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.MailSender = Convert.ToString(Reader["MAIL_SENDER"]);
            }

            if (Reader["MAIL_RECEIVER"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.MailReceiver = Convert.ToString(Reader["MAIL_RECEIVER"]);
            }



            // Start and end timestamps are checked separately, so a row with only a start leaves
            // TimestampEndOperation at its default; code reading the object cannot assume both are
            // set.
            if (Reader["TIMESTAMP_START_OPERATION"].Equals(DBNull.Value) == false)
                GetCommunicationsData.TimestampStartOperation = Convert.ToDateTime(Reader["TIMESTAMP_START_OPERATION"], BIG.Static.BIG.ITCultureInfo());

            if (Reader["TIMESTAMP_END_OPERATION"].Equals(DBNull.Value) == false)
                GetCommunicationsData.TimestampEndOperation = Convert.ToDateTime(Reader["TIMESTAMP_END_OPERATION"], BIG.Static.BIG.ITCultureInfo());

            if (Reader["TEXT1"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.Text1 = Convert.ToString(Reader["TEXT1"]);
            }

            if (Reader["TEXT2"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.Text2 = Convert.ToString(Reader["TEXT2"]);
            }

            if (Reader["RESULT"].Equals(DBNull.Value) == false)
            {
                GetCommunicationsData.Result = (Static.Enum.Communications_Result)Convert.ToInt32(Reader["RESULT"]);
            }

            if (Reader["USERNAME"].Equals(DBNull.Value) == false)
            {
                // USERNAME fills UserNameEdit, the same column-to-property pairing used by the
                // report and chart mappers below.
                GetCommunicationsData.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            }

            if (Reader["TIMESTAMP"].Equals(DBNull.Value) == false)
                GetCommunicationsData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            GetCommunicationsData.UpdatePreviousValues();

            return GetCommunicationsData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGTreeNodeDB.</summary>
        public BIGTreeNodeDB TreeNodeData(ref SqlDataReader Reader, bool GetPermission = false)
        {
            BIGTreeNodeDB GetTreeNodeData;
            // When GetPermission is true, this mapper also runs a permission lookup and reads a
            // PERMISSION column, so the query behind the reader must include that column in that
            // case.
            GetTreeNodeData = new BIGTreeNodeDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                // ID has to be assigned before the permission lookup further down, which passes
                // GetTreeNodeData.ID as the node to search for; if the ID column is NULL, the
                // constructor default is used as that key.
                GetTreeNodeData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["INSTANCEGUID"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.InstanceGUID = Reader["INSTANCEGUID"].ToString();
            }

            if ((Reader["ID_ADDRESS"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.IDAddress = Convert.ToInt32(Reader["ID_ADDRESS"]);
            }
            else
            {
                // IDAddress, Handle and IDParentTreeNode become -1 when NULL rather than keeping
                // the default, so callers can test for -1 to spot a node with no address, no
                // handle or no parent.
                GetTreeNodeData.IDAddress = -1;
            }

            if ((Reader["HANDLE"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.Handle = Convert.ToInt32(Reader["HANDLE"]);
            }
            else
            {
                GetTreeNodeData.Handle = -1;
            }

            if ((Reader["FROM_ETS"].Equals(DBNull.Value)) == false)
            {
                // FROM_ETS is converted with Convert.ToInt16, and only the value 1 gives true; 0,
                // 2 or -1 all give false. A value outside the Int16 range makes the conversion
                // throw OverflowException, and NULL leaves FromETS at its default.
                if (Convert.ToInt16(Reader["FROM_ETS"]) == 1)
                {
                    GetTreeNodeData.FromETS = true;
                }
                else
                {
                    GetTreeNodeData.FromETS = false;
                }
            }


            if ((Reader["NODE_NAME"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.NodeName = Reader["NODE_NAME"].ToString();
            }


            if ((Reader["FULL_NAME"].Equals(DBNull.Value)) == false)
            {
                // FULL_NAME and, further down, ADDRESS go through Conversion.SQLToStr, while
                // NODE_NAME above is copied with a plain ToString.
                GetTreeNodeData.FullName = Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));
            }

            if ((Reader["ID_PARENT_TREENODE"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.IDParentTreeNode = Convert.ToInt32(Reader["ID_PARENT_TREENODE"]);
            }
            else
            {
                GetTreeNodeData.IDParentTreeNode = -1;
            }

            if ((Reader["ISVARIABLE"].Equals(DBNull.Value)) == false)
            {
                // ISVARIABLE follows the same rule, where only 1 gives true, but converts with
                // Convert.ToInt32, so it accepts larger stored numbers that the Int16 conversion
                // of FROM_ETS would reject.
                if (Convert.ToInt32(Reader["ISVARIABLE"]) == 1)
                {
                    GetTreeNodeData.IsVariable = true;
                }
                else
                {
                    GetTreeNodeData.IsVariable = false;
                }
            }

            if ((Reader["ADDRESS"].Equals(DBNull.Value)) == false)
            {
                GetTreeNodeData.Address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            }

            if ((Reader["KIND"].Equals(DBNull.Value)) == false)
            {
                // KIND is cast to GatewayKind and stored in GatwayKind; as with other enum casts,
                // an undefined number is kept rather than rejected.
                GetTreeNodeData.GatwayKind = (BIG.Static.Enum.GatewayKind)Convert.ToInt32(Reader["KIND"]);
            }

            if ((Reader["IN_LAST_ETS_PROJECT"].Equals(DBNull.Value)) == false)
            {
                // IN_LAST_ETS_PROJECT is first turned into text and then given to
                // Conversion.GetBoolFromObjectValue, which decides how that text maps to a bool.
                GetTreeNodeData.InLastETSProject = Conversion.GetBoolFromObjectValue(Reader["IN_LAST_ETS_PROJECT"].ToString());
            }

            if ((Reader["REQUIRE_CONFIRMATION"].Equals(DBNull.Value)) == false)
            {
                // REQUIRE_CONFIRMATION is kept as an integer and is not reduced to a flag.
                GetTreeNodeData.RequireConfirmation = Convert.ToInt32(Reader["REQUIRE_CONFIRMATION"]);
            }

            // With GetPermission false, neither the extra lookup nor the PERMISSION column is
            // touched, so queries that lack that column can still use this mapper.
            if (GetPermission == true)
            {
                //Recupero il permesso specifico
                List<BIGPermissionObject> ListPermission;
                // GetPermissionObjectByIDUser is called with currentUserID, the TreeNode kind and
                // this node's ID. Only when it returns true is the first entry of ListPermission
                // used, so on success it must supply at least one entry; further entries are
                // ignored, and on false Permission keeps its default. The call happens once per
                // mapped row.
                if (GetPermissionObjectByIDUser(currentUserID, Static.Enum.PermissionObjectKind.TreeNode, out ListPermission, GetTreeNodeData.ID))
                {
                    GetTreeNodeData.Permission = ListPermission[0].Permission;
                }

                if ((Reader["PERMISSION"].Equals(DBNull.Value)) == false)
                {
                    // PermissionGroup comes from the row's own PERMISSION column and is separate
                    // from the per-user Permission found by the lookup above.
                    GetTreeNodeData.PermissionGroup = Conversion.GetBoolFromObjectValue(Reader["PERMISSION"].ToString());
                }
            }

            // UpdatePreviousValues runs after the permission fields are set, so they are included
            // in what it records.
            GetTreeNodeData.UpdatePreviousValues();

            return GetTreeNodeData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGTypeAlarmDB.</summary>
        public BIGTypeAlarmDB TypeAlarmData(ref SqlDataReader Reader)
        {
            BIGTypeAlarmDB GetTypeAlarmData;
            // This constructor takes an extra empty string argument before the connection string,
            // unlike the other data objects built in this class.
            GetTypeAlarmData = new BIGTypeAlarmDB(ref _bigLogger, "", _connectionString, traceActive);


            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                // Each text field comes in five columns: the unsuffixed one fills the property
                // ending in 1040, and the columns suffixed 1031, 1033, 1034 and 1036 fill the
                // properties with the same suffix. Each is checked on its own, so a row can fill
                // some of them and leave the rest at default.
                GetTypeAlarmData.Description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }

            if ((Reader["DESCRIPTION_1031"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
            }

            if ((Reader["DESCRIPTION_1033"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
            }

            if ((Reader["DESCRIPTION_1034"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
            }

            if ((Reader["DESCRIPTION_1036"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
            }

            if ((Reader["MESSAGE_SOLUTION"].Equals(DBNull.Value)) == false)
            {
                // MESSAGE_SOLUTION and, below, MESSAGE follow the same five-column pattern as
                // DESCRIPTION, each value passing through Conversion.SQLToStr.
                GetTypeAlarmData.MessageSolution1040 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION"].ToString());
            }

            if ((Reader["MESSAGE_SOLUTION_1031"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.MessageSolution1031 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1031"].ToString());
            }

            if ((Reader["MESSAGE_SOLUTION_1033"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.MessageSolution1033 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1033"].ToString());
            }

            if ((Reader["MESSAGE_SOLUTION_1034"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.MessageSolution1034 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1034"].ToString());
            }

            if ((Reader["MESSAGE_SOLUTION_1036"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.MessageSolution1036 = Conversion.SQLToStr(Reader["MESSAGE_SOLUTION_1036"].ToString());
            }



            if ((Reader["MESSAGE"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Message1040 = Conversion.SQLToStr(Reader["MESSAGE"].ToString());
            }

            if ((Reader["MESSAGE_1031"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Message1031 = Conversion.SQLToStr(Reader["MESSAGE_1031"].ToString());
            }

            if ((Reader["MESSAGE_1033"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Message1033 = Conversion.SQLToStr(Reader["MESSAGE_1033"].ToString());
            }

            if ((Reader["MESSAGE_1034"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Message1034 = Conversion.SQLToStr(Reader["MESSAGE_1034"].ToString());
            }

            if ((Reader["MESSAGE_1036"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.Message1036 = Conversion.SQLToStr(Reader["MESSAGE_1036"].ToString());
            }



            if ((Reader["LEVEL"].Equals(DBNull.Value)) == false)
            {
                // LEVEL fills Priority. The value is turned into text and then parsed by
                // Convert.ToInt32, which throws FormatException if that text is not a whole
                // number.
                GetTypeAlarmData.Priority = Convert.ToInt32(Reader["LEVEL"].ToString());
            }

            if ((Reader["ID_IMAGEON"].Equals(DBNull.Value)) == false)
            {
                // ID_IMAGEON and ID_IMAGEOFF are integer keys and take the same text-then-parse
                // route as LEVEL.
                GetTypeAlarmData.IDImageOn = Convert.ToInt32(Reader["ID_IMAGEON"].ToString());
            }

            if ((Reader["ID_IMAGEOFF"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.IDImageOff = Convert.ToInt32(Reader["ID_IMAGEOFF"].ToString());
            }

            if ((Reader["BACKCOLOR"].Equals(DBNull.Value)) == false)
            {
                GetTypeAlarmData.BackColor = Conversion.SQLToStr(Reader["BACKCOLOR"].ToString());
            }

            if ((Reader["IS_DEFAULTTYPE"].Equals(DBNull.Value)) == false)
            {
                // IS_DEFAULTTYPE is converted through its text form by
                // Conversion.GetBoolFromObjectValue, the same way the tree node mapper reads
                // IN_LAST_ETS_PROJECT.
                GetTypeAlarmData.IsDefaultType = Conversion.GetBoolFromObjectValue(Reader["IS_DEFAULTTYPE"].ToString());
            }

            GetTypeAlarmData.UpdatePreviousValues();

            return GetTypeAlarmData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGImageDB.</summary>
        public BIGImageDB ImageData(ref SqlDataReader Reader)
        {
            BIGImageDB GetImageData;
            // ImageData and SoundData have the same shape: ID, NAME, HASHCODE, FORMAT and the
            // binary IMAGE column.
            GetImageData = new BIGImageDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetImageData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                GetImageData.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }

            if ((Reader["HASHCODE"].Equals(DBNull.Value)) == false)
            {
                // HASHCODE is read as text and stored as is; nothing here compares it with the
                // bytes from IMAGE.
                GetImageData.HashCode = Conversion.SQLToStr(Reader["HASHCODE"].ToString());
            }

            if ((Reader["FORMAT"].Equals(DBNull.Value)) == false)
            {
                GetImageData.Format = Conversion.SQLToStr(Reader["FORMAT"].ToString());
            }

            if ((Reader["IMAGE"].Equals(DBNull.Value)) == false)
            {
                // The IMAGE value is cast straight to Byte[], so the column must hold binary data,
                // or the cast throws InvalidCastException. The array goes to SetByteArray rather
                // than to a property.
                GetImageData.SetByteArray((Byte[])Reader["IMAGE"]);
            }

            GetImageData.UpdatePreviousValues();

            return GetImageData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGSoundDB.</summary>
        public BIGSoundDB SoundData(ref SqlDataReader Reader)
        {
            BIGSoundDB GetSoundData;
            GetSoundData = new BIGSoundDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetSoundData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                GetSoundData.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }

            if ((Reader["HASHCODE"].Equals(DBNull.Value)) == false)
            {
                GetSoundData.HashCode = Conversion.SQLToStr(Reader["HASHCODE"].ToString());
            }

            if ((Reader["FORMAT"].Equals(DBNull.Value)) == false)
            {
                GetSoundData.Format = Conversion.SQLToStr(Reader["FORMAT"].ToString());
            }

            if ((Reader["IMAGE"].Equals(DBNull.Value)) == false)
            {
                // Sound bytes are also read from the column named IMAGE, with the same Byte[] cast
                // and SetByteArray call as in ImageData.
                GetSoundData.SetByteArray((Byte[])Reader["IMAGE"]);
            }

            GetSoundData.UpdatePreviousValues();

            return GetSoundData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGUserGroupTreeNodeDB.</summary>
        public BIGUserGroupTreeNodeDB UserGroupTreeNodeData(ref SqlDataReader Reader)
        {
            BIGUserGroupTreeNodeDB GetUserGroupTreeNodeData;
            // Maps the link between a user group and a tree node: three integer keys and two
            // flags.
            GetUserGroupTreeNodeData = new BIGUserGroupTreeNodeDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetUserGroupTreeNodeData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["ID_USERGROUP"].Equals(DBNull.Value)) == false)
            {
                GetUserGroupTreeNodeData.IDUserGroup = Convert.ToInt32(Reader["ID_USERGROUP"]);
            }

            if ((Reader["ID_TREENODE"].Equals(DBNull.Value)) == false)
            {
                GetUserGroupTreeNodeData.IDNode = Convert.ToInt32(Reader["ID_TREENODE"]);
            }

            if ((Reader["PERMISSION"].Equals(DBNull.Value)) == false)
            {
                // PERMISSION and READONLY each become true only for the value 1, after
                // Convert.ToInt16; any other number gives false, and NULL leaves the default.
                if (Convert.ToInt16(Reader["PERMISSION"]) == 1)
                {
                    GetUserGroupTreeNodeData.Permission = true;
                }
                else
                {
                    GetUserGroupTreeNodeData.Permission = false;
                }
            }

            if ((Reader["READONLY"].Equals(DBNull.Value)) == false)
            {
                if (Convert.ToInt16(Reader["READONLY"]) == 1)
                {
                    GetUserGroupTreeNodeData.ReadOnly = true;
                }
                else
                {
                    GetUserGroupTreeNodeData.ReadOnly = false;
                }
            }
            GetUserGroupTreeNodeData.UpdatePreviousValues();

            return GetUserGroupTreeNodeData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BigUserTreeNodeDB.</summary>
        public BIGUserTreeNodeDB UserTreeNodeData(ref SqlDataReader Reader)
        {
            BIGUserTreeNodeDB GetUserTreeNodeData;
            // Same layout as UserGroupTreeNodeData, except that ID_USER fills IDUser where the
            // group version reads ID_USERGROUP.
            GetUserTreeNodeData = new BIGUserTreeNodeDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetUserTreeNodeData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["ID_USER"].Equals(DBNull.Value)) == false)
            {
                GetUserTreeNodeData.IDUser = Convert.ToInt32(Reader["ID_USER"]);
            }

            if ((Reader["ID_TREENODE"].Equals(DBNull.Value)) == false)
            {
                GetUserTreeNodeData.IDNode = Convert.ToInt32(Reader["ID_TREENODE"]);
            }

            if ((Reader["PERMISSION"].Equals(DBNull.Value)) == false)
            {
                // The flag rule matches the group version: 1 gives true, any other Int16 value
                // gives false, and NULL leaves the property untouched.
                if (Convert.ToInt16(Reader["PERMISSION"]) == 1)
                {
                    GetUserTreeNodeData.Permission = true;
                }
                else
                {
                    GetUserTreeNodeData.Permission = false;
                }
            }

            if ((Reader["READONLY"].Equals(DBNull.Value)) == false)
            {
                if (Convert.ToInt16(Reader["READONLY"]) == 1)
                {
                    GetUserTreeNodeData.ReadOnly = true;
                }
                else
                {
                    GetUserTreeNodeData.ReadOnly = false;
                }
            }

            GetUserTreeNodeData.UpdatePreviousValues();

            return GetUserTreeNodeData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGFunctionDB.</summary>
        public BIGFunctionDB FunctionData(ref SqlDataReader Reader)
        {
            BIGFunctionDB GetFunctionData;
            // FunctionData reads an ID, a name, the five DESCRIPTION columns and a category.
            GetFunctionData = new BIGFunctionDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }


            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }

            if ((Reader["DESCRIPTION_1031"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
            }

            if ((Reader["DESCRIPTION_1033"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
            }

            if ((Reader["DESCRIPTION_1034"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
            }

            if ((Reader["DESCRIPTION_1036"].Equals(DBNull.Value)) == false)
            {
                GetFunctionData.Description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
            }

            if ((Reader["CATEGORY"].Equals(DBNull.Value)) == false)
            {
                // CATEGORY goes through text, Convert.ToInt32 and a cast to FunctionsCategory, so
                // a stored number with no matching member is still accepted.
                GetFunctionData.Category = (Static.Enum.FunctionsCategory)Convert.ToInt32(Reader["CATEGORY"].ToString());
            }

            GetFunctionData.UpdatePreviousValues();

            return GetFunctionData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BigLevelsProtectionDB.</summary>
        public BIGLevelsProtectionDB LevelsProtectionData(ref SqlDataReader Reader)
        {
            BIGLevelsProtectionDB GetLevelsProtectionData;
            // LevelsProtectionData reads two integers, LEVEL_PROTECTION and VERSION, along with
            // the five DESCRIPTION columns.
            GetLevelsProtectionData = new BIGLevelsProtectionDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["LEVEL_PROTECTION"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.LevelProtection = Convert.ToInt32(Reader["LEVEL_PROTECTION"]);
            }

            if ((Reader["VERSION"].Equals(DBNull.Value)) == false)
            {
                // VERSION is converted with Convert.ToInt32, which throws OverflowException for a
                // stored value outside the Int32 range.
                GetLevelsProtectionData.Version = Convert.ToInt32(Reader["VERSION"]);
            }

            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.Description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }

            if ((Reader["DESCRIPTION_1031"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.Description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
            }

            if ((Reader["DESCRIPTION_1033"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.Description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
            }

            if ((Reader["DESCRIPTION_1034"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.Description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
            }

            if ((Reader["DESCRIPTION_1036"].Equals(DBNull.Value)) == false)
            {
                GetLevelsProtectionData.Description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
            }

            GetLevelsProtectionData.UpdatePreviousValues();

            return GetLevelsProtectionData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGLevelFunctionDB.</summary>
        public BIGLevelFunctionDB LevelFunctionData(ref SqlDataReader Reader)
        {
            BIGLevelFunctionDB GetLevelFunctionData;
            // Maps a link between a level and a function: three integer keys and nothing else.
            GetLevelFunctionData = new BIGLevelFunctionDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetLevelFunctionData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["ID_LEVEL"].Equals(DBNull.Value)) == false)
            {
                GetLevelFunctionData.IDLevel = Convert.ToInt32(Reader["ID_LEVEL"]);
            }

            if ((Reader["ID_FUNCTION"].Equals(DBNull.Value)) == false)
            {
                GetLevelFunctionData.IDFunction = Convert.ToInt32(Reader["ID_FUNCTION"]);
            }

            GetLevelFunctionData.UpdatePreviousValues();

            return GetLevelFunctionData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGReportHtmlDB.</summary>
        public BIGReportHTMLDB ReportHtmlData(ref SqlDataReader Reader)
        {
            BIGReportHTMLDB GetReportHtmlData;
            // Here DESCRIPTION and HTML are taken with Convert.ToString and not passed through
            // Conversion.SQLToStr, so the markup reaches Html just as the reader returns it.
            GetReportHtmlData = new BIGReportHTMLDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetReportHtmlData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                GetReportHtmlData.Description = Convert.ToString(Reader["DESCRIPTION"]);
            }

            if ((Reader["KIND"].Equals(DBNull.Value)) == false)
            {
                // KIND is cast to ReportHTMLKIND after being turned into text and parsed.
                GetReportHtmlData.Kind = (Static.Enum.ReportHTMLKIND)Convert.ToInt32(Reader["KIND"].ToString());
            }

            if ((Reader["HTML"].Equals(DBNull.Value)) == false)
            {
                GetReportHtmlData.Html = Convert.ToString(Reader["HTML"]);
            }

            if ((Reader["TIMESTAMP"].Equals(DBNull.Value)) == false)
                GetReportHtmlData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if ((Reader["USERNAME"].Equals(DBNull.Value)) == false)
            {
                GetReportHtmlData.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            }

            GetReportHtmlData.UpdatePreviousValues();

            return GetReportHtmlData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGReportDB.</summary>
        public BIGReportDB ReportData(ref SqlDataReader Reader)
        {
            BIGReportDB GetReportData;
            // ReportData fills the report's name, description, period, period unit, editor,
            // receivers and timestamp.
            GetReportData = new BIGReportDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetReportData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                GetReportData.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }

            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                GetReportData.Description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }

            if ((Reader["PERIOD"].Equals(DBNull.Value)) == false)
            {
                // PERIOD is an integer count and PERIOD_UM is cast to Time_UM; each is read on its
                // own, so one can be set while the other stays at its default.
                GetReportData.Period = Convert.ToInt32(Reader["PERIOD"].ToString());
            }

            if ((Reader["PERIOD_UM"].Equals(DBNull.Value)) == false)
            {
                GetReportData.PeriodUM = (Static.Enum.Time_UM)Convert.ToInt32(Reader["PERIOD_UM"]);
            }

            if ((Reader["USERNAME"].Equals(DBNull.Value)) == false)
            {
                GetReportData.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            }

            if ((Reader["ReportReceivers"].Equals(DBNull.Value)) == false)
            {
                // ReportReceivers fills SendToMail; SqlDataReader tries a case-sensitive name
                // match first and then a case-insensitive one, so this mixed-case name still finds
                // the column whatever casing the query uses.
                GetReportData.SendToMail = Convert.ToString(Reader["ReportReceivers"]);
            }

            if ((Reader["TIMESTAMP"].Equals(DBNull.Value)) == false)
                GetReportData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());



            GetReportData.UpdatePreviousValues();

            return GetReportData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGReportColumnDB.</summary>
        public BIGReportColumnDB ReportColumnData(ref SqlDataReader Reader)
        {
            BIGReportColumnDB GetReportColumnData;
            // ReportColumnData expects a row that also carries the data process name and the
            // address parts, because it reads NAME, INSTANCEGUID and ADDRESS alongside ID_REPORT
            // and ID_DataProcess.
            GetReportColumnData = new BIGReportColumnDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["ID_REPORT"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.ID_Report = Convert.ToInt32(Reader["ID_REPORT"]);
            }

            if ((Reader["COLUMN_ORDER"].Equals(DBNull.Value)) == false)
            {
                // COLUMN_ORDER fills Order; nothing here checks that the orders within one report
                // are unique or contiguous.
                GetReportColumnData.Order = Convert.ToInt32(Reader["COLUMN_ORDER"]);
            }

            if ((Reader["HEADER"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.Header = Conversion.SQLToStr(Reader["HEADER"].ToString());
            }

            if ((Reader["ID_DataProcess"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.ID_DataProcess = Convert.ToInt32(Reader["ID_DataProcess"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                // NAME fills DataProcessName rather than a Name property. INSTANCEGUID and ADDRESS
                // are kept as two separate properties instead of the joined key that
                // EnvironmentAddressData builds.
                GetReportColumnData.DataProcessName = Conversion.SQLToStr(Reader["NAME"].ToString());
            }

            if ((Reader["INSTANCEGUID"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.AddressInstanceGUID = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());
            }

            if ((Reader["ADDRESS"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.AddressAddress = Conversion.SQLToStr(Reader["ADDRESS"].ToString());
            }

            if ((Reader["USERNAME"].Equals(DBNull.Value)) == false)
            {
                GetReportColumnData.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            }

            if ((Reader["TIMESTAMP"].Equals(DBNull.Value)) == false)
                GetReportColumnData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());


            GetReportColumnData.UpdatePreviousValues();

            return GetReportColumnData;
        }

        /// <summary>Fornisce i dati relativi all'oggetto BIGChartDB.</summary>
        public BIGChartDB ChartData(ref SqlDataReader Reader)
        {
            BIGChartDB GetChartData;
            // ChartData fills the chart's name, description, editor, timestamp, folder,
            // environment and kind.
            GetChartData = new BIGChartDB(ref _bigLogger, _connectionString, traceActive);

            if ((Reader["ID"].Equals(DBNull.Value)) == false)
            {
                GetChartData.ID = Convert.ToInt32(Reader["ID"]);
            }

            if ((Reader["NAME"].Equals(DBNull.Value)) == false)
            {
                GetChartData.Name = Conversion.SQLToStr(Reader["NAME"].ToString());
            }

            if ((Reader["DESCRIPTION"].Equals(DBNull.Value)) == false)
            {
                GetChartData.Description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }

            if ((Reader["USERNAME"].Equals(DBNull.Value)) == false)
            {
                GetChartData.UserNameEdit = Convert.ToString(Reader["USERNAME"]);
            }

            if ((Reader["TIMESTAMP"].Equals(DBNull.Value)) == false)
                GetChartData.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if ((Reader["ID_Folder"].Equals(DBNull.Value)) == false)
            {
                // ID_Folder and ID_ENVIRONMENT are optional; a NULL leaves each at its default,
                // with no -1 value as in TreeNodeData.
                GetChartData.ID_Folder = Convert.ToInt32(Reader["ID_Folder"]);
            }

            if ((Reader["ID_ENVIRONMENT"].Equals(DBNull.Value)) == false)
            {
                GetChartData.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]);
            }

            if ((Reader["KIND"].Equals(DBNull.Value)) == false)
            {
                // KIND is stored as a plain integer here, with no enum cast.
                GetChartData.Kind = Convert.ToInt32(Reader["KIND"]);
            }

            // As in every other mapper, UpdatePreviousValues is called only after all columns have
            // been read.
            GetChartData.UpdatePreviousValues();

            return GetChartData;
        }
        #endregion
    }
}
