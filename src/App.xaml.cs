/*
 * Reads the first command-line argument as a file path for the main window and applies the saved
 * theme at startup. ApplyTheme replaces the application's merged dictionaries with
 * Themes/<name>.xaml.
 */
using System.Windows;

namespace EditorZ;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public static string? FilePath { get; private set; }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        if (e.Args != null && e.Args.Length > 0)
        {
            FilePath = e.Args[0];
        }
        ApplyTheme(EditorZ.Properties.Settings.Default.Theme);
    }
    public static void ApplyTheme(string themeName)
    {
        var themeUri = new Uri($"Themes/{themeName}.xaml", UriKind.Relative);
        var dict = new ResourceDictionary { Source = themeUri };

        // Clearing first leaves only the new theme's dictionary loaded.
        Application.Current.Resources.MergedDictionaries.Clear();
        Application.Current.Resources.MergedDictionaries.Add(dict);
    }
}
