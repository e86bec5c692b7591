// Stand-in for the Arduino sword controller: dotnet run --project stubs/Arduino -- COM4 REPLIES_FILE
using System;
using System.IO;
using System.Threading;

namespace Arduino
{
    static class Program
    {
        static void Main(string[] args)
        {
            new Controller(args[0], File.ReadAllLines(args[1]));
            Console.WriteLine("Controller ready on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
