/*
 * These codes cross COM as plain ints. They sit at 20001-20002 and 20101-20103 (for example,
 * 0x4e21 = 20001), away from the request and response code ranges.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("D4FD7B96-8CC3-4574-86C5-E2EA96A65C0B")]
    public enum InfoCodesMasterGateway
    {
        INFOCODE_FINALGATEWAY_CONNECTION_IMPOSSIBLE = 0x4e87,
        INFOCODE_FINALGATEWAY_CONNECTION_LOST = 0x4e85,
        INFOCODE_FINALGATEWAY_CONNECTION_OK = 0x4e86,
        INFOCODE_FINALGATEWAY_DISCONNECTED = 0x4e22,
        INFOCODE_FINALGATEWAY_NOT_FOUND = 0x4e21
    }
}
