// The phone: starts the app as Android does, shows its screen as text after each action, and reads
// touch from standard input, one action a line (see README.md).
using System.Text;
using Phone;

Console.OutputEncoding = Encoding.UTF8;
Console.InputEncoding = Encoding.UTF8;
var screen = Phone.Device.Start();
Console.WriteLine(screen.Render());
while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (line.Length == 0)
        continue;
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    if (line == "quit")
        break;
    try
    {
        if (screen.Do(line) is { } note)
            Console.WriteLine(note);
    }
    catch (PhoneException e)
    {
        Console.WriteLine("?? " + e.Message);
    }
    Console.WriteLine();
    Console.WriteLine(screen.Render());
}
