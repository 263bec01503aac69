using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Holds several physical addresses for one device and walks through them in order when
    /// reconnects keep failing, notifying listeners when it moves to a non-primary address.
    /// </summary>
    public class BIGDeviceSwappable
    {
        private BIG.Shared.Classes.Logger bigLogger;

        public event DeviceConnectedChangedDelegate OnDeviceConnectedChanged;

        public System.Timers.Timer timerReconnectToPrimaryDevice;

        public string[] _devicePhysicalAddresses = new string[] { };

        private int _idDevice;

        private int _indexCurrentPhysicalAddress;

        public int MaxConnectionRetry = 4;

        public int ConnectionRetryCount = 0;

        public int WaitTimeBetweenConnectionRetry = 10000;  //10 seconds

        //Wait time to try to change back to the primary device after a disconnection (default 60000 = 1 minute)
        public int WaitTimeTryingToReconnectToPrimary = 60000;

        //Strategy to be applied to return to connect to primary device
        public Enum.DeviceSwapReturnStrategy SwapReturnStrategy = Enum.DeviceSwapReturnStrategy.SecondaryToPrimary;


        /// <summary>
        /// The logger may be null; logging is then skipped.
        /// </summary>
        public BIGDeviceSwappable(ref BIG.Shared.Classes.Logger BIGLogger, int IDdevice)
        {
            bigLogger = BIGLogger;
            _idDevice = IDdevice;
        }

        public int IdDevice
        {
            get
            {
                return _idDevice;
            }
            set
            {
                _idDevice = value;
            }
        }

        public int IndexCurrentPhysicalAddress
        {
            get
            {
                return _indexCurrentPhysicalAddress;
            }
            set
            {
                _indexCurrentPhysicalAddress = value;
            }
        }

        public string CurrentPhysicalAddress
        {
            get
            {
                // An index at or past the end yields an empty address rather than an exception.
                if (_indexCurrentPhysicalAddress < _devicePhysicalAddresses.Length)
                {
                    return _devicePhysicalAddresses[_indexCurrentPhysicalAddress];
                }
                else
                {
                    return "";
                }
            }
        }

        public void SendNotificationCurrentDeviceChanged(int IndexCurrentDevice)
        {

            if (OnDeviceConnectedChanged != null)
            {
                OnDeviceConnectedChanged(IdDevice, IndexCurrentDevice);
            }
        }

        public void CurrentDeviceDisconnected()
        {
            try
            { 
                //Increment the number of connection retries
                ConnectionRetryCount++;

                //If the number of executed retries has exceeded the maximum number of retries configured for each physical device
                if (ConnectionRetryCount >= MaxConnectionRetry && _devicePhysicalAddresses.Length > 0)
                {
                    // Wraps to the primary address after the last one; with 3 addresses, index 2
                    // gives (2+1)%3 = 0.
                    int _newConnectionIndex = (_indexCurrentPhysicalAddress + 1) % _devicePhysicalAddresses.Length;
                    //Redefine the retry counter to zero
                    ConnectionRetryCount = 0;
                    // A blank next address leaves the index unchanged, so the retries start again
                    // on the same address.
                    if (_devicePhysicalAddresses[_newConnectionIndex].Trim() != "")
                    {
                        //Only change the link if the new device is different from the previous one
                        if (_newConnectionIndex > 0)
                        {
                            // Only a move away from index 0 is notified; the return to the primary
                            // address under "always" raises no event.
                            _indexCurrentPhysicalAddress = _newConnectionIndex;

                            //Notify all devices associated with this main device that the configuration of the current physical address has changed (index _ devicePhysicalAddress)
                            SendNotificationCurrentDeviceChanged(_indexCurrentPhysicalAddress);

                            switch (SwapReturnStrategy)
                            {
                                case Enum.DeviceSwapReturnStrategy.TwoPrimary:

                                    break;
                                case Enum.DeviceSwapReturnStrategy.Manual:

                                    break;
                                case Enum.DeviceSwapReturnStrategy.SecondaryToPrimary:
                                    
                                    //Start task to try to return to the primary device
                                    if (timerReconnectToPrimaryDevice == null)
                                    {
                                        //Create the trigger with the time to check for the situation and whether or not it has changed to check
                                        timerReconnectToPrimaryDevice = new System.Timers.Timer();
                                        timerReconnectToPrimaryDevice.Elapsed += TimerReconnectToPrimaryDevice_Elapsed;
                                        // The interval is read only when the timer is created, so
                                        // later changes to WaitTimeTryingToReconnectToPrimary do
                                        // not apply.
                                        timerReconnectToPrimaryDevice.Interval = WaitTimeTryingToReconnectToPrimary;
                                    }

                                    // Stopping before starting restarts the countdown from the
                                    // full interval.
                                    timerReconnectToPrimaryDevice.Stop();
                                    timerReconnectToPrimaryDevice.Start();
                                    break;
                            }
                        }
                        else
                        {

                            // Under "manual" and "primaryDevice" the link stays on the last
                            // address instead of wrapping to the primary.
                            switch (SwapReturnStrategy)
                            {
                                case Enum.DeviceSwapReturnStrategy.TwoPrimary:
                                    _indexCurrentPhysicalAddress = _newConnectionIndex;
                                    break;
                                case Enum.DeviceSwapReturnStrategy.Manual:

                                    break;
                                case Enum.DeviceSwapReturnStrategy.SecondaryToPrimary:

                                    break;
                            }
                            



                        }
                    }
                     
                    ReConnectToDevice();
                }
                else
                {
                    //Await some seconds to retry connection
                    System.Threading.Thread.Sleep(WaitTimeBetweenConnectionRetry);
                    ReConnectToDevice();
                }
            }
            catch (System.Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "TimerReconnectToPrimaryDevice_Elapsed [" + this.CurrentPhysicalAddress + "]", ex.Message); }
            }

        }

        /// <summary>
        /// The timer is stopped while the attempt runs and restarted in finally, so it keeps firing
        /// every interval, whatever the outcome.
        /// </summary>
        private void TimerReconnectToPrimaryDevice_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                //Stop the execution of the trigger to check the connection status
                timerReconnectToPrimaryDevice.Stop();

                //Try to connect to the main device
                ConnectToDifferentDevice();

            }
            catch (System.Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "TimerReconnectToPrimaryDevice_Elapsed [" + this.CurrentPhysicalAddress + "]", ex.Message); }
            }
            finally
            {
                //Restart checking the link status
                timerReconnectToPrimaryDevice.Start();
            }
        }

        /// <summary>
        /// Empty here; derived classes supply the reconnect and the switch to another address.
        /// </summary>
        public virtual void ReConnectToDevice()
        {
            
        }

        public virtual void ConnectToDifferentDevice()
        {

        }

    }
}
