/*
 * Licensable modules grouped by value range: software modules take 1 to 3, gateways 100 to 127,
 * and PMS integrations start at 200. No member has value 0, so a default-initialised value matches
 * no name.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ModuleTypeNew
    {
        SoftwareBms = 1,
        SoftwareEnergy = 2,
        SoftwareEmergencyLamp = 3,

        GatewayKnx = 100,
        GatewayBacNet = 101,
        GatewayModbus = 102,
        GatewayMbus = 103,
        GatewayLora = 104,
        GatewayMqtt = 105,
        GatewaySaflock = 106,
        GatewaySalto = 107,
        GatewayGsm = 108,
        GatewayTelegram = 109,
        GatewayEElectron = 110,
        GatewayTecnoAlarm = 111,
        GatewayPBX = 112,
        GatewayPlateRecognizer = 113,
        GatewayBeckhoff = 114,
        GatewayDahua = 115,
        GatewayWiegand = 116,
        GatewayCrestron = 117,
        GatewayLutron_Leap = 118,
        GatewayMikrotik = 119,
        GatewayHospitalCall = 120,
        GatewayIntesisWMP = 121,
        GatewatCalraVia = 122,
        GatewaySaxosGAM = 123,
        GatewayAuroraInverter = 124,
        GatewaySinapsi = 125,
        GatewayCISA = 126,
        GatewayAPIIntegration = 127,

        PmsSlope = 200,
        PmsHotelCube = 201,
        PmsVelmetra4 = 202,
        PmsVelmetra5 = 203,
        PmsFias = 204,
        PmsZak = 205,
        PmsAsa = 206,
        /// <summary>
        /// PmsSysdat shares 206 with PmsAsa, so the two compare equal and a stored 206 converts
        /// back to only one of the two names.
        /// </summary>
        PmsSysdat = 206,
        Pms5Stelle = 207,
        PmsDirectHoliday = 208,
        PmsLeonardo = 209,
        PmsOracle = 210,
        PmsProtel = 211,
        PmsCiaoManager = 212,
        PmsSoftHotel = 213,
    }
}
