using System;
using System.Linq;
using System.Windows.Forms;
using StarboundLauncher.Classes;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace StarboundLauncherUpdater
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Delete the old executable passed as argument
            if (args.Length > 0)
            {
                // Arguments are rejoined with single spaces so an unquoted path that contains
                // spaces, as the copy launched below may receive, becomes one path again.
                string argstring = "";
                foreach (string arg in args)
                    argstring = argstring + " " + arg;
                argstring = argstring.Trim();

                string this_loc = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // The executable never deletes itself, and only files whose names end with the
                // launcher or updater file name are removed.
                // The old instance may not have exited yet and still hold its file, so the delete
                // is tried again for a few seconds, and the file is left if it stays locked.
                if (!argstring.Equals(this_loc) && (argstring.EndsWith("zalneNor Launcher.exe") || argstring.EndsWith("StarboundLauncherUpdater.exe")))
                    for (int tries = 0; tries < 20 && File.Exists(argstring); tries++)
                    {
                        try { File.Delete(argstring); }
                        catch (IOException) { System.Threading.Thread.Sleep(250); }
                        catch (UnauthorizedAccessException) { System.Threading.Thread.Sleep(250); }
                    }
            }

            // Validate we're running from the install directory
            if (!ValidateLocation())
            {
                // The copy in the install folder has already been started, so this instance just
                // ends.
                Application.Exit();
                return;
            }

            FileStream ostrm;
            StreamWriter writer;
            // The path is relative, so the log lands in the working directory, which is the
            // install folder when the copy is launched below.
            ostrm = new FileStream("StarboundLauncherUpdater.log", FileMode.Create);
            writer = new StreamWriter(ostrm);
            writer.AutoFlush = true;
            // Both standard output and error go to the file; AutoFlush keeps lines written even if
            // the process ends abruptly.
            Console.SetOut(writer);
            Console.SetError(writer);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormUpdater());
        }

        /// <summary>
        /// Returns true if running from the install folder.
        /// Otherwise copies itself there, creates a desktop shortcut, launches the copy and returns false.
        /// </summary>
        /// <returns></returns>
        static bool ValidateLocation()
        {
            // Load location
            string exe_loc = Assembly.GetExecutingAssembly().Location;
            string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The folder is created before the check so that the copy below has a target.
            string install_dir = Path.Combine(LocalAppData, "StarboundLauncher");
            string my_dir = Path.GetDirectoryName(exe_loc);
            if (!Directory.Exists(install_dir))
                Directory.CreateDirectory(install_dir);

            // Path.Combine uses the platform's separator, so the folder is written as the running
            // copy's folder is.
            if (install_dir.Equals(my_dir))
                return true;

            // Copy to install location
            File.Copy(exe_loc, install_dir + "/StarboundLauncherUpdater.exe", true);

            // Create Shortcut
            string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            using (StreamWriter writer = new StreamWriter(Desktop + "\\zalneNor Launcher.url"))
            {
                string lnk = install_dir + "/StarboundLauncher.exe";
                writer.WriteLine("[InternetShortcut]");
                // The .url shortcut points at the launcher executable in the install folder, not
                // at this updater.
                writer.WriteLine("URL=file:///" + lnk);
                writer.WriteLine("IconIndex=0");
                string icon = lnk.Replace('\\', '/');
                writer.WriteLine("IconFile=" + icon);
                writer.Flush();
            }

            // Self Execute
            Process p = new Process();
            // The current location is passed as the argument so the new instance deletes this file
            // once it starts.
            p.StartInfo = new ProcessStartInfo(install_dir + "/StarboundLauncherUpdater.exe", exe_loc);
            p.StartInfo.WorkingDirectory = install_dir;
            p.Start();

            return false;
        }
    }
}
