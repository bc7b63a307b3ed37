/*
 * Runs the AirConsoleConnect form as the application's window until it closes.
 */
using System;
using System.Windows.Forms;

namespace AirConsoleConnect
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new AirConsoleConnect());
        }
    }
}
