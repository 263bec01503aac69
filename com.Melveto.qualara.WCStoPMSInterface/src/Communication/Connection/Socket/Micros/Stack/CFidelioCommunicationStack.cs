/*
 * Implements a TCP link to Fidelio as a two-layer stack with a nested state machine. Bytes read
 * from the socket enter CFidelioLowLevel.receiveMessage. There, single-byte controls are handled
 * and STX/ETX framing is stripped before the data reaches CFidelioHighLevel. The high level turns
 * the data into a typed message through a factory and hands it to the current state:
 * GetNextStateType picks the next state, and ProcessEnterState forwards guest and key events to
 * CFidelioConnectionManager and sends replies. Outgoing messages take the reverse path, from the
 * high level's Drop to the low level, which rewraps them and calls the stack's throttled Drop to
 * write to the TcpClient stream. One timestamp, updated by traffic in either direction, spaces the
 * pings.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;


namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros.Stack
{
    /// <summary>
    /// Network stack specialised for a TcpClient, the nested low-level manager and low-level
    /// messages; its Drop is the single point where every outgoing Fidelio message is written to
    /// the socket.
    /// </summary>
    internal class CFidelioCommunicationStack : CNetworkCommunicationStack<TcpClient,
        CFidelioCommunicationStack.CFidelioLowLevel, CLowBaseMessage>
    {
        /// <summary>
        /// Writes one message to the TCP stream after enforcing a minimum gap since the previous
        /// write. The throttle is checked and stamped under zLocker, so concurrent callers pass one
        /// after another, while the write itself happens outside the lock. If zClient is null or
        /// the stream cannot be written, the message is only logged and is lost; nothing is retried
        /// or thrown.
        /// </summary>
        internal override void Drop(CLowBaseMessage Message)
        {
            var now = DateTime.UtcNow;
            lock (zLocker)
            {
                // Worked example: with a configured minimum of 200 ms and a previous write 50 ms
                // ago, 50 < 200 holds. The thread then sleeps the full 200 ms, not the remaining
                // 150 ms, giving about 250 ms between writes.
                if ((now - zdatLastDropDate).TotalMilliseconds <
                    CFidelioConfiguration.Instance.MinimumSendingWaitingMilliSeconds)
                {
                    Thread.Sleep(CFidelioConfiguration.Instance.MinimumSendingWaitingMilliSeconds);
                }
                // Stamped after the optional sleep with a fresh UtcNow, so the next caller
                // measures from when this caller was released rather than from when it arrived.
                zdatLastDropDate = DateTime.UtcNow;
            }

            if (zClient != null)
            {
                // TcpClient.GetStream throws InvalidOperationException when the client is not
                // connected, so a closed socket surfaces to the caller as an exception rather than
                // as the warning below.
                var l_objStream = zClient.GetStream();
                if (l_objStream.CanWrite)
                {
                    CEventLogger.Instance.Debug("Communication Stack: Try to Write to Stream");
                    // The bytes written are the message's own serialisation; the stack adds no
                    // framing of its own here.
                    var l_byteArray = Message.getMessageByteArray();
                    l_objStream.Write(l_byteArray, 0, l_byteArray.Length);
                    l_objStream.Flush();
                    CEventLogger.Instance.Info("Communication Stack: Sent a message: \"" + l_byteArray +
                                               "\" to Fidelio");
                }
                else
                {
                    CEventLogger.Instance.Warning("Communication Stack: Cannot write to stream");
                }
            }
            else
            {
                CEventLogger.Instance.Error("Communication Stack: TCP Client null");
            }
        }

        /// <summary>
        /// Low-level layer: takes raw bytes from the stream, exposes connection control to the
        /// outer stack and owns the high-level state machine. It bridges both directions, with
        /// inbound data going to zHighLevel and outbound messages going to
        /// zCommunicationStack.Drop.
        /// </summary>
        internal class CFidelioLowLevel : IStateManager, INetConnectionManager, IStreamManager
        {
            private CFidelioHighLevel zHighLevel;
            private CFidelioCommunicationStack zCommunicationStack;

            /// <summary>
            /// The high level is built with a back-reference to this instance, and the stack
            /// reference is set right after, so later sends from the state machine reach the stack
            /// through this object.
            /// </summary>
            private CFidelioLowLevel(CFidelioCommunicationStack cs)
            {
                zHighLevel = new CFidelioHighLevel(this);
                zCommunicationStack = cs;
            }

            /// <summary>
            /// Factory taking the generic stack type. It accepts only a CFidelioCommunicationStack;
            /// any other implementation, or null, since the type test is false for null, throws a
            /// plain Exception.
            /// </summary>
            internal static CFidelioLowLevel Create(CNetworkCommunicationStack<TcpClient, CFidelioLowLevel,
                    CLowBaseMessage>
                cs)
            {
                CFidelioCommunicationStack l_objCommunicationStack = null;
                if (cs is CFidelioCommunicationStack)
                {
                    l_objCommunicationStack = cs as CFidelioCommunicationStack;
                }
                else
                {
                    throw new Exception();
                }

                return new CFidelioLowLevel(l_objCommunicationStack);
            }

            //INetConnectionManager
            public void StartConnection()
            {
                // The connection-control entry points only forward to the high level; every state
                // check lives there.
                zHighLevel.StartConnection();
            }

            public void AbortConnection()
            {
                zHighLevel.AbortConnection();
            }

            public void StopConnection()
            {
                zHighLevel.StopConnection();
            }


            public void Ping()
            {
                zHighLevel.Ping();
            }

            public void CheckIntegrity()
            {
                zHighLevel.CheckIntegrity();
            }

            public object GetCurrentState()
            {
                // Returned as object so callers can inspect the state's type without referring to
                // the nested state classes.
                return zHighLevel.CurrentState;
            }

            //IStreamManager
            public void receiveMessage(byte[] message)
            {
                // Splits inbound bytes by length: a single byte is a control signal, and longer
                // input must be a complete frame from STX to ETX. Input of any other shape (empty,
                // an unrecognised single byte, or a frame lacking either delimiter) is discarded
                // without logging.
                CEventLogger.Instance.Trace("Low Level Layer: Received message from Fidelio");

                // check if full lenght is greater than 1, if so the entire message starting from the STX should be in the passed message
                if (message.Length == 0)
                {
                }
                else if (message.Length == 1)
                {
                    // An ACK byte is passed into the state machine as a control message. A byte of
                    // value 5 is answered at once at stack level with a CNAKControlMessage,
                    // without involving the state machine.
                    switch (message[0])
                    {
                        case CFidelioMessageCommon.ACK:
                            zHighLevel.ACK();
                            break;
                        case 5:
                            zCommunicationStack.Drop(new CNAKControlMessage());
                            break;
                    }
                }
                else
                {
                    // Only a frame that starts with STX and ends with ETX is accepted. Partial
                    // frames are not buffered across calls, so the caller must deliver whole
                    // frames.
                    if (message[0] == CFidelioMessageCommon.STX &&
                        message[message.Length - 1] == CFidelioMessageCommon.ETX)
                    {
                        // Example: a 7-byte frame of STX, five data bytes and ETX gives a 5-byte
                        // array copied from offset 1, which removes both delimiters. A 2-byte
                        // frame of only STX and ETX yields an empty data array.
                        var l_arData = new byte[message.Length - 2];
                        Buffer.BlockCopy(message, 1, l_arData, 0, l_arData.Length);
                        var l_objDataMessage = new CFidelioDataMessage(l_arData);
                        zHighLevel.ReceiveMessage(l_objDataMessage);
                    }
                }
            }

            //internal methods
            internal void Drop(CFidelioBaseMessage Message)
            {
                // Rebuilds the outbound message as a data message from its string form, so the
                // stack writes exactly the text the high level produced.
                var l_objDataMessage = new CFidelioDataMessage(Message.getMessageString());
                CEventLogger.Instance.Trace("Low Level Layer: Sending message to Fidelio - " +
                                            Message.getMessageString());
                zCommunicationStack.Drop(l_objDataMessage);
            }


            //HighLevel State Machine
            internal class CFidelioHighLevel : CFSMContext<CFidelioHighLevel.CFidelioBaseState, CLowBaseMessage>
            {
                /// <summary>
                /// Back-reference used only for sending; every outgoing message from any state
                /// passes through it.
                /// </summary>
                private CFidelioLowLevel zPLowLevel;

                internal CFidelioHighLevel(CFidelioLowLevel PLowLevel)
                {
                    zPLowLevel = PLowLevel;

                    // All nine states are created once here, each bound to this context;
                    // transitions name their target by Type rather than by instance.
                    DefineState(new CFidelioInitState(this));
                    DefineState(new CFidelioErrorState(this));
                    DefineState(new CFidelioLSSentState(this));
                    DefineState(new CFidelioConfigurationSentState(this));
                    DefineState(new CFidelioConfigurationSentSupportState(this));
                    DefineState(new CFidelioLESentState(this));
                    DefineState(new CFidelioNotConnectedState(this));
                    DefineState(new CFidelioConnectedState(this));
                    DefineState(new CFidelioSyncronizationState(this));

                    // Starts in Init, one of the two states from which StartConnection will send a
                    // link start.
                    SetCurrentState(typeof(CFidelioInitState));
                }

                /// <summary>
                /// Ticks, in 100 ns units from DateTime.Now, of the last message sent or received.
                /// Both Drop and ReceiveMessage update it, so Ping waits for silence in both
                /// directions.
                /// </summary>
                private long zLastMessageDroppedTimestamp = DateTime.Now.Ticks;

                //CFidelioHighLevel
                internal void StartConnection()
                {
                    // Only sends the link start and leaves the state unchanged. The move to
                    // ConfigurationSent happens later, when a link start arrives through
                    // ReceiveMessage and the current state maps it.
                    if (CurrentState is CFidelioInitState || CurrentState is CFidelioNotConnectedState)
                    {
                        Drop(new CFidelioLinkStartMessage());
                    }
                    else
                    {
                        CEventLogger.Instance.Error("Impossible to start communication initialization, state is:" +
                                                    CurrentState.GetType().FullName);
                    }
                }

                internal void AbortConnection()
                {
                    // Forces NotConnected directly and sends nothing to the peer, unlike
                    // StopConnection from Connected.
                    SetCurrentState(typeof(CFidelioNotConnectedState));
                    CEventLogger.Instance.Trace("State transition new state NotConnected");
                }

                internal void StopConnection()
                {
                    // From Connected, sends a link end and moves to LESent, where the peer's link
                    // end completes the move to NotConnected; the 500 ms sleep then blocks the
                    // caller. From any other state no link end is sent and the state is forced to
                    // NotConnected.
                    if (CurrentState is CFidelioConnectedState)
                    {
                        Drop(new CFidelioLinkEndMessage());
                        SetCurrentState(typeof(CFidelioLESentState));
                        CEventLogger.Instance.Trace("State transition new state LESent");
                        Thread.Sleep(500);
                    }
                    else
                    {
                        CEventLogger.Instance.Debug("Tryed to Stop Connection but current state isn't Connected");
                        SetCurrentState(typeof(CFidelioNotConnectedState));
                    }
                }

                internal void Ping()
                {
                    if (CurrentState is CFidelioConnectedState)
                    {
                        // Multiplying the configured milliseconds by 10000 converts them to ticks.
                        // Example: a 30000 ms setting adds 300,000,000 ticks, so a link start goes
                        // out only after more than 30 seconds without traffic either way. The Drop
                        // then resets the timestamp, and outside Connected nothing is sent.
                        if (zLastMessageDroppedTimestamp + CFidelioConfiguration.Instance
                                .MinimumDistanceBetweeenTwoPingsMilliseconds *
                            10000L < DateTime.Now.Ticks)
                        {
                            Drop(new CFidelioLinkStartMessage());
                        }
                    }
                }

                internal void CheckIntegrity()
                {
                    if (CurrentState is CFidelioConfigurationSentState ||
                        CurrentState is CFidelioConfigurationSentSupportState)
                    {
                    }
                }

                internal void ACK()
                {
                    // Wraps the bare ACK in a control message and routes it through the normal
                    // receive path, so the factory and the current state decide how it is handled.
                    ReceiveMessage(new CACKControlMessage());
                }


                internal override void ReceiveMessage(CLowBaseMessage message)
                {
                    CEventLogger.Instance.Trace("High level Layer: Received a Message");
                    // The factory builds a typed Fidelio message and the current state handles it.
                    // The timestamp is taken after handling, so it replaces any stamp set by
                    // replies dropped during that handling.
                    CFidelioBaseMessage l_objMessage = new CFidelioPMSFactory().CreateMessage(message);
                    CurrentState.NewMessageArrived(l_objMessage);
                    zLastMessageDroppedTimestamp = DateTime.Now.Ticks;
                }

                internal void Drop(CFidelioBaseMessage message)
                {
                    // Outbound path: log, hand to the low level, which rewraps the message and
                    // writes through the throttled stack Drop, then stamp the time used by Ping.
                    // Because the stack may sleep for the throttle, the stamp reflects when the
                    // write returned.
                    CEventLogger.Instance.Trace("High level Layer: Sending Message to Fidelio - " +
                                                message.getMessageString());
                    zPLowLevel.Drop(message);
                    zLastMessageDroppedTimestamp = DateTime.Now.Ticks;
                }

                /// <summary>
                /// Runs key requests through CFidelioConnectionManager and, in its completion
                /// callback, sends the answer back through the context.
                /// </summary>
                internal class CKeyRequestProcessor
                {
                    private CFidelioHighLevel zPContext;

                    internal CKeyRequestProcessor(CFidelioHighLevel PContext)
                    {
                        zPContext = PContext;
                    }

                    internal CFidelioKeyAnswerMessage manageIncommingKeyRequestMessage(
                        CFidelioKeyRequestMessage message)
                    {
                        // Synchronous call that returns the manager's answer unchanged.
                        return CFidelioConnectionManager.Instance.manageIncommingKeyRequestMessage(message);
                    }

                    internal void manageIncommingKeyRequestMessageCompleted(IAsyncResult ar)
                    {
                        // Completion callback for BeginInvoke on a
                        // ManageIncommingKeyRequestMessageCaller. The IAsyncResult is cast to the
                        // remoting AsyncResult to reach the delegate, and EndInvoke returns the
                        // answer or rethrows an exception raised in the manager. An IAsyncResult
                        // from any other source fails the cast.
                        var l_objResult =
                            ((ManageIncommingKeyRequestMessageCaller) ((AsyncResult) ar).AsyncDelegate).EndInvoke(ar);
                        CEventLogger.Instance.Debug("Try to send a KeyAnswer Message as a Response of a KeyRequest: " +
                                                    l_objResult.getMessageString());
                        // The answer goes out on the callback's thread, through the same throttled
                        // Drop as every other message.
                        zPContext.Drop(l_objResult);
                    }
                }

                /// <summary>
                /// Delegate type matching manageIncommingKeyRequestMessage, needed for the
                /// BeginInvoke/EndInvoke pairing used by the callback above.
                /// </summary>
                internal delegate CFidelioKeyAnswerMessage ManageIncommingKeyRequestMessageCaller(
                    CFidelioKeyRequestMessage message);

                /// <summary>
                /// Common base binding each state to this context and to typed Fidelio messages. In
                /// every subclass, returning GetType() from GetNextStateType means staying in the
                /// current state.
                /// </summary>
                internal abstract class CFidelioBaseState :
                    CFSMState<CFidelioHighLevel, CFidelioBaseMessage>
                {
                    internal CFidelioBaseState(CFidelioHighLevel context) : base(context)
                    {
                    }
                }

                internal class CFidelioInitState : CFidelioBaseState
                {
                    internal CFidelioInitState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    /// <summary>
                    /// Init table: link start leads to ConfigurationSent, link alive goes straight
                    /// to Connected, link end to NotConnected, and an empty message keeps Init.
                    /// Anything else goes to Error.
                    /// </summary>
                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioConfigurationSentState);
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioConnectedState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }
                }

                internal class CFidelioErrorState : CFidelioBaseState
                {
                    internal CFidelioErrorState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // Error resolves to LESent whatever the message is.
                        return typeof(CFidelioLESentState);
                    }

                    protected override void ProcessEnterState(CFidelioBaseMessage message)
                    {
                        // The error state does not wait for another message: on entry it transits
                        // to LESent at once.
                        DoTransit(GetNextStateType(message));
                    }

                    protected override void ProcessExitFromState()
                    {
                        // The link end is sent on exit, so the transit started on entry is what
                        // tells the peer to close; LESent then waits for the peer's link end.
                        Context.Drop(new CFidelioLinkEndMessage());
                    }
                }

                internal class CFidelioLSSentState : CFidelioBaseState
                {
                    internal CFidelioLSSentState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    /// <summary>
                    /// Same table as Init: link start to ConfigurationSent, link alive to
                    /// Connected, link end to NotConnected, empty stays, and anything else goes to
                    /// Error.
                    /// </summary>
                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioConfigurationSentState);
                        }
                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioConnectedState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }
                }

                internal class CFidelioConfigurationSentState : CFidelioBaseState
                {
                    internal CFidelioConfigurationSentState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // A second link start moves on to the support state instead of re-entering
                        // this one, so the setup sequence below is not sent twice in a row. Link
                        // alive completes setup into Connected.
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioConfigurationSentSupportState);
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioConnectedState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }

                    protected override void ProcessEnterState(CFidelioBaseMessage message)
                    {
                        // On entry by a link start, sends the setup in a fixed order: a link
                        // description with the configured interface family and vendor version,
                        // then one link record for each of eight record types, then a link alive.
                        // Entry by any other message sends nothing. With a positive minimum wait,
                        // every Drop after the first sleeps, so with 200 ms the ten messages take
                        // at least about 1.8 seconds.
                        if (message is CFidelioLinkStartMessage)
                        {
                            Context.Drop(new CFidelioLinkDescriptionMessage(
                                CFidelioConfiguration.Instance.InterfaceFamily,
                                CFidelioConfiguration.Instance.VendorSystemVersion));


                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioGuestCheckInMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioGuestCheckOutMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioGuestInfoChangeMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioKeyAnswerMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioKeyDataChangeMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioKeyDeleteMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioKeyRequestMessage()));
                            Context.Drop(
                                new CFidelioLinkRecordMessage(new CFidelioKeyReadResponseMessage()));


                            Context.Drop(new CFidelioLinkAliveMessage());
                        }
                    }
                }

                internal class CFidelioConfigurationSentSupportState : CFidelioBaseState
                {
                    internal CFidelioConfigurationSentSupportState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        if (message is CFidelioLinkStartMessage)
                        {
                            // Further link starts keep this state, so repeated link starts from
                            // the peer do not resend the configuration. Link alive enters
                            // Connected.
                            return this.GetType();
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioConnectedState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }
                }

                internal class CFidelioSyncronizationState : CFidelioBaseState
                {
                    internal CFidelioSyncronizationState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // During resync, check-in and check-out keep the state, resync end returns
                        // to Connected and link end goes to NotConnected. Unlike the setup states,
                        // any other message returns to Connected rather than to Error.
                        if (message is CFidelioGuestCheckInMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioGuestCheckOutMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioDatabaseResyncEndMessage)
                        {
                            return typeof(CFidelioConnectedState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioConnectedState);
                    }

                    protected override void ProcessEnterState(CFidelioBaseMessage message)
                    {
                        // Check-ins and check-outs received here go to the manager's synchronize
                        // handlers, not the regular ones used in Connected, and no answer is sent.
                        if (message is CFidelioGuestCheckInMessage)
                        {
                            CEventLogger.Instance.Debug(
                                "Try to manage a Synchronizing GuestCheckIn Message from Fidelio ");
                            CFidelioConnectionManager.Instance.manageIncommingSynchronizeGuestCheckInMessage(
                                message as CFidelioGuestCheckInMessage);
                        }
                        else if (message is CFidelioGuestCheckOutMessage)
                        {
                            CEventLogger.Instance.Debug(
                                "Try to manage a Synchronizing GuestCheckOut Message from Fidelio ");
                            CFidelioConnectionManager.Instance.manageIncommingSynchronizeGuestCheckOutMessage(
                                message as CFidelioGuestCheckOutMessage);
                        }
                    }
                }

                internal class CFidelioConnectedState : CFidelioBaseState
                {
                    internal CFidelioConnectedState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // In Connected, a link start restarts configuration, a resync start enters
                        // Synchronization and a link end goes to NotConnected. Every other
                        // message, known or not, keeps Connected so ProcessEnterState can handle
                        // it.
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioConfigurationSentState);
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioGuestCheckInMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioGuestCheckOutMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioGuestInfoChangeMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioKeyDataChangeMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioKeyDeleteMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioKeyRequestMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioKeyReadRequestMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioDatabaseResyncEndMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioDatabaseResyncRequestMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioDatabaseResyncStartMessage)
                        {
                            return typeof(CFidelioSyncronizationState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        return GetType();
                    }

                    protected override void ProcessEnterState(CFidelioBaseMessage message)
                    {
                        // Dispatches by message type to CFidelioConnectionManager. Check-in,
                        // check-out and info change are handed off with no reply. Key request, key
                        // delete, key data change and key read each produce an answer that is sent
                        // at once, on the thread that delivered the message. Other types, such as
                        // alive and resync messages, do nothing here.
                        if (message is CFidelioGuestCheckInMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a GuestCheckIn Message from Fidelio ");
                            var l_objMessage = message as CFidelioGuestCheckInMessage;
                            CFidelioConnectionManager.Instance.manageIncommingGuestCheckInMessage(l_objMessage);
                        }
                        else if (message is CFidelioGuestCheckOutMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a GuestCheckOut Message from Fidelio ");
                            CFidelioConnectionManager.Instance.manageIncommingGuestCheckOutMessage(
                                message as CFidelioGuestCheckOutMessage);
                        }
                        else if (message is CFidelioGuestInfoChangeMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a GuestInfoChange Message from Fidelio ");
                            var l_objMessage = (CFidelioGuestInfoChangeMessage) message;
                            CFidelioConnectionManager.Instance.manageIncommingGuestInfoChangeMessage(
                                l_objMessage);
                        }
                        else if (message is CFidelioKeyRequestMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a KeyRequest Message from Fidelio ");

                            CFidelioKeyAnswerMessage l_objAnswerMessage =
                                CFidelioConnectionManager.Instance.manageIncommingKeyRequestMessage(
                                    message as CFidelioKeyRequestMessage);
                            CEventLogger.Instance.Debug(
                                "Try to send a KeyAnswer Message as a Response of a KeyRequest: " +
                                l_objAnswerMessage.getMessageString());
                            // Sent synchronously, so the answer is written before this receive
                            // call returns.
                            Context.Drop(l_objAnswerMessage);
                        }
                        else if (message is CFidelioKeyDeleteMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a KeyDelete Message from Fidelio ");

                            CFidelioKeyAnswerMessage l_objAnswerMessage =
                                CFidelioConnectionManager.Instance.manageIncommingKeyDeleteMessage(
                                    message as CFidelioKeyDeleteMessage);
                            CEventLogger.Instance.Debug(
                                "Try to send a KeyAnswer Message as a Response of a KeyDelete: " +
                                l_objAnswerMessage.getMessageString());
                            Context.Drop(l_objAnswerMessage);
                        }
                        else if (message is CFidelioKeyDataChangeMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a KeyDataChange Message from Fidelio ");

                            var l_objCachedMessage = (CFidelioKeyDataChangeMessage) message;
                            // A room move is delegated to the manager for its answer. Any other
                            // key data change is acknowledged locally with CommandOK and "Key ok",
                            // echoing the reservation number, key coder and workstation ID from
                            // the request, without calling the manager.
                            if (l_objCachedMessage.IsRoomMove())
                            {
                                var l_objAnswerMessage =
                                    CFidelioConnectionManager.Instance.manageIncommingKeyDataChangeRoomMoveRequest(
                                        l_objCachedMessage);
                                CEventLogger.Instance.Debug(
                                    "Try to send a KeyAnswer Message as a Response of a KeyDataChange: " +
                                    l_objAnswerMessage.getMessageString());
                                Context.Drop(l_objAnswerMessage);
                            }
                            else
                            {
                                var l_objAnswerMessage = new CFidelioKeyAnswerMessage(
                                    l_objCachedMessage.ReservationNumber.Value,
                                    CFidelioConfiguration.AnswerStatus.CommandOK,
                                    "Key ok",
                                    l_objCachedMessage.KeyCoder.Value,
                                    string.Empty,
                                    l_objCachedMessage.WorkstationID.Value);
                                CEventLogger.Instance.Debug(
                                    "Try to send a KeyAnswer Message as a Response of a KeyDataChange: " +
                                    l_objAnswerMessage.getMessageString());
                                Context.Drop(l_objAnswerMessage);
                            }
                        }
                        else if (message is CFidelioKeyReadRequestMessage)
                        {
                            CEventLogger.Instance.Debug("Try to manage a KeyRead Message from Fidelio ");

                            var l_objAnswerMessage =
                                CFidelioConnectionManager.Instance.manageIncommingKeyReadMessage(
                                    message as CFidelioKeyReadRequestMessage);
                            CEventLogger.Instance.Debug("Try to send a KeyRead Message as a Response of a KeyRead: " +
                                                        l_objAnswerMessage.getMessageString());
                            Context.Drop(l_objAnswerMessage);
                        }
                    }
                }

                internal class CFidelioNotConnectedState : CFidelioBaseState
                {
                    internal CFidelioNotConnectedState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // NotConnected accepts a link start to begin configuration. A link alive
                        // here goes to Error, which sends a link end, while a link end or an empty
                        // message keeps NotConnected.
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioConfigurationSentState);
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioErrorState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return GetType();
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }
                }

                internal class CFidelioLESentState : CFidelioBaseState
                {
                    internal CFidelioLESentState(CFidelioHighLevel context) : base(context)
                    {
                    }

                    protected override Type GetNextStateType(CFidelioBaseMessage message)
                    {
                        // After a link end has been sent, only the peer's link end leads on
                        // normally, to NotConnected. Link start, link alive and anything else
                        // except an empty message go to Error, which sends another link end and
                        // comes back here.
                        if (message is CFidelioLinkStartMessage)
                        {
                            return typeof(CFidelioErrorState);
                        }

                        if (message is CFidelioLinkAliveMessage)
                        {
                            return typeof(CFidelioErrorState);
                        }

                        if (message is CFidelioLinkEndMessage)
                        {
                            return typeof(CFidelioNotConnectedState);
                        }

                        if (message is CFidelioEmptyMessage)
                        {
                            return GetType();
                        }

                        return typeof(CFidelioErrorState);
                    }
                }
            }
        }
    }
}
