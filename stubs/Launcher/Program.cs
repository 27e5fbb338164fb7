// The phone's part on the stand-in host: launches the app's MainLauncher activity, prints the screen, and reads
// the user's actions from standard input, one a line: type <viewId> <text>, tap <viewId | dialog button text>,
// back, quit. The first argument is the data folder (kept between runs); toasts, dialogs, loading text and
// activity changes are printed as they happen.
using System;
using System.IO;
using System.Linq;
using Android.App;
using StandIn;

Device.Reset(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "transfers-mobile"));
var main = typeof(Transfers.MobileDroid.Resource).Assembly.GetTypes()
    .First(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
Device.Launch(main);
Console.WriteLine(Device.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3);
    try
    {
        switch (parts[0])
        {
            case "type" when parts.Length > 1:
                Device.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                break;
            case "tap" when parts.Length > 1:
                Device.Tap(line.Trim().Substring(4).Trim());
                break;
            case "back":
                Device.Back();
                break;
            case "quit":
                return;
            default:
                Console.WriteLine("Actions: type <viewId> <text>, tap <viewId | dialog button text>, back, quit");
                continue;
        }
    }
    catch (ArgumentException e)
    {
        Console.WriteLine(e.Message);
        continue;
    }
    Console.WriteLine(Device.Screen());
}
