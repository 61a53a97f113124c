/*
 * Stand-in for a sound level meter: the TCP meter that the Nor150 driver talks to. It listens on
 * 127.0.0.1:<port> and serves each connection on its own thread; every command is one ASCII line
 * and gets at most one reply line (CR LF), computed from the tone:
 *   ID                  the session number: 1 for the first connection, then counting up
 *   init;<n>            OK
 *   Loadsetup<...>      OK
 *   FS                  @@@@ (status fine)
 *   LZFSPL, LCFSPL      broadband level, Z or C weighted
 *   LFFSPL <code>       level of the third-octave band <code> (without a code: the tone's band)
 *   LFFspl              band levels for codes 13 (20 Hz) to 43 (20 kHz), comma separated
 *   L{Z|C|F}{i|f}spl    the running query while recording: Z or C broadband, F the tone's band;
 *                       the time constant changes nothing for a steady tone
 *   setsensitivity=<x>  OK; the value is logged, not applied
 * Any other line (the setup's command lists go through SendCommand, which reads no reply) is
 * logged and gets no reply. A command repeating the one before is not logged again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace BralaZo.Stubs.MeterStandIn;

public sealed class TcpMeter
{
    private static readonly Regex LevelQuery = new Regex(@"^L([ZCF])FSPL(?: (\d+))?$");
    private static readonly Regex RunningQuery = new Regex("^L([ZCF])[if]spl$");

    private readonly Tone _tone;
    private int _lastSession;

    public TcpMeter(Tone tone)
    {
        _tone = tone;
    }

    public void Run(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Program.Log($"TCP meter on 127.0.0.1:{port}, {_tone}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            var session = Interlocked.Increment(ref _lastSession);
            new Thread(() => Serve(client, session)) { IsBackground = true }.Start();
        }
    }

    private void Serve(TcpClient client, int session)
    {
        Program.Log($"session {session}: connected");
        try
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                string line, previous = null;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    var reply = Answer(line, session);
                    if (line != previous)
                        Program.Log($"session {session}: {line} -> {reply ?? "(no reply)"}");
                    previous = line;
                    if (reply != null)
                        writer.WriteLine(reply);
                }
            }
        }
        catch (IOException)
        {
        }

        Program.Log($"session {session}: closed");
    }

    private string Answer(string command, int session)
    {
        if (command == "ID")
            return session.ToString();
        if (command.StartsWith("init;") || command.StartsWith("Loadsetup<"))
            return "OK";
        if (command == "FS")
            return "@@@@";
        if (command.StartsWith("setsensitivity="))
            return "OK";
        if (command == "LFFspl")
        {
            var codes = Enumerable.Range(Tone.FirstBandCode, Tone.LastBandCode - Tone.FirstBandCode + 1);
            return string.Join(",", codes.Select(c => Tone.Reading(_tone.BandLevel(c))));
        }

        var match = LevelQuery.Match(command);
        if (!match.Success)
            match = RunningQuery.Match(command);
        if (!match.Success)
            return null;

        var level = match.Groups[1].Value switch
        {
            "Z" => _tone.BroadbandLevel(cWeighted: false),
            "C" => _tone.BroadbandLevel(cWeighted: true),
            _   => _tone.BandLevel(match.Groups.Count > 2 && match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : _tone.Code)
        };
        return Tone.Reading(level);
    }
}
