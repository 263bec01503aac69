/*
 * Declares a stored custom interface: its layout, background, access and display options, the
 * folder and environment it sits in, and an indexed list of components with a separate set of
 * deleted components that can be restored by ID. Besides saving and deleting, it can update one
 * field by name, set an interface as home page, duplicate itself under a new name and export to a
 * file.
 */
using System;
using BIGServer3;

namespace BIG.Database.Classes
{
    public interface IBIGCustomInterfaceDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        string Name { get; set; }

        string Guiddescription { get; set; }

        int IdEnvironment { get; set; }

        int IdMasterzone { get; set; }

        int Kind { get; set; }

        int Displayorder { get; set; }

        string Guidoptions { get; set; }

        string Username { get; set; }

        DateTime Timestamp { get; set; }

        bool ShowTooltip { get; set; }

        int IdFolder { get; set; }

        bool ShowScrollbars { get; set; }

        bool AskForPassword { get; set; }

        bool AllowJump { get; set; }

        bool AllowSound { get; set; }

        string Password { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        int IDBackgroundImage { get; set; }

        string BackgroundColor { get; set; }

        bool BackgroundFullscreen { get; set; }

        int BackgroundVersion { get; set; }

        int Refreshaddresstiming { get; set; }

        int IdScreenshotImage { get; set; }

        bool Updated { get; set; }

        string Resolution { get; set; }

        int DeviceVisualizationKind { get; set; }

        bool Virtual { get; set; }

        string AssociatedRooms { get; set; }
        int ComponentsCount { get;  }

        string TemplateDescription { get; set; }

        /// <summary>
        /// Components are read by position up to ComponentsCount, but can be removed either by
        /// position or by their custom-interface-component ID.
        /// </summary>
        BIGComponentGUIDB ComponentByIndex(int Index);
        void AddComponent(BIGComponentGUIDB Component);
        void RemoveComponentByIndex(int Index);
        void RemoveComponentByID(int IDCustomInterfaceComponent);
        BIGComponentGUIDB DeletedComponentByID(int ID);
        void RestoreDeletedComponentByID(int ID);
        bool UpdateByFieldAndValue(string Field, string Value, string CurrentUsernameEdit);

        bool SetCustomInterfaceHomepage(int IDCustomInterface, string CurrentUsernameEdit, int DeviceVisualization);

        /// <summary>
        /// Unlike the other Duplicate methods here, this one returns an int rather than an object.
        /// </summary>
        int Duplicate(string NewName, string CurrentUserName, string ChangeMethod);
        bool Export(string FileName, out string ExceptionMessage);
       
        /// <summary>
        /// A one-argument call SaveChanges(user) binds to the one-parameter overload above, because
        /// C# prefers a candidate that needs no default filled in; this overload is chosen only
        /// when a second, non-out argument is passed or BIGServer3 is named.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, BIGServer BIGServer3 = null);
    }
}
