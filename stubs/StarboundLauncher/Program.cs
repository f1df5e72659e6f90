// Stand-in for the launcher program, which is not here: the updater's last step starts
// StarboundLauncher.exe from the extracted files, and this one only marks in its working folder
// that it was started.
using System;
using System.IO;

static class Program
{
    static void Main()
    {
        File.AppendAllText("StarboundLauncher.started", DateTime.Now + Environment.NewLine);
    }
}
