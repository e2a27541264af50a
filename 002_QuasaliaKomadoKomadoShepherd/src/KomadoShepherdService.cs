/*
 * Runs as a Windows service that builds a display manager and a two-second timer on start. Only on
 * OS major version 5 with minor 0 or 1 is the timer enabled; each tick then lists displays through
 * the manager and passes them to WatchDog.RescuePrimaryKomadoVideo, logging when it returns true.
 * On other versions only a start entry is logged and the timer never runs. OnStop disables and
 * disposes the timer OnStart created.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Collections.Generic;
using Quasalia.Komado.KomadoCore;
using Quasalia.Komado.NativeBridge;
using System.Timers;

namespace Quasalia.Komado.KomadoShepherd
{
    public partial class KomadoShepherdService : ServiceBase
    {
        /// <summary>
        /// Static, so one timer is shared across the process; each OnStart replaces it.
        /// </summary>
        private static System.Timers.Timer aTimer;
        private IDisplayManager manager;
        public KomadoShepherdService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            this.manager = Manager.MakeDisplayManager();
            // The interval is in milliseconds, so 2000 gives one tick every two seconds.
            aTimer = new System.Timers.Timer(2000);
            // Version 5.1 passes, but 6.0 fails the major check, so no handler is attached.
            if (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor <= 1)
            {
                // Hook up our event handler.
                aTimer.Elapsed += new ElapsedEventHandler(aTimer_Elapsed);
                // Have the timer fire repeated events (true is the default)
                aTimer.Enabled = true;
                EventLog.WriteEntry("Start on Windows XP", EventLogEntryType.Information);
            }
            else
            {
                EventLog.WriteEntry("Start on Vista latter", EventLogEntryType.Information);
            }
        }
        protected override void OnStop()
        {
            aTimer.Enabled = false;
            aTimer.Dispose();
        }

        private IList<Display> EnumerateDisplays()
        {
            return this.manager.EnumerateDisplayInfo();
        }

        // the watchdog timer!
        private void aTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Only ApplicationException is caught and logged as a warning; any other exception
            // leaves the handler.
            try
            {
                IList<Display> displays = this.EnumerateDisplays();
                if (WatchDog.RescuePrimaryKomadoVideo(displays))
                {
                    EventLog.WriteEntry("Exclude komado video from primary display.", EventLogEntryType.Information);
                }
            }
            catch (System.ApplicationException f)
            {
                EventLog.WriteEntry(String.Format("Error! {0}", f.Message), EventLogEntryType.Warning);
            }
        }
    } // end of class.
} // end of namespace.
