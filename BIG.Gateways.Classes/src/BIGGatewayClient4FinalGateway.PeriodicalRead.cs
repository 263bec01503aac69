/*
 * Keeps a lock-guarded list of addresses that clients want read periodically, and a polling loop
 * that asks for each due address to be read. Add calls create an entry or attach another client to
 * an existing one, matched either by Modbus range ID or by instance and address. Remove calls
 * detach clients and drop entries that have no clients left. PeriodicalReadAddresses walks the
 * list about every half second and raises OnAddressReadRequest for each entry whose Timing has
 * elapsed since its last read. AddressValueUpdate is a separate holder for one value update.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;

namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        /// <summary>
        /// If ModbusRangeID has value larger than -1 Address is ignored!
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Priority"></param>
        /// <param name="ClientGUID"></param>
        /// <param name="ClientWebGUID"></param>
        protected void AddPeriodicalReadAddress(string InstanceGUID, string Address, int Priority, string ClientGUID, string ClientWebGUID)
        {
            // Passes -1 as the range ID, so the entry is matched by instance and address, and
            // subscribes the client with a timeout of 10.
            AddPeriodicalReadAddress(InstanceGUID, Address, -1, 10, Priority, ClientGUID, ClientWebGUID);
        }
        /// <summary>
        /// If ModbusRangeID has value larger than -1 Address is ignored!
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="ModbusRangeID"></param>
        /// <param name="PeriodicalReadAddressTimeout"></param>
        /// <param name="Priority"></param>
        /// <param name="ClientGUID"></param>
        /// <param name="ClientWebGUID"></param>
        protected void AddPeriodicalReadAddress(string InstanceGUID, string Address, int ModbusRangeID, int PeriodicalReadAddressTimeout, int Priority, string ClientGUID, string ClientWebGUID)
        {
            // Created on first use, so the remove methods and the polling loop must allow for a
            // null list.
            if (addressPeriodicalRead == null)
            {
                addressPeriodicalRead = new List<BIGAddressPeriodicalRead>();
            }
            lock (addressPeriodicalRead)
            {
                int index = -1;
                // Picks the match key: with a range ID of 0 or more, any entry with that range ID
                // is reused whatever its instance or address.
                if (ModbusRangeID > -1)
                {
                    index = addressPeriodicalRead.FindIndex(address => address.ModbusRangeID == ModbusRangeID);
                }
                else
                {
                    index = addressPeriodicalRead.FindIndex(address => address.InstanceGUID == InstanceGUID && address.Address == Address);
                }

                // No match found, so a new entry is built with this client as its first
                // subscriber.
                if (index < 0)
                {
                    BIGAddressPeriodicalRead addressRead = new BIGAddressPeriodicalRead();
                    addressRead.InstanceGUID = InstanceGUID;
                    addressRead.Address = Address;
                    // The integer is cast straight to the Priority enum with no range check here.
                    addressRead.Priority = (BIG.Static.Enum.Priority)Priority;
                    addressRead.ModbusRangeID = ModbusRangeID;
                    addressRead.AddClientInstanceGUID(ClientGUID, ClientWebGUID, PeriodicalReadAddressTimeout);
                    addressPeriodicalRead.Add(addressRead);
                }
                else
                {
                    // An existing entry only gains another client; its address, priority and range
                    // ID stay as first set.
                    addressPeriodicalRead[index].AddClientInstanceGUID(ClientGUID, ClientWebGUID, PeriodicalReadAddressTimeout);
                }
            }
        }
        /// <summary>
        /// This will remove periodical reading of value of Address
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="ClientGUID"></param>
        /// <param name="WebClientGUID"></param>
        protected void RemovePeriodicalReadAddress(string Address, string ClientGUID, string WebClientGUID)
        {
            // Uses this gateway's own instanceGUID as the instance key.
            RemovePeriodicalReadAddress(instanceGUID, Address, ClientGUID, WebClientGUID);
        }
        /// <summary>
        /// This will remove periodical reading of value of Address
        /// </summary>
        /// <param name="ClientGUID"></param>
        /// <param name="WebClientGUID"></param>
        protected void RemoveAllPeriodicalReadAddressByClientGUID(string ClientGUID, string WebClientGUID)
        {
            RemoveAllPeriodicalReadAddressByClientGUID(instanceGUID, ClientGUID, WebClientGUID);
        }
        /// <summary>
        /// This will remove periodical reading of value of Address
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="ClientGUID"></param>
        /// <param name="WebClientGUID"></param>
        protected void RemovePeriodicalReadAddress(string InstanceGUID, string Address, string ClientGUID, string WebClientGUID)
        {
            // Returns at once when the list was never created or is empty.
            if (addressPeriodicalRead != null && addressPeriodicalRead.Count > 0)
            {
                lock (addressPeriodicalRead)
                {
                    // Matches by instance and address only, not by ModbusRangeID.
                    int index = addressPeriodicalRead.FindIndex(address => address.InstanceGUID == InstanceGUID && address.Address == Address);
                    if (index > -1)
                    {
                        addressPeriodicalRead[index].RemoveClientInstanceGUID(ClientGUID, WebClientGUID);
                        // The entry is dropped only after its last client goes, so other
                        // subscribers keep their reads.
                        if (addressPeriodicalRead[index].ClientInstanceGUIDsCount == 0)
                        {
                            addressPeriodicalRead.RemoveAt(index);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This will remove periodical reading of value of Address
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="ClientGUID"></param>
        /// <param name="WebClientGUID"></param>
        protected void RemoveAllPeriodicalReadAddressByClientGUID(string InstanceGUID, string ClientGUID, string WebClientGUID)
        {
            if (addressPeriodicalRead != null && addressPeriodicalRead.Count > 0)
            {
                lock (addressPeriodicalRead)
                {
                    List<int> indexes = new List<int>();
                    // Walks backwards, so the indexes are collected in descending order.
                    for (int i = addressPeriodicalRead.Count - 1; i > -1; i--)
                    {
                        // Entries of other instances are left untouched.
                        if (addressPeriodicalRead[i].InstanceGUID == InstanceGUID)
                        {
                            addressPeriodicalRead[i].RemoveClientInstanceGUID(ClientGUID, WebClientGUID);
                            if (addressPeriodicalRead[i].ClientInstanceGUIDsCount == 0)
                            {
                                indexes.Add(i);
                            }
                        }
                    }
                    // Removal follows that descending order, so no removal shifts an index still
                    // waiting. Example: indexes [5, 2]; removing 5 first leaves 2 pointing at the
                    // same entry.
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        addressPeriodicalRead.RemoveAt(indexes[i]);
                    }
                }
            }
        }
        /// <summary>
        /// This method will read addresses every PeriodicalReadAddressTimeout if any client is subscribed for that timeout!
        /// </summary>
        private void PeriodicalReadAddresses()
        {
            try
            {
                // The loop runs for as long as periodicalReadAddressThread reports itself alive.
                while (periodicalReadAddressThread.IsAlive)
                {
                    try
                    {
                        if (addressPeriodicalRead != null && addressPeriodicalRead.Count > 0)
                        {
                            // The lock is held for the whole pass, so add and remove calls from
                            // other threads wait until it ends.
                            lock (addressPeriodicalRead)
                            {
                                for (int i = 0; i < addressPeriodicalRead.Count; i++)
                                {
                                    // Entries with no subscribed clients are skipped.
                                    if (addressPeriodicalRead[i].ClientInstanceGUIDsCount > 0)
                                    {
                                        DateTime dt = addressPeriodicalRead[i].LastReadTimestamp;
                                        // The due time is the last read plus Timing seconds.
                                        // Example: last read at 10:00:00 with Timing 10 is due at
                                        // 10:00:10 and fires on the first pass at or after it.
                                        dt = dt.AddSeconds(addressPeriodicalRead[i].Timing);
                                        if (dt.CompareTo(DateTime.Now) <= 0)
                                        {
                                            // The request is raised while the list is still
                                            // locked, so the handler runs inside the lock.
                                            OnAddressReadRequest(addressPeriodicalRead[i].InstanceGUID, addressPeriodicalRead[i].Address, addressPeriodicalRead[i].ModbusRangeID, addressPeriodicalRead[i].Timing);
                                            // The clock restarts from now, not from the due time,
                                            // so small delays add up between reads.
                                            addressPeriodicalRead[i].LastReadTimestamp = DateTime.Now;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error is logged and the loop goes on with the next pass.
                        bigLogger.Log(99, GetType().Name, "PeriodicalReadAddresses (inside WHILE periodicalReadAddressThread.IsAlive)", ex.Message);
                    }
                    finally
                    {
                        // Pauses five times 100 ms, checking the thread between slices, so a pass
                        // runs about every half second and shutdown is seen within 100 ms.
                        int breakUp = 5;
                        for (int pause = 0; pause < breakUp && periodicalReadAddressThread.IsAlive; pause++)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holds one address value update: instance, physical address, address, technical and
        /// converted values, timestamp, update case, priority and data format.
        /// </summary>
        internal class AddressValueUpdate
        {
            private int updateCase;
            private int priority;
            public string InstanceGUID { get => instanceGUID; }
            public string PhysicalAdress { get => physicalAdress; }
            public string Address { get => address; }
            /// <summary>
            /// TechValue, Value and TimeStamp can be changed after construction; all the other
            /// members are fixed by the constructor.
            /// </summary>
            public string TechValue { get => techValue; set => techValue = value; }
            public string Value { get => _value; set => _value = value; }
            public string HiLevelDataFormat { get => hiLevelDataFormat; }
            public string TimeStamp { get => timeStamp; set => timeStamp = value; }
            public int UpdateCase { get => updateCase; }
            public int Priority { get => priority; }

            /// <summary>
            /// These empty-string defaults are always overwritten by the constructor, which is the
            /// only one shown.
            /// </summary>
            private string instanceGUID = "";
            private string physicalAdress = "";
            private string address = "";
            private string techValue = "";
            private string _value = "";
            private string timeStamp = "";
            private string hiLevelDataFormat = "";

            public AddressValueUpdate(string NewInstanceGUID, string NewPhysicalAdress, string NewAddress, string NewTechValue, string NewValue, string NewTimeStamp, int NewUpdateCase, int NewPriority, string NewHiLevelDataFormat)
            {
                this.instanceGUID = NewInstanceGUID;
                this.physicalAdress = NewPhysicalAdress;
                this.address = NewAddress;
                this.techValue = NewTechValue;
                this._value = NewValue;
                this.timeStamp = NewTimeStamp;
                this.updateCase = NewUpdateCase;
                this.priority = NewPriority;
                this.hiLevelDataFormat = NewHiLevelDataFormat;
            }
        }
    }
}
