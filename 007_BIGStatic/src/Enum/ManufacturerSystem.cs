using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Values are not in numeric order: eElectron_Keypad is 49 while Cloud, AssaAbloy and Salto
    /// take 45–47, and MultiManifacturer is 99. Check the whole list for a free value before adding
    /// one. Unknown is -1, and Ambiguous is the default 0.
    /// </summary>
    [ComVisible(true)]
    public enum ManufacturerSystem
    {
        Unknown = -1,
        Ambiguous = 0,        
        None = 1,
        Melveto_eElectron = 2,
        Melveto_TalteTiaPlus = 3,
        Schneider = 4,
        Siemens = 5,
        eElectron = 6,
        Gewiss = 7,
        ABB_MAC2 = 8,
        Electrone = 9,
        Modbus = 10,
        Blumotix5 = 11,
        MBus = 12,
        BlueWave = 13,
        DormaKabaSaflokSystem6000 = 14,
        ABB = 15,
        Intesis = 16,
        Blumotix10 = 17,
        Espa = 18,
        SaltoIS = 19,
        Axis = 20,
        Wiegand = 21,
        MultiManifacturer = 99,
        LoRa = 22,
        ABB_Millenium = 23,
        ABB_Tacteo = 24,
        BACNET = 25,
        Beckhoff = 26,
        CISA = 27,
        Dahua = 28,
        MQTT = 29,
        BIGVirtual = 30,
        API = 31,
        Mikrotik = 32,
        BIG = 33,
        DahuaCardReader = 34,
        BIGVirtualKeypad = 35,
        GenericKeypad = 36,
        SaltoKS = 37,
        eElectron_Mifare = 38,
        TecnoAlarm = 39,
        Lutron = 40,
        Sinapsi = 41,
        CalraVia = 42,
        Melveto_ByMe = 43,
        BIGVirtualMifare = 44,
        eElectron_Keypad =49,
        Cloud = 45,
        AssaAbloy = 46,
        Salto = 47,

        Android = 998,
        IOS = 999,
    }
}
