/*
 * Kills any running AlneVan process and removes an old AlneVan.exe or AlneVan folder from the
 * working directory. Once the progress bar loads, it downloads a fresh copy from the DownloadUrl
 * app setting, shows progress, then starts the downloaded program and exits. The constructor's
 * cleanup sets isupdatingfromold, which both ProgressBar_Loaded and
 * WebClient_DownloadFileCompleted read to choose the working directory or the AlneVan subfolder.
 * Close requests are cancelled and a fade-out storyboard begins until CloseWindow sets
 * closeCompleted and exits.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
    

namespace RalraTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set only in CloseWindow; while false, every close request is cancelled.
        /// </summary>
        private bool closeCompleted = false;
        /// <summary>
        /// True when AlneVan.exe sat in the working directory at startup, so the new copy is
        /// written there instead of into the AlneVan folder.
        /// </summary>
        bool isupdatingfromold = false;
        /// <summary>
        /// Looked up by key on each access; FindResource throws if no such resource exists.
        /// </summary>
        private Storyboard FormFadeOut => (Storyboard)FindResource("FormFadeOut");
        public MainWindow()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            try
            {
                // Running copies are killed and awaited so the executable is no longer in use when
                // deleted below; any failure is swallowed.
                foreach (var process in Process.GetProcessesByName("AlneVan"))
                {
                    process.Kill();
                    process.WaitForExit();
                }
                

            }
            catch { }
           

            if (File.Exists("AlneVan.exe"))
            {
                isupdatingfromold = true;
                File.Delete("AlneVan.exe");

            }
            // GetFiles throws when the folder is missing, so the empty catch covers a first run;
            // only top-level files are removed before the folder itself.
            try
            {
                DirectoryInfo di = new DirectoryInfo("AlneVan");
                foreach (FileInfo file in di.GetFiles())
                {
                    file.Delete();
                }

                if (Directory.Exists("AlneVan"))
                {
                    Directory.Delete("AlneVan");
                }

            }
            catch { }

        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (isupdatingfromold)
            {
                
                // DownloadFileAsync returns at once; progress and completion arrive through the
                // two handlers below.
                var th = new Thread(() =>
                {

                    string url = ConfigurationManager.AppSettings["DownloadUrl"];
                    string outputPath = "AlneVan.exe";

                    WebClient wc = new WebClient();
                    wc.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                    wc.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                    wc.DownloadFileAsync(new Uri(url), outputPath);
                });
                th.Start();
            }
            else
            {
                // The target folder must exist before the download writes into it.
                Directory.CreateDirectory("AlneVan");
                
                var th = new Thread(() =>
                {

                    string url = ConfigurationManager.AppSettings["DownloadUrl"];
                    string outputPath = "AlneVan\\AlneVan.exe";

                    WebClient wc = new WebClient();
                    wc.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                    wc.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                    wc.DownloadFileAsync(new Uri(url), outputPath);
                });
                th.Start();
            }
                

        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Controls are touched only through the dispatcher because these events may come from
            // another thread. For example, 512000 of 1024000 bytes gives 50 on the bar.
            this.Dispatcher.Invoke(() =>
            {
                double bytesIn = e.BytesReceived;
                double totalBytes = e.TotalBytesToReceive;
                double percentage = bytesIn / totalBytes * 100;
                prog.Content = e.BytesReceived.ToString() + " / " +
                   e.TotalBytesToReceive.ToString() + " Kadarı indirildi";
                bar.Value = Math.Truncate(percentage);

            });

        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // On error or cancel the window stays open showing the failure text.
                if (e.Error != null || e.Cancelled)
                {
                    title.Content = "AlneVan İndirilemedi.";
                    return;
                }
                title.Content = "AlneVan Başarıyla İndirildi.";
                if (isupdatingfromold)
                {
                    
                    Process.Start("AlneVan.exe");
                }
                else
                {
                
                    // Changing the working directory makes the relative "AlneVan.exe" resolve
                    // inside the subfolder.
                    Directory.SetCurrentDirectory("AlneVan");
                    Process.Start("AlneVan.exe");
                }
                // Exits directly, so Window_Closing's fade never runs.
                Environment.Exit(0);

            });

        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The close is cancelled and the fade started.
            if (!closeCompleted)
            {
                FormFadeOut.Begin();
                e.Cancel = true;
            }
        }
        private void CloseWindow(object sender, EventArgs e)
        {
            // Set before exiting so any close raised meanwhile is no longer cancelled.
            closeCompleted = true;
            Environment.Exit(0);
        }
    }

}
