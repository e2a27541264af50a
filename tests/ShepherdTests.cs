/*
 * Runs the shepherd service in process with its Mono event log sent to files and checks what it
 * logs and how its timer handler treats displays. A subclass exposes the protected start and stop
 * hooks and calls the private timer handler directly, so each tick runs at once. With the Komado
 * video made primary, one tick must hand the primary role to another monitor and log once, and a
 * second tick must change and log nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using DisplayDevices;
using Quasalia.Komado.KomadoCore;
using Quasalia.Komado.KomadoShepherd;
using Quasalia.Komado.NativeBridge;
using Xunit;

namespace Quasalia.Komado.Tests
{
    public class ShepherdTests
    {
        // Under Mono the event log is written to files under this folder.
        static readonly string LogDir = Path.Combine(Path.GetTempPath(), "komado-eventlog-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        class Service : KomadoShepherdService
        {
            public void RunOnStart() { OnStart(new string[0]); }
            public void RunOnStop() { OnStop(); }
            public void Tick()
            {
                // The handler is found by name with NonPublic binding and called with a null
                // sender and null event arguments. Renaming it breaks this call at run time rather
                // than at compile time.
                typeof(KomadoShepherdService).GetMethod("aTimer_Elapsed", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(this, new object[] { null, null });
            }
        }

        static Service Started()
        {
            // The variable is set before the service is created and started, so the entries it
            // writes land under LogDir.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + LogDir);
            var service = new Service();
            service.RunOnStart();
            return service;
        }

        static int Logged(string text)
        {
            if (!Directory.Exists(LogDir)) { return 0; }
            // Counts the files whose text contains the phrase, not how often it occurs. The tests
            // compare this count before and after an action.
            return Directory.GetFiles(LogDir, "*", SearchOption.AllDirectories).Count(f => File.ReadAllText(f).Contains(text));
        }

        [Fact]
        public void StartsLoggingItAndStops()
        {
            int before = Logged("Start on Vista latter");
            var service = Started();
            service.RunOnStop();
            Assert.Equal(before + 1, Logged("Start on Vista latter"));
        }

        [Fact]
        public void TickTakesThePrimaryBackFromTheKomadoVideo()
        {
            var manager = Manager.MakeDisplayManager();
            Assert.True(manager.AttachKomadoVideo());
            var service = Started();
            try
            {
                Assert.True(DisplayHost.SetPrimary(manager.Displays.Single(d => d.IsKomadoVideo).Name));
                Assert.True(manager.EnumerateDisplayInfo().Single(d => d.IsKomadoVideo).IsPrimary);
                int before = Logged("Exclude komado video from primary display.");

                service.Tick();
                var monitor = manager.EnumerateDisplayInfo().Single(d => d.IsPrimary);
                Assert.False(monitor.IsKomadoVideo);
                Assert.Equal(Point.Empty, monitor.Current.Location);
                Assert.Equal(new Point(1920, 0), manager.Displays.Single(d => d.IsKomadoVideo).Current.Location);
                Assert.Equal(before + 1, Logged("Exclude komado video from primary display."));

                service.Tick();
                Assert.Equal(monitor.Current, manager.EnumerateDisplayInfo().Single(d => d.IsPrimary).Current);
                Assert.Equal(before + 1, Logged("Exclude komado video from primary display."));
            }
            finally
            {
                service.RunOnStop();
                manager.DetachKomadoVideo();
            }
        }

        [Fact]
        public void WatchDogLeavesOtherLayoutsAlone()
        {
            // Builds an 800 by 600 display at the origin with no listed resolutions; only the
            // primary and Komado video flags vary between cases.
            Display D(string name, bool primary, bool komado) =>
                new Display(name, primary, komado, new AttachedRectangle(Point.Empty, new Resolution(new Size(800, 600))), new List<Resolution>());
            // Returns false when a normal monitor is already primary, when the Komado video is the
            // only display, and when there are no displays.
            Assert.False(WatchDog.RescuePrimaryKomadoVideo(new List<Display> { D("a", true, false), D("b", false, true) }));
            Assert.False(WatchDog.RescuePrimaryKomadoVideo(new List<Display> { D("b", true, true) }));
            Assert.False(WatchDog.RescuePrimaryKomadoVideo(new List<Display>()));
        }
    }
}
