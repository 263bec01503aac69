/*
 * Declares the callback signatures for door events and for client and door connection changes.
 */
using System;
using Newtonsoft.Json;

namespace Melveto.TalteTia.AssaAbloy
{
    public delegate void EventReceived(int EventCode, int DoorID, DateTime EventTime);
    public delegate void ClientConnectionStateChanged(bool Connected);
    public delegate void DoorConnectionStateChanged(int DoorID, bool Connected);

}
