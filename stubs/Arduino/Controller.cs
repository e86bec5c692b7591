// Stand-in for the Arduino sword controller (nunchuck, gyroscope, five vibration motors, health LEDs):
// a pseudo-terminal linked as the game's COM port, speaking ArduinoHandler's serial protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Arduino
{
    public class Controller
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern nint read(int fd, byte[] buffer, nint count);
        [DllImport("libc", SetLastError = true)] static extern nint write(int fd, byte[] buffer, nint count);

        const int O_RDWR = 2, O_NOCTTY = 0x100;

        readonly int master;
        readonly List<(int count, string reply)> replies = new List<(int, string)>();
        int replyLine, repliesGiven;

        public readonly List<string> Received = new List<string>(); //Each command received, as printed

        // link: the port's name in the current folder (COM4); replyLines: "COUNT REPLY", each REPLY answering the next COUNT 'A' requests
        public Controller(string link, IEnumerable<string> replyLines)
        {
            foreach (string line in replyLines)
            {
                string[] parts = line.Trim().Split(' ', 2);
                if (parts.Length == 2)
                {
                    replies.Add((int.Parse(parts[0]), parts[1]));
                }
            }

            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                throw new IOException("No pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            }
            File.Delete(link);
            File.CreateSymbolicLink(link, Marshal.PtrToStringAnsi(ptsname(master)));

            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                char command = (char)Read(1)[0];
                switch (command)
                {
                    case 'M': //Motor speeds
                    case 'L': //Led mask, health point 9, health point 10
                        Print(command + " " + string.Join(" ", Read(command == 'M' ? 5 : 3)));
                        break;
                    case 'A': //Input request
                        Print("A");
                        byte[] answer = System.Text.Encoding.ASCII.GetBytes(NextReply());
                        write(master, answer, answer.Length);
                        break;
                    case 'D': //Player dead
                    case 'K': //Monster killed
                    case 'Z': //Player hurt
                        Print(command.ToString());
                        break;
                    default:
                        Print("? " + (int)command);
                        break;
                }
            }
        }

        string NextReply()
        {
            int line = replyLine;
            var (count, reply) = replies[line];
            if (++repliesGiven >= count && replyLine < replies.Count - 1) //The last line repeats
            {
                replyLine++;
                repliesGiven = 0;
            }
            if (reply == "S") //Restart button, then the next reading
            {
                return "S\r\n" + replies[Math.Min(line + 1, replies.Count - 1)].reply + "\r\n";
            }
            return reply + "\r\n";
        }

        byte[] Read(int count)
        {
            byte[] data = new byte[count];
            int got = 0;
            while (got < count)
            {
                byte[] one = new byte[count - got];
                nint n = read(master, one, one.Length);
                if (n <= 0) //EIO while the game has its end closed: wait for it to open again
                {
                    Thread.Sleep(10);
                    continue;
                }
                Array.Copy(one, 0, data, got, (int)n);
                got += (int)n;
            }
            return data;
        }

        void Print(string line)
        {
            lock (Received)
            {
                Received.Add(line);
            }
            Console.WriteLine(line);
        }
    }
}
