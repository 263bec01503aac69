/*
 * Licensable module kinds numbered from 0 to 22 without gaps. Value 0 is RemoveModules, so a
 * default-initialised ModuleType reads as RemoveModules.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ModuleType
    {
        RemoveModules = 0,
        HospitalCall = 1,
        Hotel = 2,
        Fidelio = 3,

        Sip = 4,

        SimonVoss = 5,
        Saflock = 6,
        Salto = 7,

        EmegencyLamp = 8,

        Gsm = 9,

        Intesis = 10,

        Bluewave = 11,

        AddedGateway = 12,

        PlateRecognization = 13,

        Lora = 14,

        Ads = 15,
        Dahua = 16,
        Network = 17,
        Knx = 18,
        Modbus = 19,
        Mbus = 20,
        Sercurity = 21,
        Lutron = 22,
    }
}
