using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Class BIGAddressPeriodicalRead to manage record information for when an object (address) need to be read periodically for realtime control of the consumer module.
    /// </summary>
    public class BIGAddressPeriodicalRead
    {
        /// <summary>
        /// Private class Client that save the data of a client instance GUID.
        /// </summary>
        private class Client
        {
            /// <summary>
            /// The timing.
            /// </summary>
            public int Timing;
            /// <summary>
            /// The instance unique identifier.
            /// </summary>
            public string InstanceGUID = "";
            /// <summary>
            /// The web instance unique identifier.
            /// </summary>
            public string WebInstanceGUID = "";

            /// <summary>
            /// Initializes a new instance of the <see cref="Client"/> class.
            /// </summary>
            /// <param name="NewInstanceGUID">The new instance unique identifier.</param>
            /// <param name="NewWebInstanceGUID">The new web instance unique identifier.</param>
            /// <param name="NewTiming">The new timing.</param>
            public Client(string NewInstanceGUID, string NewWebInstanceGUID, int NewTiming)
            {
                InstanceGUID = NewInstanceGUID;
                WebInstanceGUID = NewWebInstanceGUID;
                Timing = NewTiming;
            }
        }

        /// <summary>
        /// The instance unique identifier
        /// </summary>
        private string instanceGUID = "";

        /// <summary>
        /// The address
        /// </summary>
        private string address = "";

        /// <summary>
        /// The last read time stamp
        /// </summary>
        private DateTime lastReadTimestamp = DateTime.MinValue;

        /// <summary>
        /// The last value time stamp
        /// </summary>
        private DateTime lastValueTimestamp = DateTime.MinValue;

        /// <summary>
        /// The priority
        /// </summary>
        private BIG.Static.Enum.Priority priority = Priority.PriorityHigh;

        /// <summary>
        /// The client instance GUIDs
        /// </summary>
        private List<Client> clientInstanceGUIDs = new List<Client>();

        /// <summary>
        /// Gets or sets the instance unique identifier.
        /// </summary>
        /// <value>The instance unique identifier.</value>
        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
            set
            {
                instanceGUID = value;
            }
        }

        /// <summary>
        /// Gets the smallest read timing requested by the clients, or 10 if there is no client.
        /// </summary>
        /// <value>The timing seconds.</value>
        public int Timing
        {
            get
            {
                // With no clients this returns 10 rather than letting Min throw on an empty
                // sequence.
                if (!clientInstanceGUIDs.Any())
                {
                    return 10;
                }
                else
                {
                    // The address is read as often as its most demanding client asks. For example,
                    // clients at 5 and 30 give 5.
                    return clientInstanceGUIDs.Min(client => client.Timing);
                }
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Last value time stamp
        /// </summary>
        /// <value>The last value time stamp.</value>
        public DateTime LastValueTimestamp
        {
            get
            {
                return lastValueTimestamp;
            }
            set
            {
                lastValueTimestamp = value;
            }
        }

        /// <summary>
        /// Last read time stamp
        /// </summary>
        /// <value>The last read time stamp.</value>
        public DateTime LastReadTimestamp
        {
            get
            {
                return lastReadTimestamp;
            }
            set
            {
                lastReadTimestamp = value;
            }
        }

        /// <summary>
        /// If no differect are requested, the default value is normal.
        /// </summary>
        /// <value>The priority.</value>
        public BIG.Static.Enum.Priority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        /// <summary>
        /// Modbus range the address belongs to (-1: none); one entry then reads the whole range.
        /// </summary>
        public int ModbusRangeID { get; set; } = -1;

        /// <summary>
        /// Adds a client instance, or lowers its read timing if it is already registered with a greater one.
        /// </summary>
        /// <param name="ClientInstanceGUID">The client instance unique identifier.</param>
        /// <param name="ClientWebInstanceGUID">The client web instance unique identifier.</param>
        /// <param name="ReadTiming">The timing.</param>
        public void AddClientInstanceGUID(string ClientInstanceGUID, string ClientWebInstanceGUID, int ReadTiming)
        {
            // A client is identified by the pair of instance GUID and web GUID, so the same
            // instance with two web GUIDs counts as two clients.
            int indexOf = clientInstanceGUIDs.FindIndex(delegate (Client client) {
                return ((client.InstanceGUID == ClientInstanceGUID) && (client.WebInstanceGUID == ClientWebInstanceGUID));
            });
            if (indexOf < 0)
            {
                clientInstanceGUIDs.Add(new Client(ClientInstanceGUID, ClientWebInstanceGUID, ReadTiming));
            }
            else
            {
                // A repeated registration can only shorten the timing, never lengthen it. For
                // example, an existing 5 stays 5 when 30 is requested. Raising it requires
                // removing and re-adding the client.
                if (clientInstanceGUIDs[indexOf].Timing > ReadTiming)
                {
                    clientInstanceGUIDs[indexOf].Timing = ReadTiming;
                }
            }
        }

        /// <summary>
        /// Removes a client web instance, or all clients of the instance when no web instance is given.
        /// </summary>
        /// <param name="ClientInstanceGUID">The client instance unique identifier.</param>
        /// <param name="ClientWebInstanceGUID">The client web instance unique identifier.</param>
        public void RemoveClientInstanceGUID(string ClientInstanceGUID, string ClientWebInstanceGUID)
        {
            // A non-empty web GUID removes only that one pair. An empty one removes every client
            // of the instance, whatever its web GUID. ClientWebInstanceGUID must not be null,
            // because Length is read on it.
            if (ClientWebInstanceGUID.Length > 0)
            {
                // Check web instance.
                int indexOf = clientInstanceGUIDs.FindIndex(delegate (Client client) {
                    return ((client.InstanceGUID == ClientInstanceGUID) && (client.WebInstanceGUID == ClientWebInstanceGUID));
                });
                if (indexOf > -1)
                {
                    clientInstanceGUIDs.RemoveAt(indexOf);
                }
            }
            else
            {
                // Find all clients from the provided Normal instance.
                var MathingItems = new List<int>();
                // Indices are collected in ascending order, which the reverse loop below relies
                // on.
                for (int i = 0; i < clientInstanceGUIDs.Count; i++)
                {
                    if (clientInstanceGUIDs[i].InstanceGUID == ClientInstanceGUID)
                    {
                        MathingItems.Add(i);
                    }
                }
                // Delete from back to front, otherwise there will be an error when removed.
                for (int i = MathingItems.Count - 1; i >= 0; i--)
                {
                    // For example, with matches at indices [1, 3], removing 1 first would shift
                    // the second match to index 2, so index 3 would hit the wrong item or go out
                    // of range.
                    clientInstanceGUIDs.RemoveAt(MathingItems[i]);
                }
            }
        }

        /// <summary>
        /// Gets the number of client instances.
        /// </summary>
        /// <value>The client instance count.</value>
        public int ClientInstanceGUIDsCount
        {
            get
            {
                return clientInstanceGUIDs.Count;
            }
        }

        /// <summary>
        /// Checks whether the address is requested by the client.
        /// </summary>
        /// <param name="ClientInstanceGUID">The client instance unique identifier.</param>
        /// <param name="ClientWebInstanceGUID">The client web instance unique identifier.</param>
        /// <returns><c>true</c> if requested by the client, <c>false</c> otherwise.</returns>
        public bool RequestedByClientGUID(string ClientInstanceGUID, string ClientWebInstanceGUID)
        {
            // Matching is exact on both GUIDs. An empty web GUID matches only clients registered
            // with an empty web GUID; unlike removal, it does not act as a wildcard.
            return (clientInstanceGUIDs.FindIndex(delegate (Client client) {
                return ((client.InstanceGUID == ClientInstanceGUID) && (client.WebInstanceGUID == ClientWebInstanceGUID));
            }) > -1);
        }
    }
}
