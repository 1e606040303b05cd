/*
 * Hands the system settings profile to DateTimeEx and TimeZoneEx, then runs MainForm until
 * Application.Exit.
 */
using System;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Core.Settings;
using SelreFen.IO.Profile;

namespace App.ScreenSaver
{
    static class Program
    {
        // The main entry point for the application.
        [MTAThread]
        static void Main()
        {
            // Must come before MainForm, whose constructor already formats the clock through
            // DateTimeEx.
            DateTimeEx.Profile = SystemSettings.Profile;
            TimeZoneEx.Initialize(SystemSettings.Profile, true);
           
            Application.Run(new MainForm());
        }
    }
}
