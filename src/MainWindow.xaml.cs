/*
 * A borderless text editor window whose handlers move, maximize and close it, load text into Input
 * and save it as UTF-8. tmpTextContent holds the text as it was last loaded or saved, and the
 * close handler compares Input.Text with it to find unsaved changes. An empty currentFilePath
 * sends Save through Save As. Zoom handlers scale currentFontSize against defaultFontSize within 7
 * to 70 and update ZoomLabel. The theme handlers apply and persist a theme, then repaint the named
 * parts through Window_Activated.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace EditorZ;

public partial class MainWindow : Window
{
    /// <summary>
    /// Starts empty, so an untouched new document counts as unchanged when the window is closed.
    /// </summary>
    string tmpTextContent = string.Empty;
    /// <summary>
    /// The window is maximized by hand, so this flag and the saved bounds, not WindowState, track
    /// and undo it.
    /// </summary>
    private bool isMaximized = false;
    private double originalLeft, originalTop, originalWidth, originalHeight;


    /// <summary>
    /// defaultFontSize is the 100% reference for every zoom calculation. currentFontSize is the
    /// size actually applied to Input.
    /// </summary>
    double defaultFontSize = 14;
    double currentFontSize = 14;

    /// <summary>
    /// Stays empty until a file has been read or written, and while it is empty Save shows the Save
    /// As dialog.
    /// </summary>
    string currentFilePath = string.Empty;

    public MainWindow()
    {
        InitializeComponent();

        ThemeToggle.IsChecked = Properties.Settings.Default.Theme == "DarkMode";

        // Shows the maximize icon for the initial, not maximized state.
        UpdateIcon();


        // Null when the program was started without arguments.
        string? fileName = App.FilePath;

        if (!string.IsNullOrEmpty(fileName))
        {
            // A missing or unreadable file is reported, and the editor starts empty.
            try
            {
                using (FileStream file = File.OpenRead(fileName))
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        Input.Text = reader.ReadToEnd();
                        currentFilePath = fileName;
                    }
                }
                // Recorded only after a successful read, so the loaded text counts as unchanged.
                tmpTextContent = Input.Text;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                MessageBox.Show(ex.Message, "Text Editor", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }

    private void Window_DragMove(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
            DragMove();
    }

    private void BtnMinimize_Click(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    private void BtnMaximize_Click(object sender, RoutedEventArgs e)
    {

        // WorkArea leaves out the taskbar, so the enlarged window fills the desktop without
        // covering it.
        var desktopWorkingArea = SystemParameters.WorkArea;

        if (!isMaximized)
        {
            // Bounds are saved only on the way to maximized, so a restore returns to the size the
            // window had just before.
            originalLeft = Left;
            originalTop = Top;
            originalWidth = Width;
            originalHeight = Height;

            Left = desktopWorkingArea.Left;
            Top = desktopWorkingArea.Top;
            Width = desktopWorkingArea.Width;
            Height = desktopWorkingArea.Height;

            isMaximized = true;
        }
        else
        {
            Left = originalLeft;
            Top = originalTop;
            Width = originalWidth;
            Height = originalHeight;
            isMaximized = false;
        }

        UpdateIcon();
    }

    private void UpdateIcon()
    {
        if (isMaximized)
        {
            WindowStateIcon.Content = FindResource("RestoreDownIcon");
        }
        else
        {
            WindowStateIcon.Content = FindResource("MaximizedIcon");
        }
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e)
    {
        // Any edit since the last load or save, including an edit that was later undone by typing,
        // is compared by value only.
        if (Input.Text != tmpTextContent)
        {

            string message = "Do you want to save changes?";
            string title = "Text Editor";
            MessageBoxButton buttons = MessageBoxButton.YesNoCancel;
            MessageBoxImage icon = MessageBoxImage.Warning;

            // Yes is the default button.
            MessageBoxResult result = MessageBox.Show(message, title, buttons, icon, MessageBoxResult.Yes);

            switch (result)
            {
                case MessageBoxResult.Yes:
                    // Save may open Save As, which can be cancelled, or the write can fail. In
                    // either case tmpTextContent stays different, so the window stays open.
                    btnSave_Click(sender, e);
                    if (Input.Text == tmpTextContent)
                        Close();
                    break;

                case MessageBoxResult.Cancel:
                    break;

                case MessageBoxResult.No:
                    // Discarding closes this window. The unchanged branch below shuts down the
                    // whole application instead.
                    Close();
                    break;
            }
        }
        else
        {
            Application.Current.Shutdown();
        }

    }

    private void DoubleClickWindowTopBar(object sender, MouseButtonEventArgs e)
    {
        // A double click on the top bar toggles the same way as the maximize button.
        if (e.ClickCount == 2)
        {
            BtnMaximize_Click(sender, e);
        }
    }

    private void ThemeToggle_Checked(object sender, RoutedEventArgs e)
    {
        ChangeTheme("DarkMode");
        // Window_Activated re-reads the brushes from the dictionary just applied. FocusInput gives
        // keyboard focus back to the editor after the toggle is clicked.
        Window_Activated(sender, e);
        FocusInput(sender, e);
        // A siteoforigin pack URI resolves against the program's launch location, so the icon is
        // read from an Icons folder on disk.
        ThemeModeIconToggler.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/DarkModeIcon16.png"));
    }

    private void ThemeToggle_Unchecked(object sender, RoutedEventArgs e)
    {
        ChangeTheme("LightMode");
        Window_Activated(sender, e);
        FocusInput(sender, e);
        ThemeModeIconToggler.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://siteoforigin:,,,/Icons/LightModeIcon16.png"));

    }

    private void ChangeTheme(string themeName)
    {
        App.ApplyTheme(themeName);
        // Persisting the name lets OnStartup apply the same theme on the next launch.
        Properties.Settings.Default.Theme = themeName;
        Properties.Settings.Default.Save();

    }

    /// <summary>
    /// Repaints the named parts from the current theme's brushes. It is also the window's Activated
    /// handler, so a window started in LightMode, where the toggle raises no event, is painted too.
    /// The menu keeps its system colours.
    /// </summary>
    private void Window_Activated(object sender, EventArgs e)
    {
        // The brushes are assigned as values rather than dynamic references, so they must be
        // looked up again after every theme change.
        mainWindowBorder.Background = (Brush)FindResource("WindowBackground");
        Input.Background = (Brush)FindResource("EditorBackground");
        Input.Foreground = (Brush)FindResource("EditorForeground");
        labelProgramName.Foreground = (Brush)FindResource("LabelForeground");
        ZoomLabel.Foreground = (Brush)FindResource("LabelForeground");
        btnMinimizeColor.Stroke = (Brush)FindResource("ButtonStroke");
        btnCloseColor1From2.Stroke = (Brush)FindResource("ButtonStroke");
        btnCloseColor2From2.Stroke = (Brush)FindResource("ButtonStroke");
    }

    private void FocusInput(object sender, RoutedEventArgs e)
    {
        Input.Focus();
    }




    /// <summary>
    /// Zooms only while either Ctrl key is held. Otherwise the wheel scrolls as usual.
    /// </summary>
    private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
    {

        var textBox = sender as TextBox;
        if (textBox != null && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
        {
            if (e.Delta > 0)
            {
                // Each step changes the size by a tenth of the default. For example, from 14 the
                // size goes to 14 × (1.0 + 0.1) = 15.4, then to 14 × (1.1 + 0.1) = 16.8.
                currentFontSize = Math.Round(defaultFontSize * ((currentFontSize / defaultFontSize) + 0.1), 1);
            }
            else
            {
                currentFontSize = Math.Round(defaultFontSize * ((currentFontSize / defaultFontSize) - 0.1), 1);
            }

            // Apply a max/min font size limit
            if (currentFontSize < 7) currentFontSize = 7;
            // The limits are 50% and 500% of the default of 14. For example, 7 zoomed out gives 14
            // × 0.4 = 5.6, which is raised back to 7.
            if (currentFontSize > 70) currentFontSize = 70;

            textBox.FontSize = currentFontSize;
            // For example, 15.4 / 14 × 100 gives a label of 110%.
            double zoomPercentage = Math.Round((currentFontSize / defaultFontSize) * 100, 0);

            ZoomLabel.Content = $"Zoom: {zoomPercentage}%";

            // Marking the event handled keeps the text box from also scrolling.
            e.Handled = true;
        }
    }

    private void btnOpen_Click(object sender, RoutedEventArgs e)
    {
        // The dialog lists only .txt files and opens on the desktop.
        OpenFileDialog open_file_dialog = new OpenFileDialog
        {
            Title = "Open Your File",
            Filter = "Text Document (*.txt) | *.txt",
            FileName = "",
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
        };
        if (open_file_dialog.ShowDialog() == true)
        {
            try
            {
                using (FileStream file = File.OpenRead(open_file_dialog.FileName))
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        Input.Text = reader.ReadToEnd();
                        // The path is adopted only after ReadToEnd succeeds, so a failed read
                        // keeps the previous document's path and baseline.
                        currentFilePath = open_file_dialog.FileName;
                    }
                }
                tmpTextContent = Input.Text;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                MessageBox.Show(ex.Message, "Text Editor", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
        // The text is captured before the branch, but Save As reads Input.Text again on its own.
        string fileContent = Input.Text;

        if (string.IsNullOrEmpty(currentFilePath))
        { 
            btnSaveAs_Click(sender, e);
            return;
        }
        // File.Create truncates an existing file. Encoding.UTF8.GetBytes emits no byte order mark.
        // A failed write is reported and leaves tmpTextContent as it was.
        try
        {
            using (FileStream file = File.Create(currentFilePath))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(fileContent);

                file.Write(bytes);

                tmpTextContent = Input.Text;
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            MessageBox.Show(ex.Message, "Text Editor", MessageBoxButton.OK, MessageBoxImage.Error);
        }

    }

    private void btnSaveAs_Click(object sender, RoutedEventArgs e)
    {
        string fileContent = Input.Text;
        SaveFileDialog save_file_dialog = new SaveFileDialog()
        {
            Title = "Save Your File",
            Filter = "Text Document (*.txt) | *.txt",
            FileName = " ",
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
        };


        if (save_file_dialog.ShowDialog() == true)
        {
            try
            {
                // The path is adopted only after the write succeeds, so later Saves write there
                // without a dialog.
                using (FileStream file = File.Create(save_file_dialog.FileName))
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(fileContent);

                    file.Write(bytes);

                    currentFilePath = save_file_dialog.FileName;
                    tmpTextContent = Input.Text;
                }
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                MessageBox.Show(ex.Message, "Text Editor", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }

    /// <summary>
    /// Returns to the default of 14, which is exactly 100%.
    /// </summary>
    private void zoomRestoreDefaultZoom_Shortcut(object sender, RoutedEventArgs e)
    {
        currentFontSize = defaultFontSize;
        Input.FontSize = currentFontSize;
        ZoomLabel.Content = "Zoom: 100%";
    }

    /// <summary>
    /// Uses the same step as the wheel. Only the upper limit can be crossed here. For example, 68.6
    /// steps to 70, and any further step stays at 70.
    /// </summary>
    private void zoomIn_Shortcut(object sender, RoutedEventArgs e)
    {
        currentFontSize = Math.Round(defaultFontSize * ((currentFontSize / defaultFontSize) + 0.1), 1);
        if (currentFontSize > 70) currentFontSize = 70;
        Input.FontSize = currentFontSize;
        double zoomPercentage = Math.Round((currentFontSize / defaultFontSize) * 100, 0);
        ZoomLabel.Content = $"Zoom: {zoomPercentage}%";
        e.Handled = true;
    }

    private void zoomOut_Shortcut(object sender, RoutedEventArgs e)
    {
        // For example, 8.4 steps to 14 × (0.6 − 0.1) = 7, shown as 50%. One more step would give
        // 5.6, which is clamped to 7.
        currentFontSize = Math.Round(defaultFontSize * ((currentFontSize / defaultFontSize) - 0.1), 1);
        if (currentFontSize < 7) currentFontSize = 7;
        Input.FontSize = currentFontSize;
        double zoomPercentage = Math.Round((currentFontSize / defaultFontSize) * 100, 0);
        ZoomLabel.Content = $"Zoom: {zoomPercentage}%";
        e.Handled = true;
    }
}
