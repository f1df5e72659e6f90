using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using StarboundLauncher;

namespace StarboundLauncherUpdater
{
    public partial class FormUpdater : Form
    {
        // Settings
        protected const string versionAPI = "http://launcher-updates.example/query/launcher/version.php";
        protected const bool forceDownload = false;
        // Variables
        protected WebClient client;
        /// <summary>
        /// Null until the version reply is parsed. Its file and download fields name the local zip
        /// and the address it is fetched from.
        /// </summary>
        protected VersionInformation versionInformation;
        /// <summary>
        /// Stays empty until LoadSettings runs. It is compared with the server's version as an
        /// exact string.
        /// </summary>
        protected string c_version = "";

        public FormUpdater()
        {
            InitializeComponent();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Routed through ExitApplication so a running download asks for confirmation first.
            ExitApplication();
        }

        private void FormUpdater_Load(object sender, EventArgs e)
        {
            // Load Settings
            LoadSettings();
            // Attempt to close the launcher
            try
            {
                // Every running process named StarboundLauncher is killed, so the extraction can
                // overwrite its files in this folder.
                Process[] p = Process.GetProcessesByName("StarboundLauncher");
                foreach (Process pr in p)
                {
                    pr.Kill();
                }
            }
            catch (Exception err)
            {
                // A failed kill only shows the message. The update check below still runs.
                MessageBox.Show(err.Message);
            }
            // Attempt to load and check for updates.
            FetchUpdates();
        }

        // Once the launcher is done downloading it, begin the extraction process.
        private void Client_FetchedUpdate(object sender, AsyncCompletedEventArgs e)
        {
            // The download has ended, so its client is released and exiting no longer asks to stop it.
            ((WebClient)sender).Dispose();
            client = null;
            if (e.Cancelled)
            {
                MessageBox.Show("Failed to get the version information. Exiting!", "Failed Versioning",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                ExitApplication();
            }
            else if (e.Error != null)
            {
                MessageBox.Show("Failed to get the version information. " + e.Error.Message, "Failed Versioning",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                ExitApplication();
            } else
            {
                string exe_dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // This is the same path DownloadUpdates saved the download to.
                UnpackUpdate(exe_dir + "/" + versionInformation.file);
            }
        }

        // Begin the download of the update once its received a response from the API
        private void Client_FetchedVersioning(object sender, DownloadStringCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            if (e.Cancelled)
            {
                MessageBox.Show("Failed to get the version information. Exiting!", "Failed Versioning",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                ExitApplication();
            }
            else if (e.Error != null)
            {
                MessageBox.Show("Failed to get the version information. " + e.Error.Message, "Failed Versioning",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                ExitApplication();
            }
            else {
                // Retrieve the String
                string returned = e.Result;
                // Deserialize the JSON and turn it into a new instance of VersionInformation
                versionInformation = SimpleJson.SimpleJson.DeserializeObject<VersionInformation>(returned);
                // Check if we're already up to date
                if (c_version.Equals(versionInformation.version))
                {
                    // Only an exact, case-sensitive match counts as current. An older server
                    // version or an empty local one still offers the update.
                    MessageBox.Show("You are up to date already!", "Already Updated", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ExitApplication();
                }
                else
                {
                    // Show a update is available message.
                    DialogResult result = MessageBox.Show("An update is available. Would you like to download and install it now?", "Update Available. rv" + versionInformation.version,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // Start the Download Process if we want to proceed otherwise close the updater
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Start the Download
                        DownloadUpdates();
                    } else
                    {
                        // Close the application
                        ExitApplication();
                    }
                }
            }
        }

        // Update the progress bar if the file is being downloaded
        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Control updates are queued onto the form's thread with BeginInvoke rather than run
            // directly in the handler.
            BeginInvoke(new MethodInvoker(delegate
            {
                double bytesIn = e.BytesReceived;
                double totalBytes = e.TotalBytesToReceive;
                // With a total of 4,194,304 and 3,407,872 received this is 81.25, shown as 81. An
                // unknown total comes through as -1, so the bar is moved only when the total is
                // positive.
                double percentage = (bytesIn / totalBytes) * 100.0;
                // Raw byte counts replace the placeholder text set in the designer.
                label_tally.Text = e.BytesReceived + "B / " + e.TotalBytesToReceive + "B";
                if (totalBytes > 0)
                {
                    // ProgressBar.Value throws outside Minimum..Maximum, so the percentage is
                    // capped in case more bytes arrive than announced.
                    progressbar.Value = Math.Min(progressbar.Maximum, (int)percentage);
                }
            }));
        }

        // Attempt to query the API to see if there are any updates available
        private void FetchUpdates()
        {
            Console.WriteLine("Fetching Update Information...");
            try
            {
                // Kept local rather than in the client field, so exiting during the version query
                // never asks for confirmation.
                WebClient client = new WebClient();
                client.DownloadProgressChanged += Client_DownloadProgressChanged;
                client.DownloadStringCompleted += Client_FetchedVersioning;
                // Only a failure to start the request is caught below. Network errors arrive later
                // through e.Error in Client_FetchedVersioning.
                client.DownloadStringAsync(new Uri(versionAPI + "?version=current"));
            } catch (WebException err)
            {
                // Webclient Error.
                Console.WriteLine("Webclient Error: " + err.Message);
                // Display a box if there was a issue.
                MessageBox.Show("Failed to fetch version information. Webclient Error! " + err.Message, "Webclient Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Close the Application
                ExitApplication();
            }
        }

        // Attempt to download updates and begin extraction
        private void DownloadUpdates()
        {
            // Make sure we have the version information
            if (versionInformation == null)
            {
                Console.WriteLine("No version information!");
            }
            else
            {
                Console.WriteLine("Downloading Updates");
                // Get the folder of this executable
                string exe_dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Attempt to execute a WebClient Request
                try
                {
                    // Check if the file exists then ask the client if they want to download a new copy
                    if (File.Exists(exe_dir + "/" + versionInformation.file))
                    {
                        Console.WriteLine("File already exists, asking client...");
                        DialogResult result = MessageBox.Show("Detected a already downloaded copy of this update. Would you like to download a new copy instead of extracting the already downloaded update? This file may be corrupted.", "File Already Downloaded",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        // Answering No extracts the existing file without downloading. Yes falls
                        // through and overwrites it.
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            UnpackUpdate(exe_dir + "/" + versionInformation.file);
                            return;
                        }
                    }
                    // Start the Download using the information retrieved via the API
                    client = new WebClient();
                    // Assigning the field makes ExitApplication ask before cancelling the
                    // download.
                    client.DownloadProgressChanged += Client_DownloadProgressChanged;
                    client.DownloadFileCompleted += Client_FetchedUpdate;
                    // The returned task is not awaited. Completion, errors and cancellation are
                    // handled through DownloadFileCompleted.
                    client.DownloadFileTaskAsync(new Uri(versionInformation.download), exe_dir + "/" + versionInformation.file);
                }
                catch (WebException err)
                {
                    // Webclient Error.
                    Console.WriteLine("Webclient Error: " + err.Message);
                    // Display a box if there was a issue.
                    MessageBox.Show("Failed to download update. Webclient Error! " + err.Message, "Webclient Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Close the Application
                    ExitApplication();
                }
            }
        }

        // Unpack the downloaded update and dump it into the folder
        private void UnpackUpdate(string file)
        {
            // Check if we have a file
            if (!File.Exists(file))
            {
                MessageBox.Show("Failed to extract the update. Could not find " + file + "!", "Extraction Failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Close the Application
                ExitApplication();
            }
            else
            {
                // Any exception here, including one from starting the launcher, ends in the
                // extraction failure message and exit.
                try
                {
                    Console.WriteLine("Unpacking File {0}", file);
                    // Get executable directory
                    string exe_dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // Open the zip file
                    using (ZipStorer zip = ZipStorer.Open(file, FileAccess.ReadWrite))
                    {
                        // Read the directory in the zip file
                        var central = zip.ReadCentralDir();
                        Console.WriteLine("Extracting Files");
                        // Names of the files that could not be written
                        string failed = "";
                        // Loop through the files in the zip file
                        foreach (ZipStorer.ZipFileEntry entry in central)
                        { 
                           // Folders inside the zip are dropped and every entry lands directly in
                           // this folder, so entries sharing a file name overwrite each other in
                           // archive order.
                           var name = exe_dir + "/" + Path.GetFileName(entry.FilenameInZip);
                           Console.WriteLine("- Extracting " + name);
                           // A failed entry is recorded and extraction goes on with the rest.
                           bool extracted = zip.ExtractFile(entry, name);
                           Console.Write(extracted ? " (Success)" : "( Failed)");
                           if (!extracted) failed += "\n" + name;
                        }
                        // Failures are reported only after every entry was tried, one name per
                        // line. The catch below then keeps the launcher from being restarted.
                        if (failed != "") throw new IOException("Could not write" + failed);
                    }
                    // Tell them the extraction was complete.
                    MessageBox.Show("Launcher Updated Succesfully", "Update Successful",
                        MessageBoxButtons.OK);

                    // Thats all we need it for so start the launcher
                    Process.Start(exe_dir + "/StarboundLauncher.exe");

                    // Close the Application
                    ExitApplication();
                } catch (Exception err)
                {
                    // Failed to do something.
                    MessageBox.Show("Failed to extract update! " + err.Message + "\n\n" + file, "Extraction Failed",
                        MessageBoxButtons.OK);
                    // Close the Application
                    ExitApplication();
                }
            }
        }

        // Load the config file for the launcher so we can retrieve the installed version number.
        private void LoadSettings()
        {
            // Fetch the installation directory
            string profile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/StarboundLauncher";
            // Start the configuration system
            string file = profile + "/privotor.config";
            // The installed version is read from the launcher's config in the local application
            // data folder.
            StarboundLauncher.Config loader = new StarboundLauncher.Config(file);
            // Load other settings
            loader.LoadConfig();
            // Grab the C version
            c_version = loader.GetString("version", "", false);
        }

        // Exit the Application
        private void ExitApplication()
        {
            // Ask the player if they wish to exit the process if the process is still underway.
            if (client != null)
            {
                // Any answer but Yes, Cancel included, returns and leaves the download and the
                // form running.
                DialogResult result = MessageBox.Show("Are you sure you wish to stop the updating process? This may lead to corrupted files!", "Confirm Cancel",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result != DialogResult.Yes) return;
                // Cancel the Client Request
                client.CancelAsync();
                // Dispose of the client
                client.Dispose();
            }
            Close();
            Application.Exit();
        }
    }
}
