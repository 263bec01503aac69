/*
 * Holds a serial device's settings and the receive state shared with a subclass, and routes
 * commands to virtual send primitives. Read and the Send overloads return "" while
 * LockSendMessages is true. Otherwise they choose SendCommand, TransactCommand or CommitSend by a
 * command-kind string, and unrecognized kinds fall back to SendCommand. The base primitives all
 * return "", so real behavior comes from a subclass that overrides them. That subclass uses
 * TransactEvent, IsTransactEventWait and dataReceived to pass a reply from its receive thread to
 * the waiting caller.
 */
using System;
using System.Threading;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Configuration lives in plain properties that a subclass fills in before use; every Send
    /// overload serializes on lockSendCommands, and Read does not.
    /// </summary>
    public class BigSerialDevice
    {
        #region GESTIONE EVENTI

        /// <summary>
        /// Set by a subclass's receive handler when a reply completes, and awaited by its
        /// transaction methods. As an AutoResetEvent, it releases one waiter and then resets
        /// itself.
        /// </summary>
        public AutoResetEvent TransactEvent = new AutoResetEvent(false);

        /// <summary>
        /// True only while a transaction waits on TransactEvent; the receive handler signals the
        /// event only when this is set.
        /// </summary>
        public bool IsTransactEventWait = false;
        /// <summary>
        /// Latest complete reply text. It starts empty, subclasses clear it before each command and
        /// read it after the wait, so a wait that gets no reply returns "".
        /// </summary>
        protected string dataReceived = "";

        #endregion

        #region PROPRIETA'

        private string deviceID;
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        private string command;
        public string Command
        {
            get { return command; }
            set { command = value; }
        }

        /// <summary>
        /// Read matches ReadCommandFunction, and Send matches WriteCommandFunction, against
        /// SENDCOMMAND and TRANSACTCOMMAND. Any other value, including the empty default, falls
        /// back to SendCommand.
        /// </summary>
        private string writeCommandFunction;
        public string WriteCommandFunction
        {
            get { return writeCommandFunction; }
            set { writeCommandFunction = value; }
        }

        private string readCommandFunction;
        public string ReadCommandFunction
        {
            get { return readCommandFunction; }
            set { readCommandFunction = value; }
        }

        private bool sendOnReceive;
        public bool SendOnReceive
        {
            get { return sendOnReceive; }
            set { sendOnReceive = value; }
        }

        private bool useTxTerminator;
        public bool UseTxTerminator
        {
            get { return useTxTerminator; }
            set { useTxTerminator = value; }
        }

        private bool useRxTerminator;
        public bool UseRxTerminator
        {
            get { return useRxTerminator; }
            set { useRxTerminator = value; }
        }

        /// <summary>
        /// Decimal character codes, 13 by default. UseTxTerminator and UseRxTerminator decide
        /// whether they are applied.
        /// </summary>
        private int txTerminator;
        public int TxTerminator
        {
            get { return txTerminator; }
            set { txTerminator = value; }
        }

        private int rxTerminator;
        public int RxTerminator
        {
            get { return rxTerminator; }
            set { rxTerminator = value; }
        }

        private string rxTerminatorRegEx;
        public string RxTerminatorRegEx
        {
            get { return rxTerminatorRegEx; }
            set { rxTerminatorRegEx = value; }
        }

        /// <summary>
        /// Milliseconds a transaction waits on TransactEvent; 500 unless Open copies another value.
        /// </summary>
        private int transactTimeout;
        public int TransactTimeout
        {
            get { return transactTimeout; }
            set { transactTimeout = value; }
        }

        private bool opened;
        public bool Opened
        {
            get { return opened; }
            set { opened = value; }
        }

        private int order;
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        //array di byte da centralizzare
        protected System.Collections.ArrayList byteReceived;
        protected string smsData;
        /// <summary>
        /// A string literal is interned, so every BigSerialDevice instance locks on the same
        /// object. Sends are serialized across all devices, not only within one.
        /// </summary>
        protected string lockSendCommands = "lockSendCommand";
        protected Logger log;

        /// <summary>
        /// While true, Read and the base Send overloads return "" without writing. BIGSerialPort
        /// sets it on SYSLOADING and clears it on SYSSTART.
        /// </summary>
        private bool lockSendMessages;
        public bool LockSendMessages
        {
            get { return lockSendMessages; }
            set { lockSendMessages = value; }
        }

        #endregion

        #region METODI

        /// <summary>
        /// Strings start empty rather than null, both terminators are enabled at 13, and Order
        /// starts at -1.
        /// </summary>
        public BigSerialDevice(Logger log)
        {
            this.log = log;
            deviceID = "";
            deviceName = "";
            command = "";
            writeCommandFunction = "";
            readCommandFunction = "";
            sendOnReceive = false;
            useTxTerminator = true;
            useRxTerminator = true;
            txTerminator = 13;
            rxTerminator = 13;
            rxTerminatorRegEx = "";
            transactTimeout = 500;
            opened = false;
            order = -1;
            byteReceived = new System.Collections.ArrayList();

        }

        /// <summary>
        /// These defaults write nothing and return "". A subclass overrides the ones it supports,
        /// and a call that reaches one it does not override just gets an empty reply.
        /// </summary>
        protected virtual string SendCommand(string command)
        {
            return "";
        }

        protected virtual string SendCommandHex(string command)
        {
            return "";
        }

        protected virtual string TransactCommand(string command)
        {
            return "";
        }

        protected virtual string KramerVP740TransactCommand(string command)
        {
            return "";
        }

        protected virtual string KramerTransactCommandHexWrite(string command)
        {
            return "";
        }

        protected virtual string KramerTransactCommandHexRead(string command)
        {
            return "";
        }

        protected virtual string WolfTransactCommand(string command)
        {
            return "";
        }

        protected virtual string CommitSend(string[] commands)
        {
            return "";
        }

        protected virtual string TransactCommandHex(string command)
        {
            return "";
        }

        /// <summary>
        /// Records the command in Command, then dispatches on ReadCommandFunction without taking
        /// lockSendCommands, so it can run alongside a Send. An exception and a set
        /// LockSendMessages both yield "", logged at different levels.
        /// </summary>
        public virtual string Read(string command)
        {
            if (!this.lockSendMessages)
            {
                this.Command = command;
                try
                {
                    string commandKind = readCommandFunction;

                    switch (commandKind)
                    {
                        case "SENDCOMMAND": { return this.SendCommand(command); }
                        case "TRANSACTCOMMAND": { return this.TransactCommand(command); }
                        default: { return this.SendCommand(command); }
                    }
                }
                catch (Exception ex)
                {
                    log.Log(Logger.LogLevels.l10_critical, "BigSerialDevice - Read: " + ex.ToString());
                    return "";
                }
            }
            log.Log(Logger.LogLevels.l99_debug_analysys, "BigSerialDevice-Read: unable to send the command on the serial because the LockSendMessages is activated");
            return "";
        }

        /// <summary>
        /// Dispatches on WriteCommandFunction under lockSendCommands. For example,
        /// "TRANSACTCOMMAND" waits for a reply, while "SENDCOMMAND", "" or "WOLFTRANSACTCOMMAND"
        /// only write and return SendCommand's result. BIGSerialPort overrides this overload.
        /// </summary>
        public virtual string Send(string command)
        {
            lock (lockSendCommands)
            { 
                if (!this.lockSendMessages)
                {
                    this.Command = command;
                    try
                    {
                        string commandKind = this.writeCommandFunction;

                        switch (commandKind)
                        {
                            case "SENDCOMMAND": 
                                { 
                                    return this.SendCommand(command); 
                                }

                            case "TRANSACTCOMMAND": 
                                { 
                                    return this.TransactCommand(command); 
                                }
                            default: 
                                { 
                                    return this.SendCommand(command); 
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Log(Logger.LogLevels.l10_critical, "BigSerialDevice-Send " + ex.ToString());
                        return "";
                    }
                }
                else
                {
                    log.Log(Logger.LogLevels.l99_debug_analysys, "BigSerialDevice-Send: unable to send the command on the serial because the LockSendMessages is activated");
                    return "";
                }
            }
        }

        /// <summary>
        /// Same dispatch, but the caller passes the kind instead of WriteCommandFunction, and
        /// Command is not updated.
        /// </summary>
        public string Send(string command, string sendType)
        {   lock (lockSendCommands)
            {
                if (!this.lockSendMessages)
                {
                    try
                    {
                        switch (sendType)
                        {
                            case "SENDCOMMAND": { return this.SendCommand(command); }
                            case "TRANSACTCOMMAND":{return this.TransactCommand(command);}
                            default:{return this.SendCommand(command);}
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Log(Logger.LogLevels.l10_critical, "BigSerialDevice-Send " + ex.ToString());
                        return "";
                    }
                }
                else
                {
                    log.Log(Logger.LogLevels.l99_debug_analysys, "BigSerialDevice-Send: unable to send the command on the serial because the LockSendMessages is activated");
                    return "";
                }
            }
        }

        /// <summary>
        /// Only "COMMITSEND" does anything; any other sendType returns "" without writing.
        /// </summary>
        public string Send(string[] command, string sendType)
        {
            lock (lockSendCommands)
            {
                if (!this.lockSendMessages)
                {
                    try
                    {
                        if (sendType == "COMMITSEND")
                            return this.CommitSend(command);
                        else
                            return "";
                    }
                    catch (Exception ex)
                    {
                        log.Log(Logger.LogLevels.l10_critical, "BigSerialDevice-Send " + ex.ToString());
                        return "";
                    }
                }
                else
                {
                    log.Log(Logger.LogLevels.l99_debug_analysys, "BigSerialDevice-Send: unable to send the command on the serial because the LockSendMessages is activated");
                    return "";
                }
            }
        }

        /// <summary>
        /// Both GetResponse overloads return "" unless a subclass overrides them.
        /// </summary>
        public virtual string GetResponse(string serialDriverCmd)
        {
            return "";
        }

        public virtual string GetResponse()
        {
            return "";
        }

        #endregion
    }
}
