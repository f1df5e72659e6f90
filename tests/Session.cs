using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// Runs the built updater under Mono as a user does: HOME at a temporary folder, MONO_IOMAP=all,
// http_proxy at the update server stand-in, and each message box answered by its caption.
public sealed class Session : IDisposable
{
    public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    public static readonly string Repo = Path.GetFullPath(Path.Combine(Bin, "../../../.."));
    public static readonly string BuiltUpdater = Path.Combine(Bin, "StarboundLauncherUpdater.exe");
    public readonly string Home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    public readonly string Install;
    public readonly StringBuilder Requests = new StringBuilder();
    // Nothing listens on port 1, so with no server started the updater's requests fail.
    private string proxy = "http://127.0.0.1:1";

    public Session(string installedVersion = null)
    {
        Install = Path.Combine(Home, ".local/share/StarboundLauncher");
        Directory.CreateDirectory(Path.Combine(Home, "Desktop"));
        Directory.CreateDirectory(Install);
        if (installedVersion != null)
            File.WriteAllText(Path.Combine(Install, "privotor.config"), "version = " + installedVersion + "\n");
    }

    // Starts the server stand-in with a release: a folder of files, or one file.
    public void Serve(string version, string release, int seconds = 0)
    {
        Process server = Start("python3", $"\"{Repo}/stubs/update_server.py\" 0 {version} \"{release}\" {seconds}", Repo);
        proxy = "http://127.0.0.1:" + server.StandardOutput.ReadLine();
        server.ErrorDataReceived += (s, e) => { lock (Requests) Requests.Append(e.Data + "\n"); };
        server.BeginErrorReadLine();
    }

    // A release folder that holds the launcher stand-in.
    public string Release()
    {
        string release = Directory.CreateDirectory(Path.Combine(Home, "release")).FullName;
        File.Copy(Path.Combine(Bin, "StarboundLauncher.exe"), Path.Combine(release, "StarboundLauncher.exe"));
        return release;
    }

    public string InstallFile(string name) => Path.Combine(Install, name);

    // Starts the exe from its own folder, as the first start starts the installed copy.
    public Process Updater(string exe) => Start("mono", "\"" + exe + "\"", Path.GetDirectoryName(exe));

    public Process Installed()
    {
        File.Copy(BuiltUpdater, InstallFile("StarboundLauncherUpdater.exe"));
        return Updater(InstallFile("StarboundLauncherUpdater.exe"));
    }

    public Process Start(string file, string args, string folder)
    {
        ProcessStartInfo info = new ProcessStartInfo(file, args)
        {
            WorkingDirectory = folder,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.EnvironmentVariables["HOME"] = Home;
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables["http_proxy"] = proxy;
        return Process.Start(info);
    }

    // Waits for the box with this caption and presses keys in it: Return for the first button.
    public static void Answer(string caption, string keys = "Return")
    {
        // A search fails at once when a window closes under it, so it is repeated.
        Func<bool> shown = () => Run("xdotool", "search --name \"" + caption + "\"") == 0;
        WaitFor(shown, "no box " + caption);
        Thread.Sleep(500);
        Run("xdotool", "key " + keys);
        WaitFor(() => !shown(), "box stays " + caption);
    }

    // Clicks the control whose window has this name, as a user clicks the Cancel button.
    public static void Click(string name)
    {
        Run("xdotool", "search --name \"" + name + "\" mousemove --window %1 10 10 click 1");
    }

    public static int Run(string file, string args)
    {
        using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }
    }

    public static void WaitFor(Func<bool> done, string what)
    {
        for (int i = 0; i < 600 && !done(); i++)
            Thread.Sleep(100);
        Assert.True(done(), what);
    }

    public void Dispose()
    {
        // Every process a test starts names a path in its home.
        Run("pkill", "-f " + Home);
        Directory.Delete(Home, true);
    }
}
