/*
 * Plays one audio stream on a background thread a fixed number of times, pausing between plays,
 * and raises OnEndRepeat with the alarm type id when the plays run out or when it is detached.
 * Several alarms can share one running sound: AttachAlarm adds one to a shared counter and
 * restarts the repeat count. DetachAlarm stops the thread only when the counter drops to zero,
 * while DetachAllAlarm stops it at once.
 */
using System;
using System.IO;
using System.Media;
using Melveto.WCS.Package;
using System.Threading;

namespace Melveto.WCS.Package
{
    //oggetto che mi definisce una sola notifica singola sonora
    public class AlarmSoundNotification
    {

        /// <summary>
        /// Value passed to every OnEndRepeat handler.
        /// </summary>
        private int idTypeAlarm = -1;

        private int numberOfRepeat = 1;
        private int everySeconds = 1;
        /// <summary>
        /// Plays still to do; PlaySound lowers it and AttachAlarm refills it.
        /// </summary>
        private int toDo = 1;
        /// <summary>
        /// Number of attached alarms; playback stops only when DetachAlarm brings it to zero.
        /// </summary>
        private int alarms;

        //player multimedia
        SoundPlayer simpleSound;

        //thread che riproduce il suono della sveglia
        private Thread threadSoundAlarm;

        /// <summary>
        /// Playback starts as soon as the object is built. For example, NumberOfRepeat 3 and
        /// EverySeconds 2 give three plays, each followed by a 2 s pause.
        /// </summary>
        public AlarmSoundNotification(int IDTypeAlarm, int NumberOfRepeat, int EverySeconds, Stream StreamAudio)
        {
            idTypeAlarm = IDTypeAlarm;
            numberOfRepeat = NumberOfRepeat;
            toDo = NumberOfRepeat;
            everySeconds = EverySeconds;

            alarms = 1;
            if (threadSoundAlarm != null)
            {
                try
                {
                    threadSoundAlarm.Abort();
                }
                catch
                {
                }
                finally
                {
                    threadSoundAlarm = null;
                }
            }

            simpleSound = new SoundPlayer(StreamAudio);
            threadSoundAlarm = new Thread(new ThreadStart(PlaySound));
            threadSoundAlarm.Start();
        }//end construct AlarmSoundNotification

        private void PlaySound()
        {
            try
            {
                // The loop also ends once a detach method sets the thread field to null.
                while (toDo > 0 && threadSoundAlarm != null && threadSoundAlarm.IsAlive)
                {
                    // PlaySync blocks until the sound ends, so each pause is counted from the end
                    // of a play.
                    simpleSound.PlaySync();
                    toDo--;

                    // The pause also follows the last play, so OnEndRepeat fires EverySeconds
                    // after the final sound.
                    Thread.Sleep(1000 * everySeconds);
                }//end while

                if (OnEndRepeat != null)
                {
                    OnEndRepeat(idTypeAlarm);
                }
            }
            catch (ThreadAbortException threadAbortException)
            {
                Globals.BigLogger.Log(99, GetType().Name, "PlaySound", threadAbortException.Message);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "PlaySound", ex.Message);
            }
        }//end PlaySound

        public event EndRepeat OnEndRepeat;

        /// <summary>
        /// With alarms at 2, the first call only lowers the count to 1; the second call raises the
        /// event and stops the thread.
        /// </summary>
        public void DetachAlarm()
        {
            alarms--;

            if (alarms == 0)
            {
                if (OnEndRepeat != null)
                {
                    OnEndRepeat(idTypeAlarm);
                }

                if (threadSoundAlarm != null)
                {
                    try
                    {
                        threadSoundAlarm.Abort();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        threadSoundAlarm = null;
                    }
                }
            }
        }//end metodo ferma del suono sveglia

        /// <summary>
        /// Stops playback whatever the counter value.
        /// </summary>
        public void DetachAllAlarm()
        {
            alarms = 0;

            if (OnEndRepeat != null)
            {
                OnEndRepeat(idTypeAlarm);
            }

            if (threadSoundAlarm != null)
            {
                try
                {
                    threadSoundAlarm.Abort();
                }
                catch
                {
                }
                finally
                {
                    threadSoundAlarm = null;
                }
            }
        }//end metodo DetachAllAlarm

        public void AttachAlarm()
        {
            alarms++;
            toDo = numberOfRepeat;
        }//end metodo di attaccamento alla sveglia già in esecuzione
    }//end class AlarmSoundNotification
}
