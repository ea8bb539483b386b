/*
 * Reads the theme dictionary and a text copy of Gauge's source from the test output folder, then
 * checks each declared template part against the named elements in the Gauge style, with matching
 * element type.
 */
namespace Microsoft.Tests
{
    #region

    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Xunit;

    #endregion

    /// <summary>
    /// WPF does not run here, so the default look is checked in Themes/Generic.xaml itself: the
    /// Gauge template must hold every part and visual state that Gauge.cs declares.
    /// </summary>
    public class GenericThemeTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Fact]
        public void DefaultStylesHoldTheGaugePartsAndStates()
        {
            var theme = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Generic.xaml"));
            var styles = theme.Root.Elements().Where(e => e.Name.LocalName == "Style").ToList();

            Assert.Contains(styles, s => (string)s.Attribute("TargetType") == "local:TemplatedControl1");

            // Assert.Single fails on zero or several Gauge styles.
            var gauge = Assert.Single(styles, s => (string)s.Attribute("TargetType") == "controls:Gauge");
            // ToDictionary throws on a repeated x:Name, so duplicates fail the test.
            var named = gauge.Descendants().Where(e => e.Attribute(X + "Name") != null)
                .ToDictionary(e => (string)e.Attribute(X + "Name"));

            var source = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Gauge.cs.txt"));
            // Group 2 drops any namespace, so typeof (System.Windows.Shapes.Path) yields "Path";
            // the pattern expects a space after typeof.
            var parts = Regex.Matches(source, @"\[TemplatePart\(Name = ""(\w+)"", Type = typeof \((?:[\w.]+\.)?(\w+)\)\)\]");
            // Pinning five makes reformatted attributes that no longer match fail instead of
            // passing with nothing checked.
            Assert.Equal(5, parts.Count);
            foreach (Match part in parts)
            {
                Assert.True(named.ContainsKey(part.Groups[1].Value), part.Groups[1].Value + " is missing");
                Assert.Equal(part.Groups[2].Value, named[part.Groups[1].Value].Name.LocalName);
            }

            Assert.Equal("VisualStateGroup", named["ScaleVisibility"].Name.LocalName);
            Assert.Equal("VisualState", named["ScaleVisible"].Name.LocalName);
            // The collapsed state must animate PART_Scale's Visibility.
            Assert.Contains(named["ScaleCollapsed"].Descendants(),
                e => (string)e.Attribute("Storyboard.TargetName") == "PART_Scale"
                     && (string)e.Attribute("Storyboard.TargetProperty") == "Visibility");
        }
    }
}
