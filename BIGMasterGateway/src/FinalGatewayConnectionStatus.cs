using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Timers;

using Timer = System.Timers.Timer;

namespace BIG.Gateways
{
    /// <summary>
    /// Connection state of one final gateway, identified by instance GUID and name, plus the flags
    /// that keep one fault from sending several mails.
    /// </summary>
    public class FinalGatewayConnectionStatus
    {
        #region Constants

        #region Middle name

        /// <summary>
        /// These name parts and formats go with the three status values below: device and TCP are
        /// boolean, and the summary is the integer of GatewayStatus.
        /// </summary>
        public const string MiddleConnectionName = "Connection";

        #endregion

        #region Lower names

        public const string LowerDeviceName = "Device";

        public const string LowerTCPName = "TCP";

        public const string LowerSummaryName = "Summary";

        #endregion

        #region HiLevelDataFormat_ConnectionStatus

        public const string HiLevelDataFormat_ConnectionDevice = "BOOLEAN";

        public const string HiLevelDataFormat_ConnectionTCP = "BOOLEAN";

        public const string HiLevelDataFormat_ConnectionSummary = "INTEGER";

        #endregion

        #endregion

        #region Properties

        #region AddressName_ConnectionDevice

        /// <summary>
        /// Display names are derived from gatewayName; for example "Door1" gives "Door1 device
        /// connection", "Door1 TCP connection" and "Door1 connection".
        /// </summary>
        public string AddressName_ConnectionDevice
        {
            get
            {
                return this.gatewayName + " device connection";
            }
        }

        #endregion

        #region AddressName_ConnectionTCP

        public string AddressName_ConnectionTCP
        {
            get
            {
                return this.gatewayName + " TCP connection";
            }
        }

        #endregion

        #region AddressName_ConnectionSummary

        public string AddressName_ConnectionSummary
        {
            get
            {
                return this.gatewayName + " connection";
            }
        }

        #endregion

        #region InstanceGUID

        public String InstanceGUID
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

        #endregion

        #region Connection Device

        #region DeviceConnected

        public Boolean DeviceConnected
        {
            get
            {
                return deviceConnected;
            }
            set
            {
                deviceConnected = value;
            }
        }

        #endregion

        #region DeviceConnected_Value

        public String DeviceConnected_Value
        {
            get
            {
                // The flag is negated before conversion, so a connected device reports the bit
                // GetBitFromBoolean gives for false.
                return Static.Conversion.GetBitFromBoolean(!deviceConnected).ToString();
            }
        }

        #endregion

        #region DeviceConnected_TechValue

        public String DeviceConnected_TechValue
        {
            get
            {
                // This is the same inverted bit with a leading "0", giving a two-character string.
                return "0" + Static.Conversion.GetBitFromBoolean(!deviceConnected).ToString();
            }
        }

        #endregion

        #endregion

        #region ConnectionTCP

        #region TCPConnected

        public Boolean TCPConnected
        {
            get
            {
                return tcpConnected;
            }
            set
            {
                tcpConnected = value;
            }
        }

        #endregion

        #region TCPConnected_Value

        public String TCPConnected_Value
        {
            get
            {
                // This uses the same inversion as the device value.
                return Static.Conversion.GetBitFromBoolean(!tcpConnected).ToString();
            }
        }

        #endregion

        #region TCPConnected_TechValue

        public String TCPConnected_TechValue
        {
            get
            {
                // This uses the same inversion and "0" prefix as the device tech value.
                return "0" + Static.Conversion.GetBitFromBoolean(!tcpConnected).ToString();
            }
        }

        #endregion

        #endregion

        #region ConnectionSummary

        public Static.Enum.GatewayStatus ConnectionSummary
        {
            get
            {
                // TCP is checked first. With TCP down the result is TCPOffline whatever the device
                // flag says, and Disconnected means TCP is up but the device is down.
                if (tcpConnected)
                {
                    if (deviceConnected)
                    {
                        return Static.Enum.GatewayStatus.Connected;
                    }
                    else
                    {
                        return Static.Enum.GatewayStatus.NotConnected;
                    }
                }
                else
                {
                    return Static.Enum.GatewayStatus.NotRespondigToHello;
                }
            }
        }

        #endregion

        #region ConnectionSummary_Value

        public String ConnectionSummary_Value
        {
            get
            {
                // This is the enum's integer as text. The tech value prepends "0", so a status of
                // 2 gives "2" and "02".
                return ((int)ConnectionSummary).ToString();
            }
        }

        #endregion

        #region ConnectionSummary_TechValue

        public String ConnectionSummary_TechValue
        {
            get
            {
                return "0" + ((int)ConnectionSummary).ToString();
            }
        }

        #endregion

        #endregion

        public Boolean ServiceStarted = true;

        /// <summary>
        /// This starts at construction time, so a new instance counts as having just received a
        /// hello.
        /// </summary>
        public DateTime LastHelloReceived = DateTime.Now;

        public String gatewayName = "";

        public Static.Enum.GatewayKind Kind = Static.Enum.GatewayKind.Unknown;

        #region Local components

        #region Local variables

        private String instanceGUID = "";
        private Timer timerSendMessageOnClientDisconnection;
        private Shared.Classes.Logger bigLogger;
        private Boolean deviceConnected;
        private Boolean tcpConnected;

        public Boolean ServiceUnstartedMessageSend;

        public int HelloAttempt;

        public Boolean sendedMessageOnMissedHello = false;

        public Boolean sendedMessageOnClientDisconnected = false;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor leaves bigLogger unset and Kind at Unknown.
        /// </summary>
        public FinalGatewayConnectionStatus(String InstanceGUID, String GatewayName)
        {
            instanceGUID = InstanceGUID;
            gatewayName = GatewayName;
        }

        /// <summary>
        /// The logger reference is shared with the caller, and Kind decides whether disconnection
        /// mail is sent.
        /// </summary>
        public FinalGatewayConnectionStatus(string ConnectionString, String InstanceGUID, String GatewayName, ref Shared.Classes.Logger BigLogger, Static.Enum.GatewayKind kind)
        {
            bigLogger = BigLogger;
            instanceGUID = InstanceGUID;
            gatewayName = GatewayName;
            Kind = kind;
        }

        #endregion

        #region Events

        #region timerSendMessageOnClientDisconnection_Elapsed

        /// <summary>
        /// The timer is switched off first so it fires once per disconnection until something
        /// enables it again.
        /// </summary>
        private void TimerSendMessageOnClientDisconnection_Elapsed(Object sender, ElapsedEventArgs e)
        {
            timerSendMessageOnClientDisconnection.Enabled = false;

            // Mail is considered only if the service started and neither the unstarted-service
            // message nor the missed-hello mail was already sent, so the same fault is not
            // reported twice.
            if (ServiceStarted && !ServiceUnstartedMessageSend && !sendedMessageOnMissedHello)
            {
                sendedMessageOnClientDisconnected = true;
                // For the LocalMelveto, Salto and AssaAbloy kinds the flag is set but nothing is
                // mailed or logged.
                if (Kind != Static.Enum.GatewayKind.MelvetoWCPCardPrg && Kind != Static.Enum.GatewayKind.Salto && Kind != Static.Enum.GatewayKind.AssaAbloy)
                {
                    //Leggo i parametri di configurazione del server SMTP e del mittente per l'invio delle email
                    String Email;
                    String Name;
                    Email = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MailPassiveCheckService", "", true);
                    Name = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "WelbeRia2PlantName", "Unknown", true);

                    //Leggo la stringa dei parametri d'invio della Mail
                    String _SendMailParam = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MailServerParameters", "", true);

                    // An empty recipient or parameter string skips the mail without logging. The
                    // parameters must be eight '|'-separated fields: server, port, user, password,
                    // sender mail, sender name, SSL flag and TLS flag. Any other count also skips
                    // the mail, and a non-numeric port makes Convert.ToInt32 throw.
                    if (_SendMailParam != "" && Email != "") // Controllo che ci siano valori all'interno delle variabili contenenti i parametri di configurazione del mittente.
                    {
                        //Copio la stringa dei parametri d'invio nell'array.
                        String[] _SendMailParamArray = _SendMailParam.Split('|');

                        //Controllo che nell'array ci siano 8 elementi all'interno.
                        if (_SendMailParamArray.Length == 8)
                        {
                            //Copio e converto nella variabile del server il primo parametro dell'array.
                            String _Server = _SendMailParamArray[0];
                            //Copio e converto nella variabile la porta del server il secondo parametro dell'array convertendolo da stringa ad intero.
                            Int32 _Port = Convert.ToInt32(_SendMailParamArray[1]);
                            //Copio e converto nella variabile ad user name il terzo parametro dell'array.
                            String _UserName = _SendMailParamArray[2];
                            //Copio e converto nella variabile ad password name il quarto parametro dell'array.
                            String _Password = _SendMailParamArray[3];
                            //Copio e converto nella variabile ad sender mail il quinto parametro dell'array.
                            String _SenderMail = _SendMailParamArray[4];
                            //Copio e converto nella variabile ad sender name il sesto parametro dell'array.
                            String _SenderName = _SendMailParamArray[5];
                            //Copio e converto nella variabile ad enableSSL il settimo parametro dell'array.
                            Boolean _EnableSSL = BIG.Static.Conversion.GetBoolFromObjectValue(_SendMailParamArray[6]);
                            //Copio e converto nella variabile ad enableTSL l'ottavo parametro dell'array.
                            Boolean _EnableTSL = BIG.Static.Conversion.GetBoolFromObjectValue(_SendMailParamArray[7]);

                            //Invio la mail e scrivo nella variabili di nome _ErrMsg il messaggio di errore generato dalla mail, se la mail è partita correttamente il contenuto resterà vuoto.
                            String _ErrMsg = "";

                            // Interval / 1000 turns the timer's milliseconds into seconds; for
                            // example, 60000 gives 60.
                            bigLogger.Log(Shared.Classes.Logger.LogType.Error, "Gateway :" + this.gatewayName + " (" + this.instanceGUID + ") has been disconnected from the device from more then " + (this.timerSendMessageOnClientDisconnection.Interval / 1000).ToString() + " seconds! Sending mail!");
                            if (!BIG.Static.Mail.SendMail(_Server, _Port, _UserName, _Password, _SenderMail, _SenderName, Email, "Error in " + Name, "Final gateway " + this.gatewayName + " (" + this.instanceGUID + ") not connected to the device!", MailPriority.Normal, out _ErrMsg, _EnableSSL, _EnableTSL))
                            {
                                //Nel log la password resta nascosta.
                                String[] _LogParamArray = (String[])_SendMailParamArray.Clone();
                                // Only the clone is masked, so the values used for sending stay
                                // intact while the logged copy hides field 3.
                                _LogParamArray[3] = "***";

                                //Faccio il log su file specificando la causa dell'errore di spedizione della mail.
                                if (bigLogger != null) bigLogger.Log(Shared.Classes.Logger.LogType.Error, "TimerSendMessageOnClientDisconnection_Elapsed ", "ATTENTION!!! SendMail with parameter " + String.Join("|", _LogParamArray) + ":", _ErrMsg);
                            }
                        }
                    }
                }
            }
            else
            {
                // This is reached when the service isn't started or an earlier fault was already
                // reported; it logs a warning instead of mailing.
                bigLogger.Log(Shared.Classes.Logger.LogType.Warning, "Gateway :" + this.gatewayName + " (" + this.instanceGUID + ") has been disconnected from the device from more then " + (this.timerSendMessageOnClientDisconnection.Interval / 1000).ToString() + " seconds! Mail not sended because there are previous error!");
            }
        }

        #endregion

        #endregion
    }
}
