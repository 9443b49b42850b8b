/*
 * Builds a launcher window for system tools. After a timed progress animation and a Yes/No
 * disclaimer, it fills labels with machine, user, OS and address details, then shows a page of
 * buttons that start system tools. Each page handler first empties the shared ToolPanel and resets
 * the status line, then adds buttons through AddApp or AddCommand. AddApp opens its target through
 * the shell, while AddCommand runs its text inside a cmd window that stays open. Declining the
 * disclaimer shuts the application down before any info or tools load.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp1
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Startup work is deferred to Loaded so it runs once the window and its named controls
            // exist, which keeps the progress animation visible.
            Loaded += MainWindow_Loaded;
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The disclaimer only appears after the animation finishes, because the await holds
            // the rest of this handler until then.
            await StartupLoad();

            if (!ShowDisclaimer())
            {
                // Shutdown does not stop this method by itself, so the return is needed to skip
                // loading the info labels and the tool buttons.
                Application.Current.Shutdown();
                return;
            }

            LoadSystemInfo();
            LoadSystemTools();
        }

        /// <summary>
        /// Steps the bar through 101 values, 0 to 100, with a 15 ms delay each, so the load takes
        /// at least about 1.5 seconds. Awaiting the delay keeps the UI thread free so each value is
        /// drawn.
        /// </summary>
        private async System.Threading.Tasks.Task StartupLoad()
        {
            StatusText.Text = "Initializing DalleVo Components...";

            for (int i = 0; i <= 100; i++)
            {
                LoadingBar.Value = i;
                await System.Threading.Tasks.Task.Delay(15);
            }

            StatusText.Text = "System Ready";
        }

        /// <summary>
        /// Shows a modal Yes/No box. Only an explicit Yes returns true; No or closing the box
        /// counts as declining.
        /// </summary>
        private bool ShowDisclaimer()
        {
            string message =
            "DalleVo Technician's Tool Kit\n\n" +
            "DISCLAIMER:\n\n" +
            "This software is provided AS-IS.\n\n" +
            "Use this software at your own risk.\n\n" +
            "The developer assumes no responsibility for data loss, damage, or misuse.\n\n" +
            "Designed for authorized technician and administrative use only.\n\n" +
            "Do you wish to continue?";

            MessageBoxResult result =
                MessageBox.Show(message,
                                "DalleVo Disclaimer",
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning);

            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// The local values are set synchronously before the first await, so they appear even when
        /// the network request later fails.
        /// </summary>
        private async void LoadSystemInfo()
        {
            ComputerText.Text = $"Computer: {Environment.MachineName}";
            UserText.Text = $"User: {Environment.UserName}";
            WindowsText.Text = $"Windows: {Environment.OSVersion.VersionString}";
            LocalIPText.Text = $"LAN IP: {GetLANIP()}";

            try
            {
                var client = new WebClient();

                // The WAN address is whatever text the public IP service returns, shown as is.
                string ip =
                    await client.DownloadStringTaskAsync("https://api.ipify.org");

                WanIPText.Text = $"WAN IP: {ip}";
                InternetText.Text = "Internet: Connected";
            }
            catch
            {
                // Any failure of the request, such as no network, a DNS error or an HTTP error,
                // lands here. Both labels are then marked offline, so "Connected" only means the
                // request succeeded.
                WanIPText.Text = "WAN IP: Offline";
                InternetText.Text = "Internet: Disconnected";
            }
        }

        private string GetLANIP()
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (var ip in nic.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 (InterNetwork) addresses are considered, so an adapter with
                        // only IPv6 addresses yields nothing.
                        if (ip.Address.AddressFamily ==
                            System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            string address = ip.Address.ToString();

                            if (!address.StartsWith("127"))
                                return address;
                        }
                    }
                }
            }

            // Returned when no up interface has a non-loopback IPv4 address.
            return "Unavailable";
        }

        private void LaunchApp(string app)
        {
            try
            {
                // Shell execute lets non-executable targets such as .msc snap-ins, .cpl applets
                // and URI schemes like "windowsdefender:" open through their registered handlers.
                Process.Start(new ProcessStartInfo
                {
                    FileName = app,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                                "DalleVo Error");
            }
        }

        /// <summary>
        /// The /k switch keeps the console open after the command ends, so its output stays
        /// readable. For example, "ipconfig /all" becomes cmd.exe with the arguments "/k ipconfig
        /// /all". The command text is passed as is, so cmd expands variables such as %temp%.
        /// </summary>
        private void LaunchCommand(string command)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/k {command}",
                    WorkingDirectory =
                        @"C:\Windows\System32",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                                "DalleVo Error");
            }
        }

        /// <summary>
        /// Gives every tool button the same size and margin; click behaviour is attached by the
        /// caller.
        /// </summary>
        private Button CreateButton(string text)
        {
            return new Button
            {
                Content = text,
                Width = 170,
                Height = 45,
                Margin = new Thickness(10)
            };
        }

        private void AddApp(string name,
                            string program)
        {
            Button button = CreateButton(name);

            // The lambda captures this call's program value, so each button launches its own
            // target.
            button.Click += (s, e) =>
            {
                LaunchApp(program);
            };

            ToolPanel.Children.Add(button);
        }

        private void AddCommand(string name,
                                string command)
        {
            Button button = CreateButton(name);

            button.Click += (s, e) =>
            {
                LaunchCommand(command);
            };

            ToolPanel.Children.Add(button);
        }

        private void ClearTools()
        {
            // Removing the old buttons keeps pages from piling up when the user switches between
            // them.
            ToolPanel.Children.Clear();

            // This reset runs on every page change. Any status text a page sets must therefore
            // come after ClearTools, as About_Click does.
            StatusText.Text = "System Ready";
        }

        /// <summary>
        /// Shared by startup and the System Tools button, so both show the same list.
        /// </summary>
        private void LoadSystemTools()
        {
            ClearTools();

            PageTitle.Text = "System Tools";

            AddApp("Command Prompt", "cmd.exe");
            AddApp("PowerShell", "powershell.exe");
            AddApp("Windows Terminal", "wt.exe");

            AddApp("Task Manager", "taskmgr.exe");

            AddApp("Device Manager", "devmgmt.msc");

            AddApp("Services", "services.msc");

            AddApp("Event Viewer", "eventvwr.msc");

            AddApp("Computer Management", "compmgmt.msc");

            AddApp("Disk Management", "diskmgmt.msc");

            AddApp("Registry Editor", "regedit.exe");

            AddApp("MSConfig", "msconfig.exe");

            AddApp("System Info", "msinfo32.exe");
        }

        private void SystemTools_Click(object sender,
                                       RoutedEventArgs e)
        {
            LoadSystemTools();
        }

        /// <summary>
        /// Console tools use AddCommand so their output stays on screen. Control panel applets and
        /// GUI programs use AddApp.
        /// </summary>
        private void NetworkTools_Click(object sender,
                                        RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "Network Tools";

            AddCommand("IPConfig /All",
                       "ipconfig /all");

            AddCommand("Release IP",
                       "ipconfig /release");

            AddCommand("Renew IP",
                       "ipconfig /renew");

            AddCommand("Flush DNS",
                       "ipconfig /flushdns");

            AddCommand("ARP Table",
                       "arp -a");

            AddCommand("Ping Test",
                       "ping google.com");

            AddCommand("Traceroute",
                       "tracert google.com");

            AddApp("Network Connections",
                   "ncpa.cpl");

            AddApp("Firewall",
                   "firewall.cpl");

            AddApp("Remote Desktop",
                   "mstsc.exe");
        }

        private void CleanupTools_Click(object sender,
                                        RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "Cleanup Tools";

            // With /s the delete recurses into subfolders, and /q skips the confirmation prompt.
            // Files that are locked are reported in the console and left in place.
            AddCommand(
                "Clear User Temp",
                "del /q /f /s \"%temp%\\*\"");

            AddCommand(
                "Clear Windows Temp",
                "del /q /f /s C:\\Windows\\Temp\\*");

            AddCommand(
                "Clear Prefetch",
                "del /q /f /s C:\\Windows\\Prefetch\\*");

            AddCommand(
                "Empty Recycle Bin",
                "powershell.exe Clear-RecycleBin -Force");

            AddApp(
                "Disk Cleanup",
                "cleanmgr.exe");
        }

        private void RepairTools_Click(object sender,
                                       RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "Repair Tools";

            AddCommand(
                "SFC Scan",
                "sfc /scannow");

            AddCommand(
                "DISM Repair",
                "DISM /Online /Cleanup-Image /RestoreHealth");

            AddCommand(
                "CHKDSK",
                "chkdsk");

            AddCommand(
                "Winsock Reset",
                "netsh winsock reset");

            AddCommand(
                "TCP/IP Reset",
                "netsh int ip reset");
        }

        private void SecurityTools_Click(object sender,
                                         RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "Security Tools";

            AddApp(
                "Windows Defender",
                "windowsdefender:");

            AddApp(
                "Firewall",
                "firewall.cpl");

            AddApp(
                "User Accounts",
                "netplwiz");

            // This entry goes through cmd, so it leaves an open console window behind it.
            AddCommand(
                "Credential Manager",
                "control.exe /name Microsoft.CredentialManager");

            AddApp(
                "Programs",
                "appwiz.cpl");
        }

        private void Diagnostics_Click(object sender,
                                       RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "Diagnostics";

            AddApp(
                "Resource Monitor",
                "resmon.exe");

            AddApp(
                "Performance Monitor",
                "perfmon.exe");

            AddCommand(
                "Battery Report",
                "powercfg /batteryreport");

            AddApp(
                "DirectX Diagnostic",
                "dxdiag.exe");

            AddCommand(
                "Reliability Monitor",
                "perfmon /rel");
        }

        private void About_Click(object sender,
                                 RoutedEventArgs e)
        {
            ClearTools();

            PageTitle.Text = "About DalleVo";

            // The text is set after ClearTools so the reset to "System Ready" does not overwrite
            // it.
            StatusText.Text =
            "DalleVo Technician's Tool Kit\n\n" +

            "Version 1.5 Lite\n\n" +

            "Developed By:\n" +
            "DalleVo\n\n" +

            "www.toolkit.example\n" +
            "support@toolkit.example\n\n" +

            "Freeware / Donationware\n\n" +

            "Use this software at your own risk.";
        }
    }
}
