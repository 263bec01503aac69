/*
 * Wraps a COM server as a managed class. Constructing BIGServerClass asks COM to create the object
 * registered under the CLSID in the Guid attribute, and ComSourceInterfaces names its event source
 * interface in a null-separated list that ends with a second null. Each member is an extern
 * InternalCall stub with no managed body, so the runtime forwards the call to the COM object. The
 * marshaling attributes turn managed strings, objects, enums and interface wrappers into BSTRs,
 * VARIANTs, integers and interface pointers, and convert results back. Any state lives inside the
 * COM object, and this declaration holds no fields.
 */
namespace BIGServer3
{

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComSourceInterfaces("BIGServer3.IBIGServer3Events\0\0")]
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[Guid("C4FDA97C-4F46-46F5-8046-F251A42AA4E0")]
[ComImport]
public partial class BIGServerClass : IBIGServer3, BIGServer, IBIGServer3Events_Event
{
    /// <summary>
    /// Every member follows the same pattern. MethodImpl InternalCall together with extern means
    /// the runtime supplies the body by calling the matching member on the COM object. DispId is
    /// the dispatch ID used when the member is reached late-bound through IDispatch, so it must
    /// agree with the server's ID for that member. The order of declarations plays no part in this.
    /// PopulateTree passes its two flags across as plain booleans and gets a bool back.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(201)]
    public virtual extern bool PopulateTree([In] bool ForceReload, [In] bool LoadLeaves);
    /// <summary>
    /// Every parameter is out, so nothing goes in and the server fills all eleven. For each BStr
    /// out string the server allocates a BSTR, which the marshaler copies into a managed string and
    /// then frees. NodeIndex and UpdateCase come back as raw ints. Priority comes back as its
    /// underlying integer, so a value that matches no named enum member still arrives unchanged.
    /// The bool return is the only result that isn't an out value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(209)]
    public virtual extern bool GetUpdatedAddresses([MarshalAs(UnmanagedType.BStr), Out] out string InstanceGUID, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string Address, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string Value, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string TechValue, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string FormattedValue, 
                                                   [Out] out int NodeIndex, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string TimeStamp, 
                                                   [Out] out Priority Priority, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string HiLevelDataFormat, 
                                                   [Out] out int UpdateCase, 
                                                   [MarshalAs(UnmanagedType.BStr), Out] out string SourceClientGUID);
    /// <summary>
    /// UserName and Password are object parameters marshaled as VARIANTs (UnmanagedType.Struct). A
    /// string, a number or null can be passed, and null crosses as an empty VARIANT. The culture
    /// code and Tag are BSTRs, and a null string crosses as a null BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(204)]
    public virtual extern bool Login([In, MarshalAs(UnmanagedType.Struct)] object UserName, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object Password, 
                                   [In, MarshalAs(UnmanagedType.BStr)] string StartingCultureCode, 
                                   [In, MarshalAs(UnmanagedType.BStr)] string Tag);
    /// <summary>
    /// Inside this class the name Gateway stands for both this method and the returned interface
    /// type, and C# tells them apart by context. The server's interface pointer comes back in a
    /// runtime callable wrapper, and a null pointer comes back as null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(207)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Gateway Gateway([In] int Index);
    /// <summary>
    /// Takes no arguments, so only the bool result crosses back.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(210)]
    public virtual extern bool PopulateScenarios();
    /// <summary>
    /// Returns a Scenario interface wrapper for the given int index. The runtime reuses one wrapper
    /// per COM object identity, so two calls that reach the same server object give the same
    /// managed reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(213)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Scenario Scenarios([In] int Index);
    /// <summary>
    /// Returns a plain int, with no managed-side caching, so each call goes to the server.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(214)]
    public virtual extern int ScenarioCount();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(219)]
    public virtual extern bool ConnectToMasterGateway();
    /// <summary>
    /// InfoCode is passed as an int and InstanceGUID as a VARIANT. The 64-bit MessageID is an out
    /// value, so whatever the caller's variable held before is discarded.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(221)]
    public virtual extern bool GetInfoFromGateway([In] int InfoCode, [In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, [Out] out long MessageID);
    /// <summary>
    /// The new Scenario reaches the caller through a wrapper that holds a COM reference until the
    /// wrapper is collected or released with Marshal.ReleaseComObject.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(222)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Scenario NewScenario();
    /// <summary>
    /// The Scenario argument is marshaled as an interface pointer. A wrapper obtained from this
    /// server is unwrapped back to the server's own pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(223)]
    public virtual extern bool RemoveScenario([In, MarshalAs(UnmanagedType.Interface)] Scenario Scenario);
    /// <summary>
    /// Looks the Scenario up by an int DBID, with a bool flag passed alongside. A null interface
    /// pointer from the server comes back to the caller as null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(215)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Scenario GetScenarioByDBID([In] int DBID, [In] bool PopulateIfNotFound);
    /// <summary>
    /// The result is a VARIANT converted to a managed object, so the caller has to check its
    /// runtime type. A VT_BSTR becomes a string and VT_EMPTY becomes null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(224)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetSystemPassword();
    /// <summary>
    /// InstanceGUID is an object marshaled as a VARIANT here. WriteSetupGateway and related members
    /// take the same-named parameter as a BStr string instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(225)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Gateway GatewayByInstanceGUID([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(226)]
    public virtual extern bool PopulateGatewaysInfo();
    /// <summary>
    /// Returns void, so the call gives no result. Commands is a VARIANT, and a managed array passed
    /// in it is marshaled as a SAFEARRAY inside that VARIANT.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(228)]
    public virtual extern void CommandsExecute([In, MarshalAs(UnmanagedType.Struct)] object Commands);
    /// <summary>
    /// InstanceGUID, Address, Value and the three StateAddress/StateValue parameters are VARIANTs.
    /// Time is an int, and Evaluate a bool. Priority and WriteCase cross as their underlying
    /// integers. MessageID is out-only and is written by the server.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(229)]
    public virtual extern bool Write([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object Address, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object Value, 
                                   [In] int Time, 
                                   [Out] out long MessageID, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_InstanceGUID, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_Address, 
                                   [In, MarshalAs(UnmanagedType.Struct)] object StateValue, 
                                   [In] bool Evaluate, 
                                   [In] Priority Priority, 
                                   [In] WriteCase WriteCase);
    /// <summary>
    /// ReadFrom is typed as an enum here, but ReadWaiting takes a parameter of the same name as an
    /// object VARIANT. The same value therefore crosses as a plain integer here and as a VARIANT
    /// there.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(230)]
    public virtual extern bool Read([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                  [In, MarshalAs(UnmanagedType.Struct)] object Address, 
                                  [In] int Time, 
                                  [In] ReadFrom ReadFrom, 
                                  [Out] out long MessageID, 
                                  [In] Priority Priority);
    /// <summary>
    /// HiLevelDataFormat is a VARIANT while DestinationClientGUID is a BSTR. A null string for the
    /// GUID crosses as a null BSTR, not an empty VARIANT.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(231)]
    public virtual extern bool Refresh([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                     [In, MarshalAs(UnmanagedType.Struct)] object Address, 
                                     [In, MarshalAs(UnmanagedType.Struct)] object Value, 
                                     [In] int Time, 
                                     [In, MarshalAs(UnmanagedType.Struct)] object HiLevelDataFormat, 
                                     [Out] out long MessageID, 
                                     [In] Priority Priority, 
                                     [In, MarshalAs(UnmanagedType.BStr)] string DestinationClientGUID);
    /// <summary>
    /// FunctionCode and all four FunctionParameter arguments are VARIANTs, so any mix of strings,
    /// numbers and null can be passed. Null crosses as an empty VARIANT.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(232)]
    public virtual extern bool SpecialFunction([In, MarshalAs(UnmanagedType.Struct)] object FunctionCode, 
                                             [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter1, 
                                             [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter2, 
                                             [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter3, 
                                             [In, MarshalAs(UnmanagedType.Struct)] object FunctionParameter4, 
                                             [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(233)]
    public virtual extern bool Logout();
    /// <summary>
    /// Has the same value and state arguments as Write, plus an int Timeout and an out ErrorValue
    /// VARIANT. Here WriteCase is an object VARIANT rather than the WriteCase enum that Write
    /// takes.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(237)]
    public virtual extern bool WriteWaiting([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object Address, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object Value, 
                                          [Out] out long MessageID, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_InstanceGUID, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object StateAddress_Address, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object StateValue, 
                                          [In] bool Evaluate, 
                                          [In] Priority Priority, 
                                          [In, MarshalAs(UnmanagedType.Struct)] object WriteCase, 
                                          [In] int Timeout, 
                                          [MarshalAs(UnmanagedType.Struct), Out] out object ErrorValue);
    /// <summary>
    /// ValueReaded arrives as a VARIANT converted to a managed object, so its type depends on what
    /// the server returns. For example, VT_I4 becomes int, VT_BSTR becomes string and VT_EMPTY
    /// becomes null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(238)]
    public virtual extern bool ReadWaiting([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                         [In, MarshalAs(UnmanagedType.Struct)] object Address, 
                                         [Out] out long MessageID, 
                                         [In, MarshalAs(UnmanagedType.Struct)] object ReadFrom, 
                                         [In] Priority Priority, 
                                         [In] int Timeout, 
                                         [MarshalAs(UnmanagedType.Struct), Out] out object ValueReaded);
    /// <summary>
    /// Passes one bool across and returns a bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(241)]
    public virtual extern bool UpdateDB([In] bool ForceUpdate);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(243)]
    public virtual extern bool ChangeLanguage([In, MarshalAs(UnmanagedType.BStr)] string CultureCode);
    /// <summary>
    /// Gives back two values from one call: the BSTR return value and a Language VARIANT through
    /// the out parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(244)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string CurrentLanguage([MarshalAs(UnmanagedType.Struct), Out] out object Language);
    /// <summary>
    /// Returns a plain int. DBVersionExpected further down has the same shape, so the two can be
    /// compared directly as managed ints.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(242)]
    public virtual extern int DBVersion();
    /// <summary>
    /// Returns nothing. BindPort is an int with no managed-side range check, so a value above 65535
    /// is passed to the server unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(239)]
    public virtual extern void SetClientInfo([In, MarshalAs(UnmanagedType.BStr)] string OS, 
                                           [In, MarshalAs(UnmanagedType.BStr)] string MachineName, 
                                           [In, MarshalAs(UnmanagedType.BStr)] string BindIP, 
                                           [In] int BindPort, 
                                           [In, MarshalAs(UnmanagedType.BStr)] string Tag);
    /// <summary>
    /// Returns an int count from the server.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(245)]
    public virtual extern int WelbeRiaClientCount();
    /// <summary>
    /// Returns a WelbeRiaClient wrapper for an int index, in the same way as Scenarios and Gateway.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(246)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern WelbeRiaClient WelbeRiaClients([In] int Index);
    /// <summary>
    /// Returns a BSTR converted to a managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(247)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GUID();
    /// <summary>
    /// The table names, field names, OrderByField and WhereClause are BSTRs passed through
    /// unchanged, since no managed code touches them before the call. UserID is a plain int.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(249)]
    public virtual extern bool LoadUserPermissionObjects([In, MarshalAs(UnmanagedType.BStr)] string ObjectTableName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string ObjectTableIDFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string SelectFields, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDObjectFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDUserGroupFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableIDObjectFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserObjectTableIDUserFieldName, 
                                                       [In] int UserID, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string OrderByField, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string WhereClause);
    /// <summary>
    /// Returns an int count from the server.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(250)]
    public virtual extern int UserPermissionObjectsCount();
    /// <summary>
    /// Returns a PermissionObject wrapper for an int index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(251)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern PermissionObject UserPermissionObject([In] int Index);
    /// <summary>
    /// Formats a double with an int DecimalDigits. The conversion to text happens on the server
    /// side of the call, not in .NET formatting.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(253)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaFloatToStr([In] double Float, [In] int DecimalDigits);
    /// <summary>
    /// Date crosses as a plain 8-byte double, not a DateTime, so the caller does any conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(254)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaDateToStr([In] double Date);
    /// <summary>
    /// Takes no arguments and returns a bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(255)]
    public virtual extern bool PopulateUsers();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(256)]
    public virtual extern int UserCount();
    /// <summary>
    /// Returns a User wrapper for an int index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(257)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern User Users([In] int Index);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(258)]
    public virtual extern bool PopulateUserGroups();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(259)]
    public virtual extern int UserGroupCount();
    /// <summary>
    /// Returns a UserGroup wrapper for an int index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(260)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern UserGroup UserGroups([In] int Index);
    /// <summary>
    /// Looks up by int DBID with a bool flag, and a null pointer comes back as null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(261)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern User GetUserByDBID([In] int DBID, [In] bool PopulateIfNotFound);
    /// <summary>
    /// Has the same shape as GetUserByDBID but returns a UserGroup wrapper.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(262)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern UserGroup GetUserGroupByDBID([In] int DBID, [In] bool PopulateIfNotFound);
    /// <summary>
    /// The MediaKind enum crosses as its underlying integer. The same Kind is a parameter of
    /// MediaCount and Media as well.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(263)]
    public virtual extern bool PopulateMedia([In] MediaKind Kind);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(264)]
    public virtual extern int MediaCount([In] MediaKind Kind);
    /// <summary>
    /// Takes both a MediaKind and an int index, and returns a Media wrapper.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(265)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Media Media([In] MediaKind Kind, [In] int Index);
    /// <summary>
    /// Takes a DBID and a bool flag, with no MediaKind argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(266)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Media GetMediaByDBID([In] int DBID, [In] bool PopulateIfNotFound);
    /// <summary>
    /// Has the same string parameters as LoadUserPermissionObjects up to the user-group table
    /// fields, then an int GroupID, OrderByField and WhereClause. It has no user-table parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(267)]
    public virtual extern bool LoadGroupPermissionObject([In, MarshalAs(UnmanagedType.BStr)] string ObjectTableName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string ObjectTableIDFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string SelectFields, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDObjectFieldName, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string UserGroupObjectTableIDUserGroupFieldName, 
                                                       [In] int GroupID, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string OrderByField, 
                                                       [In, MarshalAs(UnmanagedType.BStr)] string WhereClause);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(268)]
    public virtual extern int GroupPermissionObjectCount();
    /// <summary>
    /// Returns a PermissionObject wrapper for an int index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(269)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern PermissionObject GroupPermissionObject([In] int Index);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(270)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Media NewMedia();
    /// <summary>
    /// InstanceGUID and Configuration are BSTRs, Force and Save are bools, and MessageID comes back
    /// as a 64-bit out value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(271)]
    public virtual extern bool WriteSetupGateway([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                               [In, MarshalAs(UnmanagedType.BStr)] string Configuration, 
                                               [In] bool Force, 
                                               [In] bool Save, 
                                               [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(272)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Gateway NewGateway();
    /// <summary>
    /// Returns a BSTR built on the server from five inputs. Priority is the only non-string input
    /// and crosses as an integer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(273)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetOneAddressSetupMessageBody([In, MarshalAs(UnmanagedType.BStr)] string Name, 
                                                             [In, MarshalAs(UnmanagedType.BStr)] string Address, 
                                                             [In, MarshalAs(UnmanagedType.BStr)] string GatewayDataFormat, 
                                                             [In] Priority Priority, 
                                                             [In, MarshalAs(UnmanagedType.BStr)] string RelatedAddresses);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(274)]
    public virtual extern void ResetOperationToConfim();
    /// <summary>
    /// Takes a 64-bit long, the same type as every MessageID out parameter in this class, so a
    /// MessageID can be passed in without conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(275)]
    public virtual extern void AddOperationToConfirm([In] long MessageID);
    /// <summary>
    /// Takes no arguments and returns a bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(277)]
    public virtual extern bool CheckOperationToConfirm();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(278)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaTimeToStr([In] double Time, [In] bool UseSeconds);
    /// <summary>
    /// Time is passed as a double and Day as an int, and UseSeconds is a bool flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(279)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaTimeAndDayToStr([In] double Time, [In] int Day, [In] bool UseSeconds);
    /// <summary>
    /// The nine bool flags after Day all have the same type, so swapping two positional arguments
    /// still compiles. Named arguments keep each flag matched to its parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(280)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaClockAndOptionsToStr([In] double Date, 
                                                             [In] double Time, 
                                                             [In] int Day, 
                                                             [In] bool F, 
                                                             [In] bool WD, 
                                                             [In] bool NWD, 
                                                             [In] bool NY, 
                                                             [In] bool ND, 
                                                             [In] bool NDOW, 
                                                             [In] bool NT, 
                                                             [In] bool SUTI, 
                                                             [In] bool CLQ);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(281)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaClockToStr([In] double Date, [In] double Time, [In] int Day);
    /// <summary>
    /// Parses a BSTR into a double.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(282)]
    public virtual extern double WelbeRiaStrToDate([In, MarshalAs(UnmanagedType.BStr)] string DateString);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(283)]
    public virtual extern double WelbeRiaStrToTime([In, MarshalAs(UnmanagedType.BStr)] string TimeString);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(284)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaDateTimeToStr([In] double DateTime, [In] bool ShowSeconds, [In] bool ShowMSeconds);
    /// <summary>
    /// Parses a BSTR into a double, and its result is the same type that WelbeRiaDateTimeToStr
    /// accepts.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(285)]
    public virtual extern double WelbeRiaStrToDateTime([In, MarshalAs(UnmanagedType.BStr)] string DateTimeString);
    /// <summary>
    /// Priority is a plain int here, unlike the Priority enum in Read and Write, so a Priority
    /// value has to be cast to int. OperationKind and Kind are also raw ints.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(220)]
    public virtual extern bool RequestOperation([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                              [In, MarshalAs(UnmanagedType.BStr)] string Address, 
                                              [In, MarshalAs(UnmanagedType.BStr)] string Value, 
                                              [In] int OperationKind, 
                                              [In] int Kind, 
                                              [In] int Priority);
    /// <summary>
    /// Value is an out BSTR, returned alongside the bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(287)]
    public virtual extern bool GetAddressValue([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                             [In, MarshalAs(UnmanagedType.BStr)] string Address, 
                                             [MarshalAs(UnmanagedType.BStr), Out] out string Value);
    /// <summary>
    /// Takes a string and returns a string, with the intermediate value staying on the server.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(292)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaStrToDateToStr([In, MarshalAs(UnmanagedType.BStr)] string DateString);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(293)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string WelbeRiaStrToTimeToStr([In, MarshalAs(UnmanagedType.BStr)] string TimeString, 
                                                       [In] bool UseSeconds);
    /// <summary>
    /// SettingOperation crosses as its underlying integer, and the two setting strings are BSTRs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(294)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetOneSettingSetupMessageBody([In] SettingOperation Operation, 
                                                             [In, MarshalAs(UnmanagedType.BStr)] string SettingName, 
                                                             [In, MarshalAs(UnmanagedType.BStr)] string SettingValue);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(295)]
    public virtual extern bool IsWelbeRiaClientConnectedByTag([In, MarshalAs(UnmanagedType.BStr)] string Tag);
    /// <summary>
    /// Returns an int count for one InstanceGUID string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(296)]
    public virtual extern int RequestedOperationCount([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(297)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetWelbeRiaClientInstanceGUIDByTag([In, MarshalAs(UnmanagedType.BStr)] string Tag);
    /// <summary>
    /// Takes no arguments and returns void, so it gives no result. The wrapper's reference to the
    /// COM object stays until it is released.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(299)]
    public virtual extern void Close();
    /// <summary>
    /// InstanceGUID goes in as a BSTR and a 64-bit MessageID comes out, the same shape as the next
    /// four WriteSetupGateway_ members.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(300)]
    public virtual extern bool WriteSetupGateway_DeleteAllAddresses([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                                  [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(301)]
    public virtual extern AddressFormat GetAddressFormat([In, MarshalAs(UnmanagedType.BStr)] string Address);
    /// <summary>
    /// Its DispId 206 sits among the lower IDs even though it is declared near the end.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(206)]
    public virtual extern bool WriteSetupGateway_ReloadSettings([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                              [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(212)]
    public virtual extern bool WriteSetupGateway_ReloadConfig([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                            [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(302)]
    public virtual extern bool WriteSetupGateway_AddressesReadLogRefresh([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                                       [Out] out long MessageID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(303)]
    public virtual extern bool WriteSetupGateway_ReadLogSettingsRefresh([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                                      [Out] out long MessageID);
    /// <summary>
    /// Addresses is a VARIANT, so a managed array passed here is marshaled as a SAFEARRAY.
    /// ReadInterval is a plain int.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(304)]
    public virtual extern bool StartPeriodicalRead([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                                 [In, MarshalAs(UnmanagedType.Struct)] object Addresses, 
                                                 [In, MarshalAs(UnmanagedType.Struct)] object WEBClientGUID, 
                                                 [In] int ReadInterval, 
                                                 [Out] out long MessageID);
    /// <summary>
    /// Takes the same InstanceGUID, Addresses and WEBClientGUID VARIANTs as StartPeriodicalRead,
    /// without the interval.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(305)]
    public virtual extern bool EndPeriodicalRead([In, MarshalAs(UnmanagedType.Struct)] object InstanceGUID, 
                                               [In, MarshalAs(UnmanagedType.Struct)] object Addresses, 
                                               [In, MarshalAs(UnmanagedType.Struct)] object WEBClientGUID, 
                                               [Out] out long MessageID);
    /// <summary>
    /// Returns a plain int, a separate call from DBVersion.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(306)]
    public virtual extern int DBVersionExpected();
    /// <summary>
    /// Looks up by a BSTR InstanceGUID and returns a WelbeRiaClient wrapper, or null for a null
    /// pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(308)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern WelbeRiaClient WelbeRiaClientByInstanceGUID(
                                                                      [In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID);
    /// <summary>
    /// GatewayKind is an int and the other two inputs are BSTRs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(310)]
    public virtual extern int GetAddressKindID([In] int GatewayKind, [In, MarshalAs(UnmanagedType.BStr)] string GatewayDataFormat, 
                                             [In, MarshalAs(UnmanagedType.BStr)] string Name);
    /// <summary>
    /// Takes a BSTR GUID and a bool, and returns void.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(311)]
    public virtual extern void WEBClientLoginLogout([In, MarshalAs(UnmanagedType.BStr)] string GUID, [In] bool Login);
    /// <summary>
    /// Returns void but still gives back a 64-bit MessageID through its out parameter.
    /// DEVICES_PHYSICALADDRESSES crosses as one BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(312)]
    public virtual extern void GatewayPingDevices([In, MarshalAs(UnmanagedType.BStr)] string InstanceGUID, 
                                                [In, MarshalAs(UnmanagedType.BStr)] string DEVICES_PHYSICALADDRESSES, 
                                                [Out] out long MessageID);
}

}
