/*
 * Runs the built updater from a download folder whose name has a space and checks the first start:
 * it copies itself into the install folder, deletes the downloaded exe, writes a desktop shortcut
 * to the launcher there and starts the installed copy.
 */
using System.IO;
using Xunit;

public class InstallTests
{
    [Fact]
    public void FirstStartInstallsRunsTheCopyWhichEndsWhenNoServerAnswers()
    {
        using (Session session = new Session())
        {
            string download = Directory.CreateDirectory(Path.Combine(session.Home, "my downloads")).FullName;
            string exe = Path.Combine(download, "StarboundLauncherUpdater.exe");
            File.Copy(Session.BuiltUpdater, exe);

            Assert.True(session.Updater(exe).WaitForExit(30000));
            Session.Answer("Failed Versioning");
            // No server was started, so the request fails through the proxy at port 1; after
            // Return on that box the installed copy ends, shown by pgrep finding nothing.
            Session.WaitFor(() => Session.Run("pgrep", "-f " + session.Install) != 0, "the installed copy ends");

            Assert.Equal(new FileInfo(Session.BuiltUpdater).Length,
                new FileInfo(session.InstallFile("StarboundLauncherUpdater.exe")).Length);
            Assert.False(File.Exists(exe));
            Assert.Contains("Fetching Update Information...", File.ReadAllText(session.InstallFile("StarboundLauncherUpdater.log")));
            string shortcut = File.ReadAllText(Path.Combine(session.Home, "Desktop/zalneNor Launcher.url"));
            Assert.Contains("[InternetShortcut]", shortcut);
            Assert.Contains("URL=file:///" + session.InstallFile("StarboundLauncher.exe"), shortcut);
        }
    }
}
