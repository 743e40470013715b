/*
 * Talks to the device process through two paths named by environment variables: lines written to
 * the control path command it, and its log file reports what it did. Plug pairs a send with a wait
 * on that log, and Until is the polling loop shared by all the tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// Drives the stand-in joystick device (stubs/fake-gamepad) that the test run is started under.
internal static class StandInDevice
{
    private static string Control
    {
        get
        {
            string path = Environment.GetEnvironmentVariable("FAKE_GAMEPAD_CONTROL");
            // Fails with a hint instead of returning a null path when the variable is unset.
            Assert.False(string.IsNullOrEmpty(path), "run the tests under stubs/fake-gamepad/run");
            return path;
        }
    }

    public static string[] Log()
    {
        return File.ReadAllLines(Environment.GetEnvironmentVariable("FAKE_GAMEPAD_LOG"));
    }

    public static void Send(string line)
    {
        // The control path is opened afresh for every line and closed again after it.
        using var fifo = new FileStream(Control, FileMode.Open, FileAccess.Write);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(line + "\n");
        fifo.Write(bytes, 0, bytes.Length);
    }

    // Sends an add or remove and waits until the device has processed it.
    public static void Plug(string line)
    {
        // Only log lines written after this point count, so an earlier line for the same node
        // cannot satisfy the wait.
        int before = Log().Length;
        Send(line);
        string[] words = line.Split(' ');
        // Waits for a new log line that starts with the command and the node name, for example
        // "remove plugsix ".
        Until(() => Log().Skip(before).Any(l => l.StartsWith(words[0] + " " + words[1] + " ")), "the stand-in to " + line);
    }

    public static void Until(Func<bool> condition, string what, Action frame = null, double seconds = 5)
    {
        var clock = Stopwatch.StartNew();
        // The condition is checked before the timeout, so a condition that is already true returns
        // at once; otherwise frame runs about every 16 ms until the condition holds or the seconds
        // run out.
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
            frame?.Invoke();
            Thread.Sleep(16);
        }
    }
}
