// Stand-in for com0com's hub4com.exe, the bridge from a COM port to a device over TCP: it records
// the bridge that it was asked for, each argument on its own line, on the console and appended to
// hub4com.log in its working folder. It opens no port and makes no connection.
using System;
using System.IO;

static class Hub4com
{
    static void Main(string[] args)
    {
        foreach (string arg in args)
            Console.WriteLine(arg);
        File.AppendAllLines("hub4com.log", args);
    }
}
