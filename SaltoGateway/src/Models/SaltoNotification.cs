using System;

namespace Melveto.TalteTia.Gateways.Models
{
    /// <summary>
    /// One event notification of the Salto host, as the gateway reads it from a JSON array sent on
    /// its TCP port: the operation, the door it happened on and the user whose key was used.
    /// </summary>
    public class SaltoNotification
    {
        public int OperationID { get; set; }
        public string OperationDescription { get; set; }
        public DateTime EventDateTime { get; set; }
        public string DoorExtID { get; set; }
        public string DoorName { get; set; }
        public string DoorGPF1 { get; set; }
        public string DoorGPF2 { get; set; }
        public string UserName { get; set; }
        public string UserCardSerialNumber { get; set; }
        public string UserGPF1 { get; set; }
        public string UserGPF2 { get; set; }
        public string UserGPF3 { get; set; }
        public string UserGPF4 { get; set; }
        public string UserGPF5 { get; set; }
    }
}
