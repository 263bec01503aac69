-- Rows a fresh install needs to start (loaded after 01_schema.sql).
-- Only rows that the code expects to find are here; everything else starts empty. No licence rows:
-- the SETTINGS rows named '%LICENCE%' are left for the licence check to find missing.

-- Database version. The gateway code (003 BIGGatewayServer / BIGGatewayClient4FinalGateway) reads
-- SELECT Version FROM VERSION and treats a version of 143 or lower (or no row) as an old database whose
-- variables, addresses and tree nodes it removes; 144 is the lowest version it treats as current.
INSERT INTO [dbo].[VERSION] ([VERSION]) VALUES (144)
GO

-- Protection levels. Users are listed through USERS INNER JOIN LEVELS_PROTECTION ... WHERE VERSION IN (0,2);
-- ID 1 is the super user (BIGUserDB.IsFunctionAllowed: "ID_LEVEL_PROTECTION 1 has every permission"),
-- VERSION 1 holds the levels of the basic edition and VERSION 2 those of the top edition, numbered as the
-- BIGServer3 enums LevelProtectionBasic / LevelProtectionTop; new users get "LEVEL_PROTECTION=5 AND
-- Version=1" or "LEVEL_PROTECTION=7 AND Version=2" (UsersManager.btnNewUser_Click).
SET IDENTITY_INSERT [dbo].[LEVELS_PROTECTION] ON
GO
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (1, 1, 0, N'Administrator', N'Administrator')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (2, 2, 1, N'Manager', N'Manager')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (3, 3, 1, N'Supervisor', N'Supervisor')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (4, 4, 1, N'Maintenance', N'Maintenance')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (5, 5, 1, N'User', N'User')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (6, 2, 2, N'Manager', N'Manager')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (7, 3, 2, N'Supervisor Plus', N'Supervisor Plus')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (8, 4, 2, N'Supervisor', N'Supervisor')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (9, 5, 2, N'Maintenance', N'Maintenance')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (10, 6, 2, N'User Plus', N'User Plus')
INSERT INTO [dbo].[LEVELS_PROTECTION] ([ID], [LEVEL_PROTECTION], [VERSION], [DESCRIPTION], [DESCRIPTION_1033]) VALUES (11, 7, 2, N'User', N'User')
GO
SET IDENTITY_INSERT [dbo].[LEVELS_PROTECTION] OFF
GO

-- The default administrator. The database clear routine (BIGQuery.GetClearDBQueries) keeps the user
-- 'Administrator' so that a cleared database still has a login, and BIGQuery.IsAdministratorPasswordDefault
-- recognises the shipped password as PASSWORD = BIG.GetMd5Hash('Administrator') (MD5, lower-case hex),
-- which is what is stored here; the program asks to change it while it is still the default.
SET IDENTITY_INSERT [dbo].[USERS] ON
GO
INSERT INTO [dbo].[USERS] ([ID], [USERNAME], [PASSWORD], [SURNAME], [NAME], [TEL_N_1], [TEL_N_2], [EMAIL], [ID_LEVEL_PROTECTION], [USERN], [TIMESTAMP], [DELETED], [INTEGRATION], [API_CREDENTIAL])
VALUES (1, N'Administrator', N'7b7bc2512ee1fedcd76bdc68926d4f7b', N'', N'Administrator', N'', N'', N'', 1, N'System', GETDATE(), 0, 0, N'')
GO
SET IDENTITY_INSERT [dbo].[USERS] OFF
GO

-- The 'System' user: the WCS service (024 WCSService) and the PMS interface (016) log in to BIGServer3 as
-- 'System' with the password of HKLM\Software\Melveto\WCS\SystemPassword, empty when that value is absent;
-- stored as the Administrator's is, BIG.GetMd5Hash('') (MD5, lower-case hex). The user lists leave 'System'
-- out (USERNAME!='System') and the clear routine keeps it.
INSERT INTO [dbo].[USERS] ([USERNAME], [PASSWORD], [DELETED]) VALUES (N'System', N'd41d8cd98f00b204e9800998ecf8427e', 0)
GO

-- The 'Administrators' group with ID 1: the code treats membership of user group 1 as "master user"
-- (BIGQuery.WebAddressesCards/WebCardEnvironments/WebCustomerStaff: ... [USERS_USERGROUPS].ID_USERGROUP = 1) and puts every new user into it
-- (UsersManager: INSERT INTO USERS_USERGROUPS (ID_USER,ID_USERGROUP) VALUES (...,1)); the clear routine keeps it.
SET IDENTITY_INSERT [dbo].[USERGROUPS] ON
GO
INSERT INTO [dbo].[USERGROUPS] ([ID], [NAME_GROUP], [DESCRIPTION_GROUP], [DELETED], [USERNAME], [TIMESTAMP]) VALUES (1, N'Administrators', N'Administrators', 0, N'System', GETDATE())
GO
SET IDENTITY_INSERT [dbo].[USERGROUPS] OFF
GO
INSERT INTO [dbo].[USERS_USERGROUPS] ([ID_USER], [ID_USERGROUP], [USERNAME], [TIMESTAMP]) VALUES (1, 1, N'System', GETDATE())
GO

-- Language. New users get a per-user SETTINGS row DefaultLanguage='it' (BIGUserDB.SaveChanges), and the
-- managers read the plant-wide DefaultLanguage with 'it' as fallback (WCSAccessManager, CyriDor).
INSERT INTO [dbo].[SETTINGS] ([NAME], [VALUE]) VALUES (N'DefaultLanguage', N'it')
INSERT INTO [dbo].[SETTINGS] ([NAME], [VALUE], [ID_USER]) VALUES (N'DefaultLanguage', N'it', 1)
GO

-- Person types: CUSTOMERS_STAFF.ID_TYPE 1 is a customer and 2 a staff member (BIGQuery.AccessControlAddAccess closed-room
-- limits, CustomerStaffTypeID); the console finds customers through DESCRIPTION_TYPE_PERSON='Customer'.
SET IDENTITY_INSERT [dbo].[TYPE_PERSON] ON
GO
INSERT INTO [dbo].[TYPE_PERSON] ([ID], [DESCRIPTION_TYPE_PERSON]) VALUES (1, N'Customer')
INSERT INTO [dbo].[TYPE_PERSON] ([ID], [DESCRIPTION_TYPE_PERSON]) VALUES (2, N'Staff')
GO
SET IDENTITY_INSERT [dbo].[TYPE_PERSON] OFF
GO

-- The built-in default time slot 1: every environment made by the ETS import gets IDTimeSlotDefault = 1,
-- and the clear routine keeps TIME_SLOTS and 24_TIME_SLOTS row 1. It is a 24-hour slot (KIND 1 =
-- TimeSlotKind.TimeSlot_24) pointing at 24_TIME_SLOTS row 1, which is open on every day and every hour
-- (both the ACTIVE_DAY_n/TIME_STRIP_n columns and the Monday..Sunday/HourN columns the web classes read).
SET IDENTITY_INSERT [dbo].[24_TIME_SLOTS] ON
GO
INSERT INTO [dbo].[24_TIME_SLOTS] ([ID],
    [ACTIVE_DAY_0], [ACTIVE_DAY_1], [ACTIVE_DAY_2], [ACTIVE_DAY_3], [ACTIVE_DAY_4], [ACTIVE_DAY_5], [ACTIVE_DAY_6],
    [TIME_STRIP_0], [TIME_STRIP_1], [TIME_STRIP_2], [TIME_STRIP_3], [TIME_STRIP_4], [TIME_STRIP_5], [TIME_STRIP_6], [TIME_STRIP_7],
    [TIME_STRIP_8], [TIME_STRIP_9], [TIME_STRIP_10], [TIME_STRIP_11], [TIME_STRIP_12], [TIME_STRIP_13], [TIME_STRIP_14], [TIME_STRIP_15],
    [TIME_STRIP_16], [TIME_STRIP_17], [TIME_STRIP_18], [TIME_STRIP_19], [TIME_STRIP_20], [TIME_STRIP_21], [TIME_STRIP_22], [TIME_STRIP_23],
    [MONDAY], [TUESDAY], [WEDNESDAY], [THURSDAY], [FRIDAY], [SATURDAY], [SUNDAY],
    [HOUR0], [HOUR1], [HOUR2], [HOUR3], [HOUR4], [HOUR5], [HOUR6], [HOUR7], [HOUR8], [HOUR9], [HOUR10], [HOUR11],
    [HOUR12], [HOUR13], [HOUR14], [HOUR15], [HOUR16], [HOUR17], [HOUR18], [HOUR19], [HOUR20], [HOUR21], [HOUR22], [HOUR23],
    [USERNAME], [TIMESTAMP])
VALUES (1,
    1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    N'System', GETDATE())
GO
SET IDENTITY_INSERT [dbo].[24_TIME_SLOTS] OFF
GO
SET IDENTITY_INSERT [dbo].[TIME_SLOTS] ON
GO
INSERT INTO [dbo].[TIME_SLOTS] ([ID], [KIND], [IS_DEFAULT], [ID_24TIMESLOT], [USERNAME], [TIMESTAMP]) VALUES (1, 1, 1, 1, N'System', GETDATE())
GO
SET IDENTITY_INSERT [dbo].[TIME_SLOTS] OFF
GO

-- Device kind 12: the WCS service (024 WCSService.DelayedServiceStart) and the console (037 MainForm) read
-- SELECT STATES FROM DEVICE_KINDS WHERE ID = 12 before BIGServer3.UpdateDB and call tmp.Length on it, so the
-- row must exist (with no row the read gives null and the start fails). Its STATES say whether the device
-- kinds' states were already brought in: empty (as on a fresh install) asks UpdateDB(ForceUpdate: true).
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] ON
GO
INSERT INTO [dbo].[DEVICE_KINDS] ([ID], [STATES]) VALUES (12, N'')
GO
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] OFF
GO

-- Device kind 6: the window contact. The console's roles of the rooms' addresses (001 BIGQuery
-- UpdatePropertyIdentificationInEnvironmentAddresses) give an address of kind 6 the role WindowOpen, and the
-- main window's load reads the open value from the states of the kind named 'Contatto' ("APERTO=1" gives 1).
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] ON
GO
INSERT INTO [dbo].[DEVICE_KINDS] ([ID], [NAME], [STATES], [HILEVELDATAFORMAT]) VALUES (6, N'Contatto', N'CHIUSO=0|APERTO=1', N'DPT1.009')
GO
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] OFF
GO

-- The default 'On - Off' and DateTime kinds of the server's own variables, as the server's UpdateDB makes them
-- for its gateway kinds (in the shape of CreateBasicDeviceKinds): a scheduling's Schedulation/<id>/Active and
-- LastExecution take the 'On - Off' kind and the GATEWAYDATAFORMAT 'DateTime' kind of gateway kind 1049
-- (SkVariables) (001 BIGLogicScheduleDB.SaveChanges), a scenario's Scenario/<id>/Execute, Stop, Synchro and
-- Running the 'On - Off' kind of gateway kind 2 (Omnia) (001 BIGScenarioDB.SaveChanges).
INSERT INTO [dbo].[DEVICE_KINDS] ([NAME], [METHODS], [STATES], [NAME_1033], [METHODS_1033], [STATES_1033], [GATEWAYDATAFORMAT], [HILEVELDATAFORMAT], [IS_DEFAULT], [DISPLAYED], [ID_IMAGEON], [ID_IMAGEOFF], [DEFAULTCLICKACTION], [DEFAULTVALUE], [GATEWAY_KIND])
VALUES (N'On - Off', N'On=1|Off=0|Switch=VALUE NOT', N'On=1|Off=0', N'On - Off', N'On=1|Off=0|Switch=VALUE NOT', N'On=1|Off=0', N'Boolean', N'BOOLEAN', 1, 0, 0, 0, N'No Actions', N'0', 1049)
INSERT INTO [dbo].[DEVICE_KINDS] ([NAME], [METHODS], [STATES], [NAME_1033], [METHODS_1033], [STATES_1033], [GATEWAYDATAFORMAT], [HILEVELDATAFORMAT], [IS_DEFAULT], [DISPLAYED], [ID_IMAGEON], [ID_IMAGEOFF], [DEFAULTCLICKACTION], [DEFAULTVALUE], [GATEWAY_KIND])
VALUES (N'Generico', N'Imposta', N'Valore', N'Generic', N'Set', N'Value', N'DateTime', N'DATE_TIME', 1, 0, 0, 0, N'No Actions', N'00-00-0000 00:00', 1049)
INSERT INTO [dbo].[DEVICE_KINDS] ([NAME], [METHODS], [STATES], [NAME_1033], [METHODS_1033], [STATES_1033], [GATEWAYDATAFORMAT], [HILEVELDATAFORMAT], [IS_DEFAULT], [DISPLAYED], [ID_IMAGEON], [ID_IMAGEOFF], [DEFAULTCLICKACTION], [DEFAULTVALUE], [GATEWAY_KIND])
VALUES (N'On - Off', N'On=1|Off=0|Switch=VALUE NOT', N'On=1|Off=0', N'On - Off', N'On=1|Off=0|Switch=VALUE NOT', N'On=1|Off=0', N'Boolean', N'BOOLEAN', 1, 0, 0, 0, N'No Actions', N'0', 2)
GO

-- Device kind 72: the do-not-disturb state. The console's roles of the rooms' addresses (001 BIGQuery
-- UpdatePropertyIdentificationInEnvironmentAddresses) give an address of kind 72 the role DoNotDisturb, so the
-- ID is taken here: a kind added later (a room's holder) would otherwise get it and lose its own role.
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] ON
GO
INSERT INTO [dbo].[DEVICE_KINDS] ([ID], [NAME], [STATES], [HILEVELDATAFORMAT]) VALUES (72, N'Non disturbare', N'', N'DPT1.001')
GO
SET IDENTITY_INSERT [dbo].[DEVICE_KINDS] OFF
GO

-- Known devices: the models the console looks up at start (037 WCSDeviceManager.LoadKnowDevicesID: maker,
-- family, system 1000 = Melveto or 43 = Melveto_ByMe, model number) and the unknown device, ID 4 (the ID
-- BIGQuery.IDKnowDevice gives when no entry matches).
SET IDENTITY_INSERT [dbo].[KNOWN_DEVICES] ON
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (1, N'MELVETO', N'MELVETO', 2, 1000, 14457, N'Card reader', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (2, N'MELVETO', N'MELVETO', 3, 1000, 14453, N'Card holder', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (3, N'MELVETO', N'MELVETO', 5, 1000, 14451, N'Thermostat', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (4, N'Unknown', N'Unknown', 1, -1, 0, N'Unknown device', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (5, N'MELVETO', N'MELVETO', 8, 1000, 41081, N'Blind/shutter actuator', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (6, N'MELVETO', N'MELVETO', 16, 1000, 40984, N'DALI gateway', 0)
GO
INSERT INTO [dbo].[KNOWN_DEVICES] ([ID], [MANUFACTURER], [VENDOR], [DEVICE_FAMILY], [MANUFACTURER_SYSTEM], [DEVICE_TYPE], [DEVICE_DESCRIPTION], [USERDEFINED]) VALUES (7, N'MELVETO', N'MELVETO', 5, 43, 999999, N'By-me thermostat', 0)
GO
SET IDENTITY_INSERT [dbo].[KNOWN_DEVICES] OFF
GO

-- The rights catalogue: one FUNCTIONS row (KIND 0) per right the console checks through
-- IsFunctionAllowed (the names of Globals' literal properties); UsersManager lists them in its rights
-- tab and grants them to protection levels through LEVELS_FUNCTIONS.
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'UsersManager', N'UsersManager', N'UsersManager', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ChangePassword', N'ChangePassword', N'ChangePassword', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'BusConnectionParameters', N'BusConnectionParameters', N'BusConnectionParameters', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'RoomSettings', N'RoomSettings', N'RoomSettings', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'GeneralSettings', N'GeneralSettings', N'GeneralSettings', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'GeneralSettingsCustomization', N'GeneralSettingsCustomization', N'GeneralSettingsCustomization', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'BackupRestore', N'BackupRestore', N'BackupRestore', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ETSConfiguration', N'ETSConfiguration', N'ETSConfiguration', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ScenarioConfiguration', N'ScenarioConfiguration', N'ScenarioConfiguration', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'SchedulingConfiguration', N'SchedulingConfiguration', N'SchedulingConfiguration', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ScenariosActivation', N'ScenariosActivation', N'ScenariosActivation', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ViewCustomization', N'ViewCustomization', N'ViewCustomization', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ViewConfiguration', N'ViewConfiguration', N'ViewConfiguration', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ControlDevices', N'ControlDevices', N'ControlDevices', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'EventsLists', N'EventsLists', N'EventsLists', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'AlarmLists', N'AlarmLists', N'AlarmLists', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'AdministrationSection', N'AdministrationSection', N'AdministrationSection', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ReceptionSection', N'ReceptionSection', N'ReceptionSection', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'AlarmsResolution', N'AlarmsResolution', N'AlarmsResolution', 0)
INSERT INTO [dbo].[FUNCTIONS] ([NAME], [DESCRIPTION], [DESCRIPTION_1033], [KIND]) VALUES (N'ControlMaster', N'ControlMaster', N'ControlMaster', 0)
GO
