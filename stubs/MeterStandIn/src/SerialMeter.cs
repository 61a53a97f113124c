/*
 * Stand-in for a sound level meter: the serial meter that SerialSoundLevelMeter talks to, on
 * standard input and output with CR LF lines (socat connects these to a pty). Only the commands
 * the driver reads a reply to get one, computed from the tone:
 *   SO                  3,5,7 (options: 3 is required, 5 gives the period value codes, 7 speech)
 *   FS                  @@@@ (status fine)
 *   MS                  R while running, @ when stopped
 *   TS<code>            one reading: code 45 broadband (Z after SN1, C after SN0; Z at start),
 *                       any other code that third-octave band
 *   BS<first>,<n>       n readings, bands first to first + n - 1
 *   UG                  the number of stored period values: one per whole second of running
 *   UO<v>,<start>,<n>   n readings, stored values start to start + n - 1: the broadband level of
 *                       the weighting in force, whatever the value code v (the tone is steady);
 *                       "-" (no data) for a value not stored yet
 * Without a reply: ST starts running (and empties the store), SP stops it, SN0 / SN1 choose C / Z,
 * CS<x> sets the sensitivity (logged, not applied); everything else (TC, XC, S0, M0, H1, US1,
 * UM0, UH0, UR.., the setup's command lists) is logged and ignored. A command repeating the one
 * before is not logged again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BralaZo.Stubs.MeterStandIn;

public sealed class SerialMeter
{
    private static readonly Regex Query = new Regex(@"^(TS|BS|UO)(\d{1,4}(?:,\d{1,4})*)$");

    private readonly Tone _tone;
    private bool _cWeighted;
    private DateTime? _runningSince;
    private int _stored;

    public SerialMeter(Tone tone)
    {
        _tone = tone;
    }

    public void Run(Stream input, Stream output)
    {
        Program.Log($"serial meter on standard input and output, {_tone}");
        var reader = new StreamReader(input, Encoding.ASCII);
        var writer = new StreamWriter(output, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        string line, previous = null;
        while ((line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            var replies = Answer(line);
            if (line != previous)
                Program.Log($"{line} -> {(replies.Length > 0 ? string.Join(" ", replies) : "(no reply)")}");
            previous = line;
            foreach (var reply in replies)
                writer.WriteLine(reply);
        }
    }

    private string[] Answer(string command)
    {
        var none = new string[0];
        switch (command)
        {
            case "SO":
                return new[] { "3,5,7" };
            case "FS":
                return new[] { "@@@@" };
            case "MS":
                return new[] { _runningSince.HasValue ? "R" : "@" };
            case "UG":
                return new[] { Stored().ToString() };
            case "ST":
                _runningSince = DateTime.Now;
                return none;
            case "SP":
                _stored = Stored();
                _runningSince = null;
                return none;
            case "SN0":
            case "SN1":
                _cWeighted = command == "SN0";
                return none;
        }

        var match = Query.Match(command);
        if (!match.Success)
            return none;
        var numbers = match.Groups[2].Value.Split(',').Select(int.Parse).ToArray();
        switch (match.Groups[1].Value)
        {
            case "TS" when numbers.Length == 1:
                return new[] { Tone.Reading(numbers[0] == 45 ? _tone.BroadbandLevel(_cWeighted) : _tone.BandLevel(numbers[0])) };
            case "BS" when numbers.Length == 2:
                return Enumerable.Range(numbers[0], numbers[1]).Select(c => Tone.Reading(_tone.BandLevel(c))).ToArray();
            case "UO" when numbers.Length == 3:
                var stored = Stored();
                return Enumerable.Range(numbers[1], numbers[2])
                                 .Select(i => i < stored ? Tone.Reading(_tone.BroadbandLevel(_cWeighted)) : "-")
                                 .ToArray();
            default:
                return none;
        }
    }

    /// <summary>
    /// While running, one value per whole second since ST; after SP, the count it stopped at.
    /// </summary>
    private int Stored()
    {
        return _runningSince.HasValue ? (int)(DateTime.Now - _runningSince.Value).TotalSeconds : _stored;
    }
}
