/*
 * Caches the licence state read from the hardware key and throttles how often the key is queried.
 * reloadKeyStatus runs on a static timer, first after 60 s and then every 120 s, and also
 * synchronously from IsEnabled. Under a lock it queries the key only when both conditions hold:
 * the last positive result is older than the configured validity window, and the last negative
 * result is older than two minutes. IsValidStatus treats only FullEnabled as valid. DoDispose
 * stops the shared timer for good; IsEnabled still refreshes on demand afterwards.
 */
using System;
using System.Threading;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using System.Configuration;
using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;
using com.Melveto.SafeNet.LicenceBrowsing;

namespace com.Melveto.qualara.WCStoPMSInterface.Utilities
{
    class HardwareKeyMng : IDisposable
    {
        private static object s_Locker = new object();
        private static DateTime s_lastPositiveKeyQueryDateTime = DateTime.MinValue;
        private static DateTime s_lastNegativeKeyQueryDateTime = DateTime.MinValue;
        private const int TIMER_DUE_TIME_MILLISEC_INT = 60 * 1000;
        private const int TIMER_PERIOD_MILLISEC_INT = 2 * TIMER_DUE_TIME_MILLISEC_INT;

        private static Melveto.Licencing.CLicence.StateEnum s_keyStatus;
        /// <summary>
        /// Static, so it starts as soon as the type initializes. Its callbacks run on thread-pool
        /// threads at the same time as IsEnabled calls, which is why the lock is needed.
        /// </summary>
        private static Timer s_tmrWork = new Timer(reloadKeyStatus, null, TIMER_DUE_TIME_MILLISEC_INT, TIMER_PERIOD_MILLISEC_INT);

        private const int MAX_VALIDITY_OF_STATE_PERIOD_MILLISEC_INT = 1000 * 30 * 60;  // 1/2 ora
        private static void reloadKeyStatus(object state)
        {
            // Parsed on every call before the lock. If the setting is missing or not numeric,
            // int.Parse throws, and the exception goes to the caller or the timer thread.
            int iKeyValidityOfStatePeriodMilliSecs = int.Parse(ConfigurationManager.AppSettings["HardwareKeyValidityOfStateMilliSeconds"]);

            lock (s_Locker)
            {
                // The window is capped at 30 minutes and converted to ticks (1 ms = 10,000 ticks).
                // Example: 600000 ms gives 6,000,000,000 ticks, a ten-minute window; 3600000 ms is
                // clamped to 1,800,000 ms.
                long iTimeSpanMilliSecs = ((iKeyValidityOfStatePeriodMilliSecs < MAX_VALIDITY_OF_STATE_PERIOD_MILLISEC_INT) ? iKeyValidityOfStatePeriodMilliSecs : MAX_VALIDITY_OF_STATE_PERIOD_MILLISEC_INT) * 10000L; //  espresso in tick
                TimeSpan tsValidStateInterval = new TimeSpan(iTimeSpanMilliSecs);

                DateTime dtLowerbound0 = (DateTime.Now.Subtract(tsValidStateInterval));

                TimeSpan tsTimeToRetrySpanMilliSecs = new TimeSpan(2 * 60 * 1000 * 10000); // 2 minuti;
                DateTime dtLowerbound1 = DateTime.Now.Subtract(tsTimeToRetrySpanMilliSecs);

                // Both timestamps start at MinValue, so the first call always queries. After a
                // positive read the key is skipped until the window expires. After a negative
                // read, retries wait at least two minutes.
                if ((DateTime.Compare(s_lastPositiveKeyQueryDateTime, dtLowerbound0) <= 0 &&
                     DateTime.Compare(s_lastNegativeKeyQueryDateTime, dtLowerbound1) <= 0)
                   )
                {
                    try
                    {
                        // If one of the two caught SafeNet exceptions is thrown, s_keyStatus keeps
                        // its previous value. The timestamp below is then updated from that stale
                        // state.
                        s_keyStatus = ((Melveto.Licencing.CLicence)(CWCSLicenceGest.Instance)).GetState();
                    }
                    catch (CSafeNetCommunicationReadException e)
                    {
                        CEventLogger.Instance.Exception(e);

                    }
                    catch (CSafeNetInvalidOperationException e)
                    {
                        CEventLogger.Instance.Exception(e);
                    }

                    // Records which outcome happened and when; this drives the throttling test
                    // above.
                    if (IsValidStatus())
                    {
                        s_lastPositiveKeyQueryDateTime = DateTime.Now;
                    }
                    else
                    {
                        s_lastNegativeKeyQueryDateTime = DateTime.Now;
                    }
                }
            }
        }

        private static bool IsValidStatus()
        {
            bool bIsValidStatus = false;
            switch (s_keyStatus)
            {
                // Only a fully enabled licence counts. All other states, listed or not, are
                // invalid.
                case Melveto.Licencing.CLicence.StateEnum.FullEnabled:
                    bIsValidStatus = true;
                    break;
                case Melveto.Licencing.CLicence.StateEnum.OverflowFullEnablements:
                case Melveto.Licencing.CLicence.StateEnum.Partial:
                case Melveto.Licencing.CLicence.StateEnum.Error:
                case Melveto.Licencing.CLicence.StateEnum.Beta:
                case Melveto.Licencing.CLicence.StateEnum.Evalutation:
                case Melveto.Licencing.CLicence.StateEnum.ErrorReadingLicenceConfiguration:
                default:
                    bIsValidStatus = false;
                    break;
            }
            return bIsValidStatus;
        }

        internal static bool IsEnabled()
        {
            // May skip the actual key query because of throttling, in which case the cached state
            // is returned.
            reloadKeyStatus(null);
            return IsValidStatus();
        }

        internal static void DoDispose()
        {
            // The timer is not recreated, so periodic reloads stop for the rest of the process.
            s_tmrWork.Change(Timeout.Infinite, Timeout.Infinite);
            s_tmrWork.Dispose();
        }

        #region IDisposable Membri di

        public void Dispose()
        {
            // Acts on the shared static timer, so disposing any instance stops it for all callers.
            s_tmrWork.Change(Timeout.Infinite, Timeout.Infinite);
            s_tmrWork.Dispose();
        }

        #endregion
    }
}
