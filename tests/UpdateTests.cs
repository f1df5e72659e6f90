/*
 * Drives the installed updater against the update server script and answers its message boxes by
 * caption, covering up-to-date, declined, successful, already-downloaded, failed and cancelled
 * runs. Each test builds a Session with the installed version in its config, serves version 1.1,
 * starts the installed copy and expects it to exit within 30 seconds. Results are read from the
 * install folder, the updater's log and the requests the server printed.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

public class UpdateTests
{
    private static void AssertLauncherStarted(Session session)
    {
        // The launcher program writes this file in its working folder, so finding it in the
        // install folder shows the extracted launcher was started there.
        Session.WaitFor(() => File.Exists(session.InstallFile("StarboundLauncher.started")), "the launcher starts");
    }

    /// <summary>
    /// Installed 1.1 matches the served 1.1, so only 'Already Updated' shows; with 1.0 installed,
    /// Tab then Return picks the offer's second button. Neither path may request anything under
    /// /files/.
    /// </summary>
    [Theory]
    [InlineData("1.1", "Already Updated", "Return")]
    [InlineData("1.0", "Update Available. rv1.1", "Tab Return")]
    public void EndsWithNothingDownloadedWhenUpToDateOrDeclined(string installed, string caption, string keys)
    {
        using (Session session = new Session(installed))
        {
            session.Serve("1.1", session.Release());
            Process updater = session.Installed();
            Session.Answer(caption, keys);
            Assert.True(updater.WaitForExit(30000));
            Assert.False(File.Exists(session.InstallFile("update-1.1.zip")));
            Assert.DoesNotContain("/files/", session.Requests.ToString());
        }
    }

    [Fact]
    public void UpdateDownloadsExtractsLogsAndStartsTheLauncher()
    {
        using (Session session = new Session("1.0"))
        {
            session.Serve("1.1", session.Release());
            Process updater = session.Installed();
            Session.Answer("Update Available. rv1.1");
            Session.Answer("Update Successful");
            Assert.True(updater.WaitForExit(30000));
            AssertLauncherStarted(session);
            Assert.True(File.Exists(session.InstallFile("update-1.1.zip")));
            string log = File.ReadAllText(session.InstallFile("StarboundLauncherUpdater.log"));
            Assert.Contains("-- Loaded 'version' = '1.0'", log);
            Assert.Contains("Fetching Update Information...", log);
            // The log puts ' (Success)' on the line after each extracted path.
            Assert.Contains("- Extracting " + session.InstallFile("StarboundLauncher.exe") + "\n (Success)", log);
        }
    }

    [Theory]
    [InlineData("Tab Return", false)]
    [InlineData("Return", true)]
    public void AlreadyDownloadedFileIsExtractedOrDownloadedAgain(string keys, bool downloads)
    {
        using (Session session = new Session("1.0"))
        {
            string release = session.Release();
            // This zip holds the release without served.txt, which is added only to the served
            // folder, so served.txt after the update tells a fresh download from the kept file.
            ZipFile.CreateFromDirectory(release, session.InstallFile("update-1.1.zip"));
            File.WriteAllText(Path.Combine(release, "served.txt"), "new");
            session.Serve("1.1", release);
            Process updater = session.Installed();
            Session.Answer("Update Available. rv1.1");
            Session.Answer("File Already Downloaded", keys);
            Session.Answer("Update Successful");
            Assert.True(updater.WaitForExit(30000));
            AssertLauncherStarted(session);
            Assert.Equal(downloads, File.Exists(session.InstallFile("served.txt")));
            Assert.Equal(downloads, session.Requests.ToString().Contains("/files/update-1.1.zip"));
        }
    }

    [Fact]
    public void LoadEndsARunningLauncher()
    {
        using (Session session = new Session("1.1"))
        {
            // A copy of sleep named StarboundLauncher runs for 600 seconds, so it has exited only
            // if the updater ended it.
            File.Copy("/bin/sleep", Path.Combine(session.Home, "StarboundLauncher"));
            Process launcher = session.Start(Path.Combine(session.Home, "StarboundLauncher"), "600", session.Home);
            session.Serve("1.1", session.Release());
            Process updater = session.Installed();
            Session.Answer("Already Updated");
            Assert.True(updater.WaitForExit(30000));
            Assert.True(launcher.HasExited);
        }
    }

    [Theory]
    [InlineData("missing.zip", "Failed Versioning")]
    [InlineData("not-a-zip.zip", "Extraction Failed")]
    public void FailedDownloadOrExtractionShowsItsMessageAndEnds(string file, string caption)
    {
        using (Session session = new Session("1.0"))
        {
            string release = Path.Combine(session.Home, file);
            if (file == "not-a-zip.zip")
                File.WriteAllText(release, "not a zip");
            session.Serve("1.1", release);
            Process updater = session.Installed();
            Session.Answer("Update Available. rv1.1");
            Session.Answer(caption);
            Assert.True(updater.WaitForExit(30000));
            // Neither failure may start the launcher.
            Assert.False(File.Exists(session.InstallFile("StarboundLauncher.started")));
        }
    }

    [Theory]
    [InlineData("Return", false)]
    [InlineData("Tab Return", true)]
    public void CancelDuringTheDownloadAsksThenStopsItOrLetsItFinish(string keys, bool finishes)
    {
        using (Session session = new Session("1.0"))
        {
            // The test relies on the 6 seconds passed to the server to keep the download running
            // while Cancel is clicked.
            session.Serve("1.1", session.Release(), 6);
            Process updater = session.Installed();
            Session.Answer("Update Available. rv1.1");
            // The name is a pattern, anchored so only a window named exactly Cancel matches.
            Session.Click("^Cancel$");
            Session.Answer("Confirm Cancel", keys);
            if (finishes)
                Session.Answer("Update Successful");
            Assert.True(updater.WaitForExit(30000));
            // Return on 'Confirm Cancel' stops the download before any launcher is extracted; Tab
            // Return lets it finish and extract.
            Assert.Equal(finishes, File.Exists(session.InstallFile("StarboundLauncher.exe")));
        }
    }
}
