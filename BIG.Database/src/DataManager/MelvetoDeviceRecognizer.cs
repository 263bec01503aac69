/*
 * Resolves, once at construction, the database IDs of a fixed set of known devices and caches each
 * result in a field. Each ID comes from BIGQuery.IDKnowDevice, called with a vendor name, device
 * family, manufacturer system and numeric code; all lookups but the CISA one use the name
 * "MELVETO". The constructor runs LoadMelvetoDeviceIDs, which calls one loader per device family
 * in a fixed order. Each loader catches and logs its own exceptions, so one failing family leaves
 * the others intact. Afterwards IsThermostat and IsDoubleThermostat compare a caller's ID against
 * the cached fields, and CardHolder exposes one of them.
 */
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System;

namespace BIG.Database.DataManager
{
    /// <summary>
    /// Uses ID of device stored in knownDevices table.
    /// </summary>
    public class MelvetoDeviceRecognizer : IMelvetoDeviceRecognizer
    {
        /// <summary>
        /// Set only in the constructor; every lookup goes through it.
        /// </summary>
        private BIGQuery _bigQuery;
        /// <summary>
        /// May be null: every log call uses the null-conditional operator, so in that case
        /// exceptions are swallowed without a record.
        /// </summary>
        private Logger _logger;

        /// <summary>
        /// Every cached ID starts at -1 and keeps that value when its lookup throws or is never
        /// reached.
        /// </summary>
        private int _unknownDevice = -1;
        private int _readerDevice = -1;
        private int _readerTouchDevice = -1;

        private int _holderDevice = -1;
        private int _holderStandAloneDevice = -1;


        private int _thermostatDevice = -1;
        private int _doubleThermostatDevice = -1;
        private int _thermostatTouchDevice = -1;
        private int _thermostatTouchDevice21814 = -1;
        private int _thermostatDevice02972 = -1;
        private int _byMeThermostat = -1;

        private int _DALIGatewayDevice = -1;
        private int _dimmer2Fold = -1;
        private int _byMeDimmer = -1;

        private int _blindShutterActuatorDevice = -1;
        private int _blindShutterActuator2Device = -1;
        private int _blindShutterActuator4ButtonsDevice = -1;
        private int _blindShutterActuator4ButtonsDeviceV2 = -1;
        private int _blindShutterActuator4ButtonsDeviceV3 = -1;
        private int _blindShutterActuator6ButtonsDevice = -1;
        private int _blindShutterActuator6ButtonsDeviceV2 = -1;
        private int _blindShutterActuator6ButtonsDeviceV3 = -1;
        private int _byMeBlindShutterActuator = -1;

        private int _tactilkeypad6Buttons = -1;
        private int _tactilkeypad4Buttons = -1;

        private int _cisaLock = -1;


        /// <summary>
        /// Returns the ID cached by the first card holder lookup, or -1 if it was not set.
        /// </summary>
        public int CardHolder => _holderDevice;


        /// <summary>
        /// Loading runs inside the constructor, so the query object must be ready to answer before
        /// the recognizer is built.
        /// </summary>
        public MelvetoDeviceRecognizer(BIGQuery BIGQuery, Logger Logger)
        {
            _bigQuery = BIGQuery;
            _logger = Logger;

            // Exceptions from loading are caught and logged inside LoadMelvetoDeviceIDs, so
            // construction goes on with whatever IDs were resolved.
            LoadMelvetoDeviceIDs();
        }


        /// <summary>
        /// Matches five MELVETO thermostat IDs; the BY_ME thermostat ID counts only when
        /// IncludeByMe is true. For example, with the flag false, an ID equal to _byMeThermostat
        /// returns false unless it also equals one of the other five.
        /// </summary>
        public bool IsThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return IDMelvetoDevice == _thermostatDevice ||
                   IDMelvetoDevice == _doubleThermostatDevice ||
                   IDMelvetoDevice == _thermostatTouchDevice21814 ||
                   IDMelvetoDevice == _thermostatDevice02972 ||
                   IDMelvetoDevice == _thermostatTouchDevice ||
                   (IncludeByMe && IDMelvetoDevice == _byMeThermostat);
        }


        /// <summary>
        /// Same test as IsThermostat minus the first thermostat ID: an ID equal only to
        /// _thermostatDevice returns true from IsThermostat but false here.
        /// </summary>
        public bool IsDoubleThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return IDMelvetoDevice == _doubleThermostatDevice ||
                   IDMelvetoDevice == _thermostatTouchDevice21814 ||
                   IDMelvetoDevice == _thermostatDevice02972 ||
                   IDMelvetoDevice == _thermostatTouchDevice ||
                   (IncludeByMe && IDMelvetoDevice == _byMeThermostat);
        }

        /// <summary>
        /// Collect all known and recognized devices.
        /// </summary>
        private void LoadMelvetoDeviceIDs()
        {
            // The unknown-device ID is read first; if that read throws, the catch below is hit and
            // none of the family loaders run.
            try
            {
                _unknownDevice = _bigQuery.IDUnknownDevice;

                LoadMelvetoCardReaders();
                LoadMelvetoCardHolders();
                LoadMelvetoThermostats();
                LoadMelvetoDimmers();
                LoadMelvetoBlindShutters();
                LoadMelvetoKeypads();
                LoadMelvetoCISA();
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }

        }



        #region LoadMelvetoDevices

        /// <summary>
        /// Load known readers.
        /// </summary>
        private void LoadMelvetoCardReaders()
        {
            // If the first call throws, the second is skipped and _readerTouchDevice stays -1. The
            // same holds for each later assignment in every loader below.
            try
            {
                // Both readers share family and manufacturer and differ only in the numeric code
                // passed last.
                _readerDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BadgeReader, ManufacturerSystem.MELVETO, 14457);
                _readerTouchDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BadgeReader, ManufacturerSystem.MELVETO, 21457);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }

        /// <summary>
        /// Load known holders.
        /// </summary>
        private void LoadMelvetoCardHolders()
        {
            try
            {
                // CardHolder returns the first of these two IDs, not the stand-alone one.
                _holderDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardHolder, ManufacturerSystem.MELVETO, 14453);
                _holderStandAloneDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardHolder, ManufacturerSystem.MELVETO, 20468);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }

        /// <summary>
        /// Load known thermostats.
        /// </summary>
        private void LoadMelvetoThermostats()
        {
            try
            {
                // Five thermostat codes are resolved here. IsThermostat checks all five, and
                // IsDoubleThermostat checks all but _thermostatDevice.
                _thermostatDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.MELVETO, 14451);
                _doubleThermostatDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.MELVETO, 14430);
                _thermostatTouchDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.MELVETO, 2952);
                _thermostatTouchDevice21814 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.MELVETO, 21814);
                _thermostatDevice02972 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.MELVETO, 2972);

                // The BY_ME lookups here and in the dimmer and shutter loaders pass
                // ManufacturerSystem.BY_ME with the same code, 999999, and differ only in device
                // family.
                _byMeThermostat = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.BY_ME, 999999);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }

        }

        /// <summary>
        /// Load known dimmers.
        /// </summary>
        private void LoadMelvetoDimmers()
        {
            try
            {
                _DALIGatewayDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.MELVETO, 40984);
                _dimmer2Fold = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.MELVETO, 1538);

                _byMeDimmer = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.BY_ME, 999999);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }

        /// <summary>
        /// Load known blind shutters.
        /// </summary>
        private void LoadMelvetoBlindShutters()
        {
            try
            {
                _blindShutterActuatorDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 41081);
                _blindShutterActuator2Device = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1524);
                // This overload takes a fifth argument. The 4-button and 6-button codes are each
                // looked up several times with a different value there, giving one ID per variant.
                _blindShutterActuator4ButtonsDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1582, 16);
                _blindShutterActuator4ButtonsDeviceV2 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1582, 32);
                _blindShutterActuator4ButtonsDeviceV3 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1582, 48);
                _blindShutterActuator6ButtonsDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1587, 16);
                _blindShutterActuator6ButtonsDeviceV2 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1587, 32);
                _blindShutterActuator6ButtonsDeviceV3 = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.MELVETO, 1587, 32767);

                _byMeBlindShutterActuator = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.BY_ME, 999999);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }
        /// <summary>
        /// Load known tactil keypads
        /// </summary>
        private void LoadMelvetoKeypads()
        {
            try
            {
                // Six-button and four-button keypads are resolved from separate codes under the
                // TactilKeyPad family.
                _tactilkeypad6Buttons = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.TactilKeyPad, ManufacturerSystem.MELVETO, 21860);
                _tactilkeypad4Buttons = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.TactilKeyPad, ManufacturerSystem.MELVETO, 21840);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }

        /// <summary>
        /// Load known AssaAbloy locks
        /// </summary>
        private void LoadMelvetoCISA()
        {
            try
            {
                // The lock is looked up under "CISA" with system AssaAbloy and code 0, not under
                // "MELVETO".
                _cisaLock = _bigQuery.IDKnowDevice("CISA", DeviceFamily.Lock, ManufacturerSystem.AssaAbloy, 0);
            }
            catch (Exception Ex)
            {
                _logger?.LogException(Ex);
            }
        }
        #endregion
    }
}
