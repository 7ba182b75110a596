// Stand-in for the phone: the console loop. Starts the app, prints the screen, then reads one command a line from stdin
// and prints the screen once the app is idle again. What comes on top meanwhile by the app's own doing (a page, a
// popup, a dialog) is printed once the app is idle; screens it leaves before they were printed are printed as it leaves them.
using System;
using System.Threading;

namespace Device
{
    public static class Program
    {
        public static int Main()
        {
            var gate = new object();
            var phone = new Phone();
            phone.Passed += Console.WriteLine;
            int seen;
            lock (gate)
            {
                Console.WriteLine(phone.Launch());
                seen = phone.Changes;
            }
            new Thread(() =>
            {
                while (!phone.Closed)
                {
                    Thread.Sleep(200);
                    lock (gate)
                    {
                        if (phone.Changes != seen && !phone.Closed && phone.WaitIdle())
                        {
                            seen = phone.Changes;
                            Console.WriteLine(phone.Render());
                        }
                    }
                }
            }) { IsBackground = true }.Start();
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                lock (gate)
                {
                    var output = phone.Execute(line);
                    seen = phone.Changes;
                    if (output != null)
                    {
                        Console.WriteLine(output);
                    }
                }
            }
            if (!phone.Closed)
            {
                phone.Quit();
            }
            return 0;
        }
    }
}
