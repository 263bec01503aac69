/*
 * Holds a connected instance GUID together with a thread, which the constructor leaves unset for
 * the caller to assign.
 */
using BIGServer3;
using System.Threading;
using static BIG.Static.BIG;

namespace BIG.Calrara.Managers.AcccessManager.Models
{
    public class InstanceGUIDThread
    {
        public string InstanceGUID;
        public Thread Thread;

        public InstanceGUIDThread(string ConnectedInstanceGUID)
        {
            this.InstanceGUID = ConnectedInstanceGUID;
        }
    }
}
