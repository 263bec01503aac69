namespace BIGServer3
{
    /// <summary>
    /// The rest of IBIGServer3Events_EventProvider: the cleanup Dispose runs. It unadvises every
    /// sink still listed and releases the connection point, leaving the provider as before the
    /// first add.
    /// </summary>
    internal sealed partial class IBIGServer3Events_EventProvider
    {
        public void Finalize()
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if ((this.m_ConnectionPoint != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        IBIGServer3Events_SinkHelper helper = ((IBIGServer3Events_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
