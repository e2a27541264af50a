/*
 * Runs the KomadoFace executable as a child process under mono and reads its output line by line,
 * waiting at most 30 seconds per line. One test checks that the remoting object it serves has no
 * lease. The other checks that a second launch exits with code 0 and passes a wakeup order to the
 * instance already running, which then ends when its input is closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Quasalia.Komado.Tests
{
    public class FaceTests
    {
        static Process Start()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KomadoFace.exe");
            // The path is quoted so mono gets it as one argument even if the base directory has
            // spaces. Input and output are redirected because the test talks to the process
            // through them.
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            });
        }

        static string Line(Process p)
        {
            Task<string> line = p.StandardOutput.ReadLineAsync();
            Assert.True(line.Wait(30000), "no line from KomadoFace");
            return line.Result;
        }

        [Fact]
        public void TheServedOrderObjectDoesNotExpire()
        {
            var marshal = (MarshalByRefObject)Activator.CreateInstance(Type.GetType("Quasalia.Komado.KomadoFace.CommandMarshal, KomadoFace"));
            Assert.Null(marshal.InitializeLifetimeService());
        }

        [Fact]
        public void SecondStartWakesTheRunningOne()
        {
            using (var first = Start())
            {
                try
                {
                    Assert.Equal("KomadoFace is running; close its input to end it.", Line(first));
                    using (var second = Start())
                    {
                        Assert.True(second.WaitForExit(30000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    // The wakeup from the second launch appears as a new line on the first
                    // instance's output.
                    Assert.Equal("Order: Wakeup", Line(first));
                    first.StandardInput.Close();
                    Assert.True(first.WaitForExit(30000));
                }
                finally
                {
                    if (!first.HasExited) { first.Kill(); }
                }
            }
        }
    }
}
