// Starts the app on the stand-in phone and reads the user's commands from standard input.
using System;
using System.IO;

namespace Phone
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "phone");
            string appUrl = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--appurl") appUrl = args[i + 1];
            }
            var phone = new PhoneHost(data, appUrl);
            Console.WriteLine(phone.Start());
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                Console.WriteLine(phone.Execute(line));
            }
            phone.App?.SendSleep();
            phone.Stop();
            return 0;
        }
    }
}
