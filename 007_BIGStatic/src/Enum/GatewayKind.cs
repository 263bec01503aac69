using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Values mostly step by 10, with the card programmers packed at 20–26. EmptyTemplate is 999
    /// even though it is listed mid-way, so read the values, not the positions, when adding one.
    /// Unknown is -1, so the default is VirtualVariable (0).
    /// </summary>
    [ComVisible(true)]
    public enum GatewayKind
    {
        Unknown = -1,
        VirtualVariable = 0,
        Master = 1,
        Omnia = 2,
        KNX = 10,
        MelvetoWCPCardPrg = 20,
        MelvetoWCCardPrg = 21,
        GewissCardProg = 22,
        eElectronCardProg = 23,
        SchneiderCardProg = 24,
        SiemensCardProg = 25,
        MifareCardPrg = 26,
        UI = 30,
        CalraViaMyHome = 40,
        GSM = 50,
        CardPrg5577 = 60,
        Crestron = 70,
        AccessControlKeypad = 80,
        Modbus = 90,
        SipClients = 100,
        Clinos = 110,
        MBus = 120,
        BlueWave = 130,
        DormaKabaSaflokSystem6000 = 140,
        RTULogger = 150,
        IntesisWMP = 160,
        SaltoIS = 170,
        InnoEdgePlate = 180,
        Wiegand = 190,
        OpenScapeBusiness = 200,
        Saxos = 210,
        EmptyTemplate = 999,
        Telegram = 220,
        PlateRecognizer = 230,
        LoRa = 240,
        BACNET = 250,
        ADS = 260,
        DAHUA = 270,
        MQTT = 280,
        AccessControlComponent = 290,
        Security = 300,
        Network = 310,
        AuroraInverter = 320,
        OmisRFF = 330,
        Lutron = 340,
        Sinapsi = 350,
        CISA = 360,
        Cloud = 370,
        AssaAbloy = 380,
        Salto = 390
    }
}
