using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes.Web.Interface;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// A supervision page (a CUSTOM_INTERFACE row) as the web and console lists show it, with its
    /// components once they are loaded (BIGQuery.GetCustomInterfaceListByID).
    /// </summary>
    public class BIGCustomInterface : IBIGCustomInterface
    {
        private byte[] backgroundImage = null;

        public int ID { get; set; } = -1;
        public string Name { get; set; } = "";
        public int IDFolder { get; set; } = -1;
        public int IDEnvironment { get; set; } = -1;
        public int IDMasterZone { get; set; } = -1;
        public int Kind { get; set; } = 0;
        public int DisplayOrder { get; set; } = 0;
        public int DisplayOrderMobile { get; set; } = 0;
        public int RefreshAddressTiming { get; set; } = 0;
        public bool ShowTooltip { get; set; } = false;
        public bool ShowScrollbars { get; set; } = false;
        public bool AskForPassword { get; set; } = false;
        public bool AllowJump { get; set; } = false;
        public bool AllowSound { get; set; } = false;
        public string Password { get; set; } = "";
        public int Width { get; set; } = 0;
        public int Height { get; set; } = 0;
        public int IDBackgroundImage { get; set; } = -1;
        public string BackgroundFormat { get; set; } = "";
        public int BackgroundWidth { get; set; } = 0;
        public int BackgroundHeight { get; set; } = 0;
        public bool BackgroundFullScreen { get; set; } = false;
        public int BackgroundVersion { get; set; } = 0;
        public bool Virtual { get; set; } = false;
        public string AssociatedRooms { get; set; } = "";

        public string Base64BackgroundImage
        {
            get { return backgroundImage != null ? Convert.ToBase64String(backgroundImage) : ""; }
        }

        public List<BIGComponentGUI> Components { get; set; } = new List<BIGComponentGUI>();
        public List<BIGAddress> StateAddresses { get; set; } = new List<BIGAddress>();

        public BIGCustomInterface()
        { }

        /// <summary>
        /// Reads the current row of a CUSTOM_INTERFACE query (BACKGROUND_FORMAT, BACKGROUND_WIDTH
        /// and BACKGROUND_HEIGHT come from the joined image); with ReadBackgroundImage the image
        /// bytes are taken from a BACKGROUND_IMAGE column too.
        /// </summary>
        public BIGCustomInterface(ref SqlDataReader Reader, bool ReadBackgroundImage)
        {
            ID = Convert.ToInt32(Reader["ID"]);
            Name = GetString(Reader, "GUIDNAME");
            IDFolder = GetInt(Reader, "ID_FOLDER", -1);
            IDEnvironment = GetInt(Reader, "ID_ENVIRONMENT", -1);
            IDMasterZone = GetInt(Reader, "ID_MASTERZONE", -1);
            Kind = GetInt(Reader, "KIND", 0);
            DisplayOrder = GetInt(Reader, "DISPLAYORDER", 0);
            DisplayOrderMobile = GetInt(Reader, "DISPLAYORDERMOBILE", 0);
            RefreshAddressTiming = GetInt(Reader, "REFRESHADDRESSTIMING", 0);
            ShowTooltip = GetBool(Reader, "SHOW_TOOLTIP");
            ShowScrollbars = GetBool(Reader, "SHOW_SCROLLBARS");
            AskForPassword = GetBool(Reader, "ASK_FOR_PASSWORD");
            AllowJump = GetBool(Reader, "ALLOW_JUMP");
            AllowSound = GetBool(Reader, "ALLOW_SOUND");
            Password = GetString(Reader, "PASSWORD");
            Width = GetInt(Reader, "WIDTH", 0);
            Height = GetInt(Reader, "HEIGHT", 0);
            IDBackgroundImage = GetInt(Reader, "BACKGROUND_ID_IMAGE", -1);
            BackgroundFormat = GetString(Reader, "BACKGROUND_FORMAT");
            BackgroundWidth = GetInt(Reader, "BACKGROUND_WIDTH", 0);
            BackgroundHeight = GetInt(Reader, "BACKGROUND_HEIGHT", 0);
            BackgroundFullScreen = GetBool(Reader, "BACKGROUND_FULLSCREEN");
            BackgroundVersion = GetInt(Reader, "BACKGROUND_VERSION", 0);
            Virtual = GetBool(Reader, "VIRTUAL");
            AssociatedRooms = GetString(Reader, "ASSOCIATED_ROOMS");
            if (ReadBackgroundImage && HasColumn(Reader, "BACKGROUND_IMAGE") && Reader["BACKGROUND_IMAGE"] != DBNull.Value)
                backgroundImage = (byte[])Reader["BACKGROUND_IMAGE"];
        }

        private static bool HasColumn(SqlDataReader Reader, string Column)
        {
            for (int i = 0; i < Reader.FieldCount; i++)
                if (string.Equals(Reader.GetName(i), Column, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        private static string GetString(SqlDataReader Reader, string Column)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value ? Convert.ToString(Reader[Column]) : "";
        }

        private static int GetInt(SqlDataReader Reader, string Column, int Default)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value ? Convert.ToInt32(Reader[Column]) : Default;
        }

        private static bool GetBool(SqlDataReader Reader, string Column)
        {
            return HasColumn(Reader, Column) && Reader[Column] != DBNull.Value && Static.Conversion.GetBoolFromObjectValue(Reader[Column].ToString());
        }

        public int ComponentsCount { get { return Components != null ? Components.Count : 0; } }

        public BIGComponentGUI ComponentByIndex(int Index)
        {
            return Components != null && Index >= 0 && Index < Components.Count ? Components[Index] : null;
        }

        public void AddComponent(BIGComponentGUI Component)
        {
            if (Components == null) Components = new List<BIGComponentGUI>();
            Components.Add(Component);
        }

        public void RemoveComponentByIndex(int Index)
        {
            if (Components != null && Index >= 0 && Index < Components.Count) Components.RemoveAt(Index);
        }

        public void RemoveComponentByID(int IDComponent)
        {
            if (Components != null) Components.RemoveAll(c => c.IDCustomInterfaceComponent == IDComponent);
        }

        public int StateAddressesCount { get { return StateAddresses != null ? StateAddresses.Count : 0; } }

        public BIGAddress StateAddressByIndex(int Index)
        {
            return StateAddresses != null && Index >= 0 && Index < StateAddresses.Count ? StateAddresses[Index] : null;
        }
    }
}
