// The host program: starts the app on the stand-in phone, prints the screen, then reads one command
// a line from standard input (tap NAME, type NAME TEXT, pick NAME ITEM, back, menu, show, refresh,
// nav NAME URL, quit) and prints the screen after each once the app is idle.
using System.Text;
using Selridex.MobileApp.Host;

Console.OutputEncoding = Encoding.UTF8;
Console.InputEncoding = Encoding.UTF8;
var host = PhoneHost.Start();
Console.WriteLine(host.Show());
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    if (line == "quit") break;
    Console.WriteLine();
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    Console.WriteLine(host.Run(line));
}
