/*
 * Stand-in for a sound level meter (a plain simulation, no device): simulates one steady tone
 * (Tone.cs) and answers one of the two meter protocols that BralaZo's drivers speak.
 *   mono MeterStandIn.exe tcp <port> [frequency Hz] [level dB] [distortion %]
 *       TCP meter for the Nor150 driver on 127.0.0.1:<port> (TcpMeter.cs).
 *   mono MeterStandIn.exe serial [frequency Hz] [level dB] [distortion %]
 *       serial meter for SerialSoundLevelMeter on standard input and output (SerialMeter.cs);
 *       socat puts it on a pty:
 *       socat pty,link=/tmp/bralazo-meter,raw,echo=0 EXEC:"mono MeterStandIn.exe serial"
 * Defaults: 1000 Hz, 70 dB, 1 %. Commands received are logged to standard error.
 */
using System;
using System.Globalization;

namespace BralaZo.Stubs.MeterStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        var mode = args.Length > 0 ? args[0] : "";
        var first = mode == "tcp" ? 2 : 1;
        if ((mode != "tcp" && mode != "serial") || (mode == "tcp" && args.Length < 2) || args.Length > first + 3)
        {
            Console.Error.WriteLine("usage: MeterStandIn.exe tcp <port> [frequency Hz] [level dB] [distortion %]");
            Console.Error.WriteLine("       MeterStandIn.exe serial [frequency Hz] [level dB] [distortion %]");
            return 2;
        }

        double Argument(int index, double defaultValue) =>
            args.Length > first + index ? double.Parse(args[first + index], CultureInfo.InvariantCulture) : defaultValue;

        var tone = new Tone(Argument(0, 1000), Argument(1, 70), Argument(2, 1));
        if (mode == "tcp")
            new TcpMeter(tone).Run(int.Parse(args[1], CultureInfo.InvariantCulture));
        else
            new SerialMeter(tone).Run(Console.OpenStandardInput(), Console.OpenStandardOutput());
        return 0;
    }

    public static void Log(string message)
    {
        Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + message);
    }
}
