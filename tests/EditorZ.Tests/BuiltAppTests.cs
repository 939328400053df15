/*
 * Checks the built app against its source themes, with both locations read from assembly metadata:
 * the DLL's compiled resources must hold both theme BAML entries, both toggle icons must sit under
 * Icons/, and the two theme files must define identical resource keys.
 */
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Xunit;

namespace EditorZ.Tests;

public class BuiltAppTests
{
    /// <summary>
    /// Single throws when the key is absent or repeated, so a missing SourceDir or AppOutputDir
    /// entry fails here.
    /// </summary>
    static string Metadata(string key) =>
        typeof(BuiltAppTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value!;

    static IEnumerable<string> Keys(string themeFile)
    {
        XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        // Sorting makes key order in each file irrelevant; an element without x:Key yields null.
        return XDocument.Load(Path.Combine(Metadata("SourceDir"), "Themes", themeFile))
            .Root!.Elements().Select(e => (string)e.Attribute(x + "Key")!).Order();
    }

    /// <summary>
    /// Start applies Themes/DarkMode.xaml from the assembly's resources and the theme toggle loads
    /// an icon from Icons/ beside the executable; either missing stops the program at run time.
    /// </summary>
    [Fact]
    public void BuiltAppHoldsThemesAndIconsThatStartAndToggleLoad()
    {
        string output = Metadata("AppOutputDir");
        var app = Assembly.LoadFile(Path.GetFullPath(Path.Combine(output, "EditorZ.dll")));
        using var reader = new ResourceReader(app.GetManifestResourceStream("EditorZ.g.resources")!);
        // The compiled resource stream names XAML pages as lowercase .baml paths, hence the
        // lowercase names asserted below.
        var names = reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key).ToList();

        Assert.Contains("themes/darkmode.baml", names);
        Assert.Contains("themes/lightmode.baml", names);
        Assert.True(File.Exists(Path.Combine(output, "Icons", "DarkModeIcon16.png")));
        Assert.True(File.Exists(Path.Combine(output, "Icons", "LightModeIcon16.png")));
        Assert.NotEmpty(Keys("DarkMode.xaml"));
        // Equal sorted key lists mean every key in one theme also exists in the other.
        Assert.Equal(Keys("DarkMode.xaml"), Keys("LightMode.xaml"));
    }
}
