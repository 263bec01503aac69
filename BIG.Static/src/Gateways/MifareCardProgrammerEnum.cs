using System;

using BIG.Static.Enum;

namespace BIG.Static.Gateways
{
  /// <summary>
  /// This file holds all abstract enum values used in the MifareCardPAM8611P gateway
  /// </summary>
  public static class MIfareCardPogrammer
  {
    /// <summary>
    /// This is the name of the generic Mifare card programmer gateway
    /// </summary>
    public const string NAME_SERVICE_MIFARECARDPROGRAMMER = "srvBIGMifareCardProgrammerGateway";

    /// <summary>
    /// Time waited for retry if device not connected
    /// </summary>
    public const int WAIT_DEVICENOTCONNECTED = 500;

    /// <summary>
    /// Time waited for retry if Mifare card is not presen
    /// </summary>
    public const int WAIT_CHECKCARDPRESENT = 500;

    /// <summary>
    /// Flash Red mode
    /// </summary>
    public const int SIGNAL_RED_LONG = 2;

    /// <summary>
    /// Flash green mode
    /// </summary>
    public const int SIGNAL_GREEN_LONG = 1;

    /// <summary>
    /// No audio
    /// </summary>
    public const int SIGNAL_SOUND_NONE = 0;

    /// <summary>
    /// Use card block address, blocks 00 through 63
    /// </summary>
    public const byte BLOCK_ADDRESS_MODE = 0;

    /// <summary>
    /// Use card sector number, sectors 00 through 15
    /// </summary>
    public const byte SECTOR_ADDRESS_MODE = 1;


    /// <summary>
    /// Use KeyA to authenticate, standard mode at Hotel
    /// </summary>
    public const byte MIFARE_AUTHENT1A = 0x60;

    /// <summary>
    /// Use KeyB to authenticate, deprecated mode
    /// </summary>
    public const byte MIFARE_AUTHENT1B = 0x61;

    /// <summary>
    /// The 1st WC-05 SUN virgin card and the alternative type starting with db2dfb...
    /// are matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_VIRGIN_CARD_BYTE_6 = 0xff;
    /// <summary>
    /// The 1st WC-05 SUN card and the alternative type starting with db2dfb...
    /// are matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_VIRGIN_CARD_BYTE_7 = 0x07;
    /// <summary>
    /// The 1st WC-05 SUN card and the alternative type starting with db2dfb...
    /// are matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_VIRGIN_CARD_BYTE_8 = 0x80;

    /// <summary>
    /// The 2nd alternative WC-05 SUN virgin card starting with 2e2dfb...
    /// matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_ALTERNATIVE_VIRGIN_CARD_BYTE_6 = 0x00;
    /// <summary>
    /// The 2nd alternative WC-05 SUN card starting with 2e2dfb...
    /// matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_ALTERNATIVE_VIRGIN_CARD_BYTE_7 = 0x00;
    /// <summary>
    /// The 2nd alternative a WC-05 SUN card starting with 2e2dfb...
    /// matching on these 3 bytes with KeyA at 000000000000.
    /// </summary>
    public const byte WCP_ALTERNATIVE_VIRGIN_CARD_BYTE_8 = 0x00;

    /// <summary>
    /// The WC-05 SUN already encoded cards matching the Kaba Legic Standard pattern
    /// of a programmed Legic Advant MIFARE card.
    /// </summary>
    public const byte WCP_INITIALIZED_CARD_BYTE_6 = 0x08;
    /// <summary>
    /// The WC-05 SUN already encoded cards matching the Kaba Legic Standard pattern
    /// of a programmed Legic Advant MIFARE card.
    /// </summary>
    public const byte WCP_INITIALIZED_CARD_BYTE_7 = 0x77;
    /// <summary>
    /// The WC-05 SUN already encoded cards matching the Kaba Legic Standard pattern
    /// of a programmed Legic Advant MIFARE card.
    /// </summary>
    public const byte WCP_INITIALIZED_CARD_BYTE_8 = 0x8f;

    /// <summary>
    /// This byte should not matter.
    /// </summary>
    public const byte WCP_VIRGIN_INITIALIZED_CARD_BYTE_DUMMY = 0x00;

    /// <summary>
    /// All 6 bytes in KeyB of a new card are grounded equal to 00
    /// </summary>
    public static readonly byte[] WCP_CARDPROGRAMMER_DEFAULT_KEY_B = { 0, 0, 0, 0, 0, 0 };

    /// <summary>
    /// Same value as WCSService.GATEWAY_PORT_MIFARECARDPROGRAMMER. GetPortFromGatewayKind returns
    /// that one, so changing only this constant leaves the looked-up port unchanged.
    /// </summary>
    public const int GATEWAY_PORT_MIFARECARDPROGRAMMER = 10000;
  }

  /// <summary>
  /// Decodes pipe-separated card-read strings whose first field is "LT" into card type, rooms, copy
  /// number, validity and dates.
  /// </summary>
  public static class SaltoXS4_ProAccessHamsIS
  {
    /// <summary>
    /// Accepts two layouts. With 8 characters it reads hour, day, month and two-digit year
    /// (hhDDMMyy). With 10 characters it reads hour, minute, day, month and two-digit year
    /// (hhmmDDMMyy). For example "14250324" gives hour 14, day 25, month 3, year 2024.
    /// </summary>
    private static DateTime SaltoToDatetime(string Salto)
    {
      // Any other length, including an empty string, returns DateTime.MinValue, which callers get
      // as "no date".
      DateTime R = DateTime.MinValue;

      // Only the length is checked. Non-digit text makes Convert.ToInt32 throw FormatException,
      // and an impossible part such as month 13 or hour 25 makes the DateTime constructor throw
      // ArgumentOutOfRangeException.
      if (Salto.Length == 8)
      {
        int Hour = Convert.ToInt32(Salto.Substring(0, 2));
        int Day = Convert.ToInt32(Salto.Substring(2, 2));
        int Month = Convert.ToInt32(Salto.Substring(4, 2));
        // The two-digit year always lands in 2000 to 2099. For example, 99 becomes 2099.
        int Year = 2000 + Convert.ToInt32(Salto.Substring(6, 2));

        // The short form carries no minutes, so minutes and seconds are always zero.
        R = new DateTime(Year, Month, Day, Hour, 0, 0);
      }
      else if (Salto.Length == 10)
      {
        int Hour = Convert.ToInt32(Salto.Substring(0, 2));
        int Minute = Convert.ToInt32(Salto.Substring(2, 2));
        int Day = Convert.ToInt32(Salto.Substring(4, 2));
        int Month = Convert.ToInt32(Salto.Substring(6, 2));
        int Year = 2000 + Convert.ToInt32(Salto.Substring(8, 2));

        R = new DateTime(Year, Month, Day, Hour, Minute, 0);
      }

      return R;
    }

    /// <summary>
    /// LT must not be null, because Split is called on it directly. Every out value is reset before
    /// parsing, so input that is not recognised returns the defaults rather than stale data.
    /// </summary>
    public static void DecodeReadedCard(string LT,
      out int EncoderNumber,
      out SaltoIS_LTCardType CardType,
        out string RoomNumber1,
        out string RoomNumber2,
        out string RoomNumber3,
        out string RoomNumber4,
        out bool Valid,
        out SaltoIS_LTCardCopyNumber CopyNumber,
        out string GrantedAuth,
        out DateTime StartingDate,
        out DateTime ExpirationDate,
        out string OperatorName_CardNumber)
    {
      // All out parameters must be assigned before any return. These values are what the caller
      // sees when the string is not an "LT" read or a code is not matched.
      EncoderNumber = 0;
      CardType = SaltoIS_LTCardType.Unknown;
      RoomNumber1 = "";
      RoomNumber2 = "";
      RoomNumber3 = "";
      RoomNumber4 = "";
      Valid = false;
      CopyNumber = SaltoIS_LTCardCopyNumber.Unknown;
      GrantedAuth = "";
      StartingDate = DateTime.MinValue;
      ExpirationDate = DateTime.MinValue;
      OperatorName_CardNumber = "";

      // Empty fields are kept by Split, so "LT||..." yields an empty string at index 1, and
      // Convert.ToInt32 throws on it.
      string[] Splitted = LT.Split('|');

      // Only a first field equal to exactly "LT" is decoded, and the match is case-sensitive.
      if (Splitted[0] == "LT")
      {
        // Field 1 must be integer text, otherwise FormatException is thrown before any card data
        // is read.
        EncoderNumber = Convert.ToInt32(Splitted[1]);

        string SaltoTipoDISTINTA;

        // An upper bound of 5 means exactly six fields, which is the special-card layout. Any
        // other count is read as the guest layout, which indexes up to 11. That layout needs at
        // least twelve fields, otherwise IndexOutOfRangeException is thrown.
        if (Splitted.GetUpperBound(0) == 5)
        {
          SaltoTipoDISTINTA = Splitted[2];

          // In this layout only the card type is decoded, and fields 3 to 5 are ignored. A code
          // not listed leaves CardType as Unknown, the same result "LD" gives explicitly.
          switch (SaltoTipoDISTINTA)
          {
            case "LM":
              {
                CardType = SaltoIS_LTCardType.StaffOrSpecial;
                break;
              }

            case "LR":
              {
                CardType = SaltoIS_LTCardType.GuestSpare;
                break;
              }

            case "LC":
              {
                CardType = SaltoIS_LTCardType.GuestNotValid;
                break;
              }

            case "LD":
              {
                CardType = SaltoIS_LTCardType.Unknown;
                break;
              }
          }
        }
        else
        {
          // Guest layout: fields 2 to 5 are rooms, 6 is validity, 7 is the copy code, 8 is the
          // granted authorisation, 9 and 10 are the start and expiry, and 11 is the operator name
          // or card number.
          CardType = SaltoIS_LTCardType.Guest;
          RoomNumber1 = Splitted[2];
          RoomNumber2 = Splitted[3];
          RoomNumber3 = Splitted[4];
          RoomNumber4 = Splitted[5];

          // Only the exact text "CI" sets Valid, and any other value leaves it false.
          Valid = Splitted[6] == "CI";

          SaltoTipoDISTINTA = Splitted[7];

          // "I" covers the third and all later copies, and "A" is a one-shot key. An unlisted code
          // leaves CopyNumber as Unknown.
          switch (SaltoTipoDISTINTA)
          {
            case "0":
              {
                CopyNumber = SaltoIS_LTCardCopyNumber.Original;
                break;
              }

            case "1":
              {
                CopyNumber = SaltoIS_LTCardCopyNumber.FirstCopy;
                break;
              }

            case "2":
              {
                CopyNumber = SaltoIS_LTCardCopyNumber.SecondCopy;
                break;
              }

            case "I":
              {
                CopyNumber = SaltoIS_LTCardCopyNumber.ThirdAndSuccessiveCopy;
                break;
              }

            case "A":
              {
                CopyNumber = SaltoIS_LTCardCopyNumber.OneShotKey;
                break;
              }
          }

          GrantedAuth = Splitted[8];

          // A date field of the wrong length yields MinValue here instead of throwing.
          StartingDate = SaltoToDatetime(Splitted[9]);
          ExpirationDate = SaltoToDatetime(Splitted[10]);

          // Fields after index 11 are ignored.
          OperatorName_CardNumber = Splitted[11];
        }
      }
    }
  }

  /// <summary>
  /// Frame layout described by these indexes: STX at 0, access code in bytes 1 to 3, command at 4,
  /// payload length at 5, payload from 6, plus a 2-byte CRC.
  /// </summary>
  public static class Security
  {
    /// <summary>
    /// This is the name of the generic Security gateway
    /// </summary>
    public const string NAME_SERVICE_SECURITY = "srvBIGSecurityGateway";

    /// <summary>
    /// This is the index of the STX byte of the tecno alarm frame
    /// </summary>
    public static readonly byte TECNO_ALARM_STX_INDEX = 0;

    /// <summary>
    /// This is the size in bytes of the tecno alarm access code
    /// </summary>
    public static readonly byte TECNO_ALARM_ACCESS_CODE_SIZE = 3;

    /// <summary>
    /// This is the index of the start of the tecno alarm access code
    /// Bytes 1, 2 and 3 of the frame are the access code
    /// </summary>
    public static readonly byte TECNO_ALARM_ACCESS_CODE_START_INDEX = 1;

    /// <summary>
    /// This is the index of the end of the tecno alarm access code
    /// Bytes 1, 2 and 3 of the frame are the access code
    /// </summary>
    public static readonly byte TECNO_ALARM_ACCESS_CODE_END_INDEX = 3;

    /// <summary>
    /// This is the index of the tecno alarm command in the frame
    /// </summary>
    public static readonly byte TECNO_ALARM_CMD_INDEX = 4;

    /// <summary>
    /// This is the index of the tecno alarm payload length index
    /// </summary>
    public static readonly byte TECNO_ALARM_PAYLOAD_LEN_INDEX = 5;

    /// <summary>
    /// This is the index of the start of the tecno alarm payload
    /// </summary>
    public static readonly byte TECNO_ALARM_PAYLOAD_START_INDEX = 6;

    /// <summary>
    /// This is the size of the CRC in the payload
    /// </summary>
    public static readonly byte TECNO_ALARM_CRC_SIZE = 2;

    /// <summary>
    /// THis is a bit mask for bit 0 for properties
    /// </summary>
    public static readonly byte BIT0_MASK = 0b_0000_0001;

    /// <summary>
    /// THis is a bit mask for bit 1 for properties
    /// </summary>
    public static readonly byte BIT1_MASK = 0b_0000_0010;

    /// <summary>
    /// THis is a bit mask for bit 2 for properties
    /// </summary>
    public static readonly byte BIT2_MASK = 0b_0000_0100;

    /// <summary>
    /// THis is a bit mask for bit 3 for properties
    /// </summary>
    public static readonly byte BIT3_MASK = 0b_0000_1000;

    /// <summary>
    /// THis is a bit mask for bit 4 for properties
    /// </summary>
    public static readonly byte BIT4_MASK = 0b_0001_0000;

    /// <summary>
    /// THis is a bit mask for bit 5 for properties
    /// </summary>
    public static readonly byte BIT5_MASK = 0b_0010_0000;

    /// <summary>
    /// THis is a bit mask for bit 6 for properties
    /// </summary>
    public static readonly byte BIT6_MASK = 0b_0100_0000;

    /// <summary>
    /// THis is a bit mask for bit 7 for properties
    /// </summary>
    public static readonly byte BIT7_MASK = 0b_1000_0000;
  }

  /// <summary>
  /// This file holds all abstract WCSService values used in the wcs
  /// </summary>
  public static class WCSService
  {
    #region Constants
    /// <summary>
    /// This is the name of the generic WCSService
    /// </summary>
    public const string NAME_SERVICE_WCSSERVICE = "srvWCSService";
    #endregion

    #region Gateway Supervision Port
    /// <summary>
    /// This is port by which the gateway is supervised through socket
    /// </summary>
    public const int GATEWAY_PORT_5577CARDPROGRAMMER = 10001;
    /// <summary>
    /// This is port by which the gateway is supervised through socket
    /// </summary>
    public const int GATEWAY_PORT_MIFARECARDPROGRAMMER = 10000;
    #endregion

    /// <summary>
    /// Data una Enum.GatewayKind restiuisce la porta del gateway stesso.
    /// Restituisce 0 se non è presente.
    /// </summary>
    /// <param name="gatewayKind">Enum relativa al gateway da indagare.</param>
    /// <returns></returns>
    public static int GetPortFromGatewayKind(GatewayKind gatewayKind)
    {
      // Any gateway kind other than the two listed returns 0.
      int value = 0;
      switch (gatewayKind)
      {
        case GatewayKind.MifareCardPrg:
          value = GATEWAY_PORT_MIFARECARDPROGRAMMER;
          break;

        case GatewayKind.CardPrg5577:
          value = GATEWAY_PORT_5577CARDPROGRAMMER;
          break;
      }

      return value;

    }
  }

  /// <summary>
  /// This file holds all abstract CalraViaMyHome values used in the CalraViaMyHome gateway
  /// </summary>
  public static partial class CalraViaMyHome
  {
    #region Constants
    /// <summary>
    /// This is the name of the generic CalraViaMyHome gateway
    /// </summary>
    public const string GATEWAY_USERNAME = "CalraViaMyHome";

    public const string FOLDER_NAME_HOTEL_SUPERVISION = "HotelSupervision";
    public const string FOLDER_NAME_EVENT_BADGE_CREATED = "EventBadgeCreated";
    public const string FOLDER_NAME_EVENT_BADGE_DELETED = "EventBadgeDeleted";
    #endregion

    #region Address Constants
    /// <summary>
    /// This is the starting prefix of the address
    /// this value should match the actual value in the db
    /// </summary>
    public const string ADDRESS_PREFIX = "CALRAVIA";

    /// <summary>
    /// Middle segment used by GenerateGenericAddressString, which produces
    /// "CALRAVIA/0/&lt;propertyID&gt;".
    /// </summary>
    public const string ADDRESS_GENERIC_MIDDLEGROUP = "0";
    #endregion

    #region Address Names Constants
    /// <summary>
    /// This is the address name for the import topology request
    /// </summary>
    public const string ADDRESSNAME_IMPORT_DEVICES = "ImportDevices";
    /// <summary>
    /// This is the address name for the import topology response
    /// </summary>
    public const string ADDRESSNAME_IMPORT_DEVICES_RESPONSE = "ImportDevicesResponse";
    /// <summary>
    /// This is the address name for the update key data request
    /// </summary>
    public const string ADDRESSNAME_UPDATEKEYDATA = "UpdateKeyData";

    #region Badge info
    /// <summary>
    /// This is the address name for the request related to the customer name
    /// </summary>
    public const string ADDRESSNAME_BADGE_CUSTOMER_NAME = "CustomerName";
    /// <summary>
    /// This is the address name for the request related to the customer surname
    /// </summary>
    public const string ADDRESSNAME_BADGE_CUSTOMER_SURNAME = "CustomerSurname";
    /// <summary>
    /// This is the address name for the request related to the arrival date
    /// </summary>
    public const string ADDRESSNAME_BADGE_ARRIVAL_DATE = "ArrivalDate";
    /// <summary>
    /// This is the address name for the request related to the departure date
    /// </summary>
    public const string ADDRESSNAME_BADGE_DEPARTURE_DATE = "DepartureDate";
    /// <summary>
    /// This is the address name for the request related to the badge UID
    /// </summary>
    public const string ADDRESSNAME_BADGE_UID = "CardUID";
    /// <summary>
    /// This is the address name for the request related to the access list
    /// </summary>
    public const string ADDRESSNAME_BADGE_ACCESS_LIST = "ListAccess";
    #endregion
    #endregion

    #region Address Constants
    /// <summary>
    /// This is the address for the import topology request it is simply the offset 
    /// of some Address Names constants
    /// </summary>
    public const string ADDRESS_IMPORT_DEVICES = "ImportDevices";
    /// <summary>
    /// This is the address for the import topology response it is simply the offset 
    /// of some Address Names constants
    /// </summary>
    public const string ADDRESS_IMPORT_DEVICES_RESPONSE = "ImportDevicesResponse";
    /// <summary>
    /// This is the address that holds the update key data status parameter
    /// </summary>
    public const int ADDRESS_UPDATEKEYDATA = 1;

    #region EventBadgeCreated - EventBadgeDeleted
    #region EventBadgeCreated
    /// <summary>
    /// This is the address of the customer name request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_CUSTOMER_NAME = 3;
    /// <summary>
    /// This is the address of the customer surname request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_CUSTOMER_SURNAME = 4;
    /// <summary>
    /// This is the address of the arrival date request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_ARRIVAL_DATE = 5;
    /// <summary>
    /// This is the address of the departure date request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_DEPARTURE_DATE = 6;
    /// <summary>
    /// This is the address of the card UID request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_UID = 7;
    /// <summary>
    /// This is the address of the access request
    /// </summary>
    public const int ADDRESS_BADGE_CREATED_ACCESS_LIST = 8;
    #endregion

    #region EventBadgeDeleted
    /// <summary>
    /// This is the address of the customer name request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_CUSTOMER_NAME = 9;
    /// <summary>
    /// This is the address of the customer surname request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_CUSTOMER_SURNAME = 10;
    /// <summary>
    /// This is the address of the arrival date request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_ARRIVAL_DATE = 11;
    /// <summary>
    /// This is the address of the departure date request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_DEPARTURE_DATE = 12;
    /// <summary>
    /// This is the address of the card UID request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_UID = 13;
    /// <summary>
    /// This is the address of the access request
    /// </summary>
    public const int ADDRESS_BADGE_DELETED_ACCESS_LIST = 14;
    #endregion
    #endregion

    #region Available - Presence - Maintenance - DND - MUR - SOS - RGS
    /// <summary>
    /// This is the value of the Available Address
    /// </summary>
    public const int ADDRESS_AVAILABLE = 1;

    /// <summary>
    /// This is the value of the Presence Address
    /// </summary>
    public const int ADDRESS_PRESENCE = 2;

    /// <summary>
    /// This is the value of the Maintenance Address
    /// </summary>
    public const int ADDRESS_MAINTENANCE = 3;

    /// <summary>
    /// This is the value of the Do Not Disturb Address
    /// </summary>
    public const int ADDRESS_DO_NOT_DISTURB = 4;

    /// <summary>
    /// This is the value of the Make Up Room Address
    /// </summary>
    public const int ADDRESS_MAKE_UP_ROOM = 5;

    /// <summary>
    /// This is the value of the SOS Address
    /// </summary>
    public const int ADDRESS_SOS = 6;

    /// <summary>
    /// This is the value of the Request Room Service Address
    /// </summary>
    public const int ADDRESS_REQUEST_ROOM_SERVICE = 7;
    #endregion

    #region Thermostat
    /// <summary>
    /// This is the value of the Enabled Address
    /// </summary>
    public const int ADDRESS_ENABLED = 1;

    /// <summary>
    /// This is the value of the Unit Address
    /// </summary>
    public const int ADDRESS_UNIT = 2;

    /// <summary>
    /// This is the value of the SummerWinter Address
    /// </summary>
    public const int ADDRESS_SUMMER_WINTER = 3;

    /// <summary>
    /// This is the value of the Mode Address
    /// </summary>
    public const int ADDRESS_MODE = 4;

    /// <summary>
    /// This is the value of the Measure Address
    /// </summary>
    public const int ADDRESS_ACTUAL_TEMPERATURE = 5;

    /// <summary>
    /// This is the value of the Set Point Address
    /// </summary>
    public const int ADDRESS_ACTUAL_SETPOINT = 6;

    /// <summary>
    /// This is the value of the Fan Speed Address
    /// </summary>
    public const int ADDRESS_FAN_SPEED = 7;

    /// <summary>
    /// This is the value of the Status  Address
    /// </summary>
    public const int ADDRESS_STATUS = 8;
    #endregion
    #endregion

    #region Handle

    public const int HANDLE_EVENT_BADGE_CREATED = -1;
    public const int HANDLE_EVENT_BADGE_DELETED = -2;

    #endregion

    #region Stored Settings
    /// <summary>
    /// This is the identifier of the available setting MQTT Enabled value
    /// </summary>
    public const string SETTING_MQTT_ENABLED = "calraViaMQTT_Enabled";
    /// <summary>
    /// This is the identifier of the available setting IP address value
    /// </summary>
    public const string SETTING_MQTT_IP = "calraViaMQTT_IP";
    /// <summary>
    /// This is the identifier of the available setting port value
    /// </summary>
    public const string SETTING_MQTT_PORT = "calraViaMQTT_Port";
    /// <summary>
    /// This is the identifier of the available setting username value
    /// </summary>
    public const string SETTING_MQTT_USERNAME = "calraViaMQTT_Username";
    /// <summary>
    /// This is the identifier of the available setting password value
    /// </summary>
    public const string SETTING_MQTT_PASSWORD = "calraViaMQTT_Password";
    /// <summary>
    /// This is the identifier of the available setting timeout value
    /// </summary>
    public const string SETTING_MQTT_TIMEOUT = "calraViaMQTT_Timeout";

    /// <summary>
    /// This is the identifier of the available setting OWN Enabled value
    /// </summary>
    public const string SETTING_OWN_ENABLED = "calraViaOWN_Enabled";
    /// <summary>
    /// This is the identifier of the available setting IP address value
    /// </summary>
    public const string SETTING_OWN_IP = "calraViaOWN_IP";
    /// <summary>
    /// This is the identifier of the available setting port value
    /// </summary>
    public const string SETTING_OWN_PORT = "calraViaOWN_Port";
    #endregion

    #region MQTT Topics
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_HOTEL = "Hotel";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SETTING = "Setting";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_BUILDING = "Building";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_RELOAD_TOPOLOGY = "ReloadTopology";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_REFRESH_ALL_ROOM_DATA = "RefreshAllRoomData";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_PMS = "PMS";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_FLOOR = "Floor";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SET_GUEST_DATA = "SetGuestData";

    public const string TOPIC_EVT_BADGE_CREATED = "EvtBadgeCreated";
    public const string TOPIC_DEL_GUEST_DATA = "DelGuestData";

    public const string TOPIC_EVT_BADGE_DELETED = "EvtBadgeDeleted";
    public const string TOPIC_UPDATE_GUEST_DATA = "UpdateGuestData";

    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_ROOM = "Room";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_COMMON_AREA = "CommonArea";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_AVAILABLE = "Available";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_PRESENCE = "Presence";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_MAINTENANCE = "Maintenance";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_MAID_STATUS = "MaidStatus";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_RGS = "RGS";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SOS = "SOS";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_REFRESH_ROOM_DATA = "RefreshRoomData";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SCENARIOS = "Scenarios";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_THERMOSTATS = "Thermostats";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SCENARIO = "Scenario";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_THERMOSTAT = "Thermostat";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_NAME = "Name";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_STATUS = "Status";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_UNIT = "Unit";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_FUNCTION = "Function";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_MODE = "Mode";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_MEASURE = "Measure";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_SET_POINT = "SetPoint";
    /// <summary>
    /// This is a MQTT topic
    /// </summary>
    public const string TOPIC_FAN_SPEED = "FanSpeed";
    #endregion

    #region Static Method
    /// <summary>
    /// This method generates an address given a custom ID and a property ID
    /// The actual address generated is: prefix + '/' + customID + '/' + propertyID
    /// </summary>
    /// <param name="customID">The customID to be inserted between the prefix and the propertyID</param>
    /// <param name="propertyID">The propertyID to be inserted between the customID and the prefix</param>
    /// <returns>The generated address</returns>
    public static string GenerateAddressString(string customID, string propertyID)
    {
      // For example, ("12", "Presence") gives "CALRAVIA/12/Presence". Nothing is escaped, so a '/'
      // inside customID or propertyID adds extra path levels.
      return ADDRESS_PREFIX + "/" + customID + "/" + propertyID;
    }

    /// <summary>
    /// Generates a generic address on the form CALRAVIA/0/propertyID
    /// </summary>
    /// <param name="propertyID">The propertyID to be associated to the generic address</param>
    /// <returns>The generic address</returns>
    public static string GenerateGenericAddressString(string propertyID)
    {
      return GenerateAddressString(ADDRESS_GENERIC_MIDDLEGROUP, propertyID);
    }
    #endregion
  }
}
