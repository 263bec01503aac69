/*
 * Switches one control on or off. Activate and Deactivate parse the configured on or off command
 * and raise OnExecuteCommandRequest with an instance GUID, an address and a value, then raise a
 * second request that writes a state flag under the control's ID. The last known value of the
 * control's state address is parsed into currentState at construction, on Deactivate and on each
 * OnStateAddressReceived call. Once a value is known, Activate sends it in place of the configured
 * on value.
 */
using System;
using System.Globalization;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;

namespace BIG.Calrara.Managers
{
    public partial class BIGControl
    {
        #region EVENTs
        public event OnNeedToExecCommandDelegate OnExecuteCommandRequest;
        #endregion
        private Logger bigLogger;
        private BIGControlDB currentControl;
        private CultureInfo welbeRiaCultureInfo;
        /// <summary>
        /// -1 until a value has been parsed; Activate treats -1 as no known state.
        /// </summary>
        private double currentState;
        #region GET Methods
        public BIGControlDB CurrentControl
        {
            get { return currentControl; }
        }
        #endregion

        #region CTORs  
        /// <summary>
        /// Reads the last stored state straight away, so the first Activate can already restore it.
        /// </summary>
        public BIGControl(ref Logger BIGLogger, BIGControlDB CurrentControl, ref BIGQuery BIGQuery, ref CultureInfo CultureInfo)
        {
            currentState = -1;
            bigLogger = BIGLogger;
            try
            {
                bigLogger.Log(1, "BIGControl: create control " + CurrentControl.Name + "[" + CurrentControl.ID + "]");
                currentControl = CurrentControl;
                welbeRiaCultureInfo = CultureInfo;
                bigQuery = BIGQuery;
                GetLastValueState();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl " + ex.Message);
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Looks up the state address through the query object and passes its last value through
        /// the same parse as live updates. When the lookup returns false, currentState is left
        /// unchanged.
        /// </summary>
        private void GetLastValueState()
        {
            BIGAddressDB currentAddress = default;
            try
            {
                if (bigQuery.GetAddressByInstanceGUIDAndAddress(currentControl.StateAddress, currentControl.InstanceGUIDStateAddress,
                    out currentAddress))
                    OnStateAddressReceived(currentAddress.LastValue);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl: GetLastValueState " + ex.Message);
            }
        }
        #endregion

        #region Public Methods
        public void Activate()
        {
            try
            {
                bigLogger.Log(1, "BIGControl: Send command to activate " + currentControl.Name + "["+CurrentControl.ID+"]");
                // The command has the form "guid_address value": split on a space, then split the
                // first part on an underscore. For example, "g1_lamp 100" gives instance "g1",
                // address "lamp" and value "100", and with currentState at 40 the value sent is
                // "40". Text after a second underscore or space is ignored.
                String[] onCommand = currentControl.OnCommand.Split(' ');
                String[] onCommandAddress = onCommand[0].Split('_');
                String onCommandValue = onCommand[1];

                if (currentState != -1)
                {
                    onCommandValue = currentState.ToString();
                }

                if (OnExecuteCommandRequest != null)
                {
                    OnExecuteCommandRequest(onCommandAddress[0], onCommandAddress[1],

                        onCommandValue);
                    // After activating, writes 0 to the control's own state address under a fixed
                    // GUID; Deactivate writes 1 there.
                    OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "Control/" + CurrentControl.ID + "/State", "0");
                }


            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl: Activate " + ex.Message);
            }
        }
        public void Deactivate()
        {
            try
            {
                bigLogger.Log(1, "BIGControl: send command to deactivate " + currentControl.Name + "["+CurrentControl.ID+"]");
                // Refreshes currentState before switching off, so the value in place now is the
                // one a later Activate sends back. The off command always sends its configured
                // value.
                GetLastValueState();
                String[] offCommand = currentControl.OffCommand.Split(' ');

                String[] offCommandAddress = offCommand[0].Split('_');
                if (OnExecuteCommandRequest != null)
                {
                    OnExecuteCommandRequest(offCommandAddress[0], offCommandAddress[1],offCommand[1]);
                    OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "Control/" + CurrentControl.ID + "/State", "1");
                }


            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl: Deactivate " + ex.Message);
            }
        }
        public void OnStateAddressReceived(String Value)
        {
            try
            {
                double tryParseResult;
                // Parsed with the configured culture and NumberStyles.Float, so the decimal
                // separator follows that culture: "12,5" gives 12.5 under a comma culture. Text
                // that does not parse leaves the previous state.
                if (double.TryParse(Value, NumberStyles.Float, welbeRiaCultureInfo, out tryParseResult))
                {

                    currentState = tryParseResult;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl: OnStateAddressReceived " + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                bigLogger.Log(1, "BIGControl: Destroy " + currentControl.Name + "[" + CurrentControl.ID + "]");
                currentControl = null;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGControl: Destroy " + ex.Message);
            }
        }
        #endregion
    }
}
