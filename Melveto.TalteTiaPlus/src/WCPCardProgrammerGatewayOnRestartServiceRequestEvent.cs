using System;

namespace Melveto.TalteTiaPlus
{
    /// <summary>
    /// Delegate di OnRestartServiceRequest
    /// </summary>        
    public delegate void OnRestartServiceRequestEventHandler();
}
