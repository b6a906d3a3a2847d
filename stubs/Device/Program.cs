// The phone's part (stand-in for a real device): starts the app's MainLauncher activity on the
// Android stand-in's device and runs the commands of DESIGN.md, one a line, from standard input.
// Options: --data DIR (shared preferences, device id, media), --size WIDTHxHEIGHT, --density D, --network down.
using System;
using System.Globalization;
using System.Reflection;

namespace FindTheCat.DeviceProgram
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": Android.Device.DataDir = args[i + 1]; break;
                    case "--density": Android.Device.Density = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--network": Android.Device.NetworkUp = args[i + 1] != "down"; break;
                    case "--size":
                        var size = args[i + 1].Split('x');
                        Android.Device.ScreenWidth = int.Parse(size[0]);
                        Android.Device.ScreenHeight = int.Parse(size[1]);
                        break;
                }
            }
            Android.Device.Echo = true;
            Console.WriteLine("[device] data folder " + Android.Device.DataDir);
            Android.Device.Start(Assembly.Load("FindTheCat.Droid"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    var output = Android.Device.Execute(line);
                    if (output.Length > 0) Console.WriteLine(output.TrimEnd());
                    if (line.Trim() == "quit") break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("[device] " + e.GetBaseException().Message);
                }
            }
            Android.Device.Quit();
        }
    }
}
