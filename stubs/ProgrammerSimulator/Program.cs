// Stand-in for the programmer device (not a real device): starts the simulator from the command
// line and feeds it the commands read from standard input.
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using Brilavel.EsuControl.Core;

namespace Brilavel.EsuControl.ProgrammerSimulator
{
    internal static class Program
    {
        private const string Usage =
            "usage: ProgrammerSimulator [--port N] [--type rvp700|swp50] [--battery N] [--charging] [--outlet none|<OutletType name>]\n" +
            "standard input, one command a line: outlet none|<OutletType name>, battery N";

        private static int Main(string[] args)
        {
            int port = 1234;
            ProgrammerType programmerType = ProgrammerType.Rvp700;
            int chargeOfBattery = 80;
            bool batteryCharging = false;
            OutletType outletType = OutletType.GalrerioRv700_14E;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--port":
                            port = ushort.Parse(Value(args, ref i), NumberStyles.None, CultureInfo.InvariantCulture);
                            break;

                        case "--type":
                            programmerType = ParseProgrammerType(Value(args, ref i));
                            break;

                        case "--battery":
                            chargeOfBattery = Simulator.ParseChargeOfBattery(Value(args, ref i));
                            break;

                        case "--charging":
                            batteryCharging = true;
                            break;

                        case "--outlet":
                            outletType = Simulator.ParseOutletType(Value(args, ref i));
                            break;

                        default:
                            throw new ArgumentException("Unknown option '" + args[i] + "'.");
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            using (Simulator simulator = new Simulator(port, programmerType, chargeOfBattery, batteryCharging, outletType))
            {
                try
                {
                    simulator.Start();
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("Cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                    return 1;
                }
                Console.WriteLine("Programmer simulator ({0}, outlet {1}) listening on 127.0.0.1:{2}", programmerType, outletType, simulator.Port);

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    try
                    {
                        simulator.Execute(line);
                    }
                    catch (ArgumentException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }

                // Without standard input it keeps serving until killed.
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        private static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length)
                throw new ArgumentException("Option '" + args[i] + "' needs a value.");

            return args[++i];
        }

        private static ProgrammerType ParseProgrammerType(string name)
        {
            switch (name)
            {
                case "rvp700":
                    return ProgrammerType.Rvp700;

                case "swp50":
                    return ProgrammerType.Swp50;

                default:
                    throw new ArgumentException("Unknown programmer type '" + name + "'; use rvp700 or swp50.");
            }
        }
    }
}
