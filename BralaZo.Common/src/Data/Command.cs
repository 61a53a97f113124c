/*
 * Defines an instrument command made of command text, an optional value, a timeout and a crucial
 * flag; the serial form joins text and value.
 */
namespace BralaZo.Common.Data;

public interface ICommand
{
    string Command { get; set; }

    string Value { get; set; }

    int? Timeout { get; set; }

    bool IsCrucial { get; set; }

    string ToString();
}

public class SerialCommand : ICommand
{
    public string Command { get; set; }
    public string Value { get; set; }
    public int? Timeout { get; set; }
    public bool IsCrucial { get; set; }
    public override string ToString()
    {
        var combinedCommand = Command;
        // No separator is inserted: Command "A" with Value "1" gives "A1".
        if (Value is not null)
            combinedCommand += Value;

        return combinedCommand;
    }
}
