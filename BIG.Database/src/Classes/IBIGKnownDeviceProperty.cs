/*
 * Declares a read-only description of a known device's property, covering its IDs, data formats,
 * counter flag and default unit, factor and payment profile. All ten members have only getters.
 */
namespace BIG.Database.Classes
{
    public interface IBIGKnownDeviceProperty 
    {
        int IDDeviceKind { get;}

        int IDKnownDevice { get; }
            
        int PropertyID { get; }

        string PropertyDescription { get; }

        string HiLevelDataFormat { get; }

        string GatewayDataFormat { get; }

        bool UseAsCounter { get; }

        int DefaultUM { get; }

        double DefaultFactor { get; }

        int DefaultPaymentProfile { get; }
    }
}
