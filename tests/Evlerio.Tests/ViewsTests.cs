using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The editors, controls, device tiles, trees and components set their Style or Template from a resource key
    /// (FindResource) and then fetch named parts from it (GetTemplateChild; the property editor's inputs also by
    /// FindName on its template's stack). WPF does not load on Linux, so these tests read the library's sources and
    /// the views dictionary as text/XML: every key and part the code uses must be declared, of the type the code casts
    /// it to, and both programs must merge the dictionary.
    /// </summary>
    public class ViewsTests
    {
        private const string ViewsFolder = "Evlerio";
        private const string DictionaryFile = "GalteRel/Views/EvlerioViews.xaml";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] BaseTypes = { "FrameworkElement", "UIElement", "Control", "Panel", "Shape" };

        /// <summary>The folder holding Evlerio.slnx, above the test's base directory or, when the build output is
        /// kept elsewhere (--artifacts-path), above this source file.</summary>
        private static string RepoRoot([CallerFilePath] string sourceFile = "")
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(sourceFile) })
            {
                DirectoryInfo dir = new DirectoryInfo(start);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Evlerio.slnx")))
                    dir = dir.Parent;
                if (dir != null) return dir.FullName;
            }
            throw new DirectoryNotFoundException("Evlerio.slnx");
        }

        private class SourceClass
        {
            public string Base;
            public readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
            public readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
            public readonly List<string[]> Keys = new List<string[]>();        // { key or null when not a constant, cast }
            public readonly List<string[]> Parts = new List<string[]>();       // { name or null when not resolved, cast }
            public readonly List<string[]> Lookups = new List<string[]>();     // input classes: { name suffix, cast }
            public readonly List<string[]> Inputs = new List<string[]>();      // { field, name constant }
            public readonly Dictionary<string, string> News = new Dictionary<string, string>();
        }

        private static readonly Regex Noise = new Regex(@"@""(?:[^""]|"""")*""|""(?:\\.|[^""\\\n])*""|'(?:\\.|[^'\\\n])*'|//[^\n]*|/\*.*?\*/", RegexOptions.Singleline);

        /// <summary>Key -> (part name -> cast types), from the library's sources: each class uses the key its nearest
        /// class (itself or a base) looks up with a constant, plus the TEMPLATE keys that the shipped control library
        /// (System/XMLs) gives the IDs the ComponentFactory builds it for, and needs the parts its whole base chain fetches.</summary>
        private static Dictionary<string, Dictionary<string, HashSet<string>>> RequiredByCode(string root, List<string> problems)
        {
            var classes = new Dictionary<string, SourceClass>();
            var files = new List<KeyValuePair<string, List<KeyValuePair<int, string>>>>();
            string library = Path.Combine(root, "Evlerio");
            foreach (string file in Directory.GetFiles(library, "*.cs", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(library, file);
                if (relative.StartsWith("obj" + Path.DirectorySeparatorChar) || relative.StartsWith("bin" + Path.DirectorySeparatorChar)) continue;
                string text = Regex.Replace(File.ReadAllText(file), @"(?m)^[ \t]*#.*$", "");
                text = Noise.Replace(text, m => m.Value[0] == '"' || m.Value[0] == '@' || m.Value[0] == '\'' ? m.Value : Regex.Replace(m.Value, @"[^\n]", " "));
                var decls = new List<KeyValuePair<int, string>>();
                foreach (Match m in Regex.Matches(text, @"\b(?:class|struct)\s+(\w+)(?:\s*<[^>{]*>)?\s*(?::\s*([\w.]+))?"))
                {
                    decls.Add(new KeyValuePair<int, string>(m.Index, m.Groups[1].Value));
                    if (!classes.TryGetValue(m.Groups[1].Value, out SourceClass c)) classes[m.Groups[1].Value] = c = new SourceClass();
                    if (c.Base == null && m.Groups[2].Success) c.Base = m.Groups[2].Value.Split('.').Last();
                }
                files.Add(new KeyValuePair<string, List<KeyValuePair<int, string>>>(text, decls));
            }
            // Each match belongs to the last class declared before it.
            IEnumerable<KeyValuePair<SourceClass, Match>> Find(string pattern)
            {
                foreach (var f in files)
                    foreach (Match m in Regex.Matches(f.Key, pattern))
                    {
                        string owner = f.Value.LastOrDefault(d => d.Key < m.Index).Value;
                        if (owner != null) yield return new KeyValuePair<SourceClass, Match>(classes[owner], m);
                    }
            }
            foreach (var cm in Find(@"\bconst\s+(?:string|String)\s+(\w+)\s*=\s*""([^""]*)""")) cm.Key.Strings[cm.Value.Groups[1].Value] = cm.Value.Groups[2].Value;
            foreach (var cm in Find(@"\bconst\s+int\s+(\w+)\s*=\s*(\d+)\s*;")) cm.Key.Ints[cm.Value.Groups[1].Value] = int.Parse(cm.Value.Groups[2].Value);

            List<SourceClass> Chain(SourceClass c)
            {
                var chain = new List<SourceClass>();
                while (c != null && !chain.Contains(c)) { chain.Add(c); c = c.Base != null && classes.ContainsKey(c.Base) ? classes[c.Base] : null; }
                return chain;
            }
            string Resolve(string ident, SourceClass c)
            {
                if (ident.StartsWith("\"")) return ident.Trim('"');
                if (ident.Contains('.'))
                {
                    string[] q = ident.Split('.');
                    c = classes.ContainsKey(q[q.Length - 2]) ? classes[q[q.Length - 2]] : null;
                    ident = q[q.Length - 1];
                }
                foreach (SourceClass b in Chain(c))
                    if (b.Strings.TryGetValue(ident, out string v)) return v;
                return null;
            }

            foreach (var cm in Find(@"\b(?:Try)?FindResource\(\s*([^()]*?)\s*\)\s*\)?\s*(?:as\s+([\w.]+))?"))
                cm.Key.Keys.Add(new[] { Resolve(cm.Value.Groups[1].Value, cm.Key), cm.Value.Groups[2].Value.Split('.').Last() });
            foreach (var f in files)
                foreach (Match m in Regex.Matches(f.Key, @"GetTemplateChild\(\s*([\w.]+|""[^""]*"")\s*\)\s*as\s+([\w.]+)"))
                {
                    SourceClass c = classes[f.Value.Last(d => d.Key < m.Index).Value];
                    string arg = m.Groups[1].Value, cast = m.Groups[2].Value.Split('.').Last(), before = f.Key.Substring(0, m.Index);
                    string name = Resolve(arg, c);
                    if (name != null) { c.Parts.Add(new[] { name, cast }); continue; }
                    // A name built in a loop: "arg = PREFIX + ... i" under "for (int i = 0; i < BOUND; ...)".
                    Match prefix = Regex.Matches(before, @"\b" + arg + @"\s*=\s*(\w+)\s*\+").Cast<Match>().LastOrDefault();
                    Match loop = Regex.Matches(before, @"for\s*\(\s*int\s+\w+\s*=\s*0\s*;\s*\w+\s*<\s*(\w+)").Cast<Match>().LastOrDefault();
                    string p = prefix == null ? null : Resolve(prefix.Groups[1].Value, c);
                    int bound = -1;
                    if (loop != null && !int.TryParse(loop.Groups[1].Value, out bound))
                        bound = Chain(c).Where(b => b.Ints.ContainsKey(loop.Groups[1].Value)).Select(b => b.Ints[loop.Groups[1].Value]).DefaultIfEmpty(-1).First();
                    if (p == null || bound < 0) c.Parts.Add(new[] { null, arg });
                    else for (int i = 0; i < bound; i++) c.Parts.Add(new[] { p + i, cast });
                }
            // Input classes find their control by the name they are given (plus a suffix) in the panel they are given.
            var builtNames = new Dictionary<string, string>();   // local name variable -> suffix, from "v = objname + suffix"
            foreach (var cm in Find(@"\b(\w+)\s*=\s*objname\s*\+\s*(\w+|""[^""]*"")")) builtNames[cm.Value.Groups[1].Value] = cm.Value.Groups[2].Value;
            foreach (var cm in Find(@"(?:FindName\(|FindLogicalNode\(\s*\w+\s*,\s*)\s*(\w+)(?:\s*\+\s*(\w+|""[^""]*""))?\s*\)\s*\)?\s*as\s+(\w+)"))
            {
                string arg = cm.Value.Groups[1].Value, suffix = cm.Value.Groups[2].Value;
                if (arg != "objname" && !builtNames.TryGetValue(arg, out suffix)) continue;
                cm.Key.Lookups.Add(new[] { suffix == "" ? "" : Resolve(suffix, cm.Key) ?? "?" + suffix, cm.Value.Groups[3].Value });
            }
            foreach (var cm in Find(@"(\w+)\s*=\s*new\s+(\w+)\s*\(\s*\)")) cm.Key.News[cm.Value.Groups[1].Value] = cm.Value.Groups[2].Value;
            foreach (var cm in Find(@"(\w+)\)?\s*\.Initialize\(\s*[^,()]+,\s*\w+\s*,\s*(\w+)")) cm.Key.Inputs.Add(new[] { cm.Value.Groups[1].Value, cm.Value.Groups[2].Value });

            // Keys from data: ID -> EvlerioObjectType member (implicit values count on) -> class the factory news for it.
            var typeIds = new Dictionary<string, long>();
            long value = -1;
            string enumBody = files.Select(f => Regex.Match(f.Key, @"\benum\s+EvlerioObjectType\s*\{([^}]*)\}")).First(m => m.Success).Groups[1].Value;
            foreach (Match m in Regex.Matches(enumBody, @"(\w+)\s*(?:=\s*(0[xX][0-9A-Fa-f]+|\d+)\s*)?(?:,|$)"))
                typeIds[m.Groups[1].Value] = value = m.Groups[2].Success ? Convert.ToInt64(m.Groups[2].Value, m.Groups[2].Value.ToLower().StartsWith("0x") ? 16 : 10) : value + 1;
            var classOfId = new Dictionary<long, string>();
            foreach (var cm in Find(@"(?:case\s+EvlerioObjectType\.(\w+)\s*:\s*)+component\s*=\s*new\s+(\w+)\s*\("))
                foreach (Capture type in cm.Value.Groups[1].Captures) classOfId[typeIds[type.Value]] = cm.Value.Groups[2].Value;
            var dataKeys = new Dictionary<string, List<string>>();   // class -> TEMPLATE keys of its definitions
            foreach (string xml in Directory.GetFiles(Path.Combine(root, "Evlerio/System/XMLs"), "*.xml"))
                foreach (XElement def in XDocument.Load(xml).Descendants().Where(e => e.Attribute("TEMPLATE") != null))
                {
                    if (!classOfId.TryGetValue((long)def.Attribute("ID"), out string cls)) { problems.Add(Path.GetFileName(xml) + ": no class for ID " + def.Attribute("ID").Value); continue; }
                    if (!dataKeys.TryGetValue(cls, out var list)) dataKeys[cls] = list = new List<string>();
                    list.Add(def.Attribute("TEMPLATE").Value);
                }

            var required = new Dictionary<string, Dictionary<string, HashSet<string>>>();
            foreach (var named in classes)
            {
                List<SourceClass> chain = Chain(named.Value);
                // The nearest class that looks a key up decides; a key it takes from data is the TEMPLATE the library names.
                SourceClass keyed = chain.FirstOrDefault(c => c.Keys.Count > 0);
                if (keyed == null) continue;
                var keys = keyed.Keys.Where(k => k[0] != null).ToList();
                // A TEMPLATE key is looked up with the cast of the chain's data-key lookups (FindResource(_controlTemplate)).
                if (dataKeys.TryGetValue(named.Key, out var fromData))
                    keys.AddRange(fromData.Select(k => new[] { k, chain.SelectMany(c => c.Keys).First(l => l[0] == null)[1] }));
                foreach (string[] key in keys)
                {
                    if (!required.TryGetValue(key[0], out var parts)) required[key[0]] = parts = new Dictionary<string, HashSet<string>>();
                    void Need(string name, string cast)
                    {
                        if (name == null) { problems.Add(named.Key + ": part name not resolved: " + cast); return; }
                        if (!parts.ContainsKey(name)) parts[name] = new HashSet<string>();
                        parts[name].Add(cast);
                    }
                    Need("", key[1]);   // "" stands for the resource itself
                    foreach (SourceClass c in chain)
                    {
                        foreach (string[] p in c.Parts) Need(p[0], p[1]);
                        foreach (string[] input in c.Inputs)
                        {
                            if (!c.News.TryGetValue(input[0], out string inputClass) || !classes.ContainsKey(inputClass)) continue;
                            foreach (string[] lookup in Chain(classes[inputClass]).SelectMany(b => b.Lookups))
                                Need(Resolve(input[1], c) == null ? null : Resolve(input[1], c) + lookup[0], lookup[1]);
                        }
                    }
                }
            }
            return required;
        }

        [Fact]
        public void ViewsDeclareEveryKeyAndPartTheCodeUsesWithItsType()
        {
            string root = RepoRoot();
            var problems = new List<string>();
            var required = RequiredByCode(root, problems);
            // The scan itself must have found the screens (guards against a scan that finds nothing).
            Assert.True(required.Count >= 40, "keys found in the code: " + required.Count);
            Assert.Contains("XPART_WorkArea_Canvas", required["EvlerioProjectEditorTemplate"].Keys);
            Assert.Contains("XPART_PopupMenu_DeviceReset", required["NetworkNeutrinoDeviceTemplate"].Keys);
            Assert.Contains("XPART_LED_15", required["ControlVerticalTargetMeterTemplate"].Keys);
            Assert.Contains("XPART_PropertyScheduleTimeHour", required["EvlerioPropertyEditorTemplate"].Keys);
            Assert.Contains("XPART_Slider", required["ControlDialTemplate"].Keys);

            XDocument doc = XDocument.Load(Path.Combine(root, ViewsFolder, DictionaryFile));
            foreach (var key in required)
            {
                XElement resource = doc.Root.Elements().FirstOrDefault(e => (string)e.Attribute(X + "Key") == key.Key);
                if (resource == null) { problems.Add("missing key " + key.Key); continue; }
                var declared = resource.Descendants().Where(e => e.Attribute(X + "Name") != null)
                    .GroupBy(e => (string)e.Attribute(X + "Name")).ToDictionary(g => g.Key, g => g.First().Name.LocalName);
                declared[""] = resource.Name.LocalName;
                foreach (var part in key.Value)
                {
                    if (!declared.TryGetValue(part.Key, out string element))
                        problems.Add(key.Key + ": missing part " + part.Key);
                    else
                        foreach (string cast in part.Value.Where(c => c != element && !BaseTypes.Contains(c)))
                            problems.Add(key.Key + ": " + (part.Key == "" ? "resource" : part.Key) + " is a " + element + ", the code casts it to " + cast);
                }
            }
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }

        /// <summary>The property grid's colour rows select by value (ColorComboBox.SetColorValue sets SelectedValue to the
        /// colour name) and send the item's Content; the number, true/false, recurring type and time rows select by text
        /// and read the item's Content. The lists must offer the components' defaults and the values the code writes.</summary>
        [Fact]
        public void PropertyGridListsOfferTheValuesTheCodeSelects()
        {
            string root = RepoRoot();
            XDocument doc = XDocument.Load(Path.Combine(root, ViewsFolder, DictionaryFile));
            string[] Items(string name, out XElement box)
            {
                box = doc.Descendants().Single(e => (string)e.Attribute(X + "Name") == name);
                return box.Elements().Where(e => e.Name.LocalName == "ComboBoxItem").Select(e => (string)e.Attribute("Content")).ToArray();
            }
            string atlas = File.ReadAllText(Path.Combine(root, "Evlerio/GalteRel/Systems/SystemAtlasComponent.cs"));
            string[] defaults = Regex.Matches(atlas, @"_(?:comp|text)ColorName\s*=\s*""(\w+)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(2, defaults.Length);
            foreach (string name in new[] { "XPART_PropertyTextColor", "XPART_PropertyObjectColor", "XPART_PropertyLEDColor" })
            {
                string[] colours = Items(name, out XElement box);
                Assert.Equal("Content", (string)box.Attribute("SelectedValuePath"));
                Assert.Subset(new HashSet<string>(colours), new HashSet<string>(defaults));
            }
            string component = File.ReadAllText(Path.Combine(root, "Evlerio/GalteRel/EvlerioComponent.cs"));
            string defaultSize = Regex.Match(component, @"DEFAULT_FONT_SIZE\s*=\s*(\d+)").Groups[1].Value;
            string[] sizes = Items("XPART_PropertyFontSize", out _);
            Assert.All(sizes, size => int.Parse(size));
            Assert.Contains(defaultSize, sizes);

            string rectangle = File.ReadAllText(Path.Combine(root, "Evlerio/GalteRel/Controls/EvlerioRectangle.cs"));
            string thickness = Regex.Match(rectangle, @"OBJECT_DEFAULT_LINE_THICKNESS\s*=\s*(\d+)").Groups[1].Value;
            string[] thicknesses = Items("XPART_PropertyObjectLineThickness", out _);
            Assert.All(thicknesses, t => int.Parse(t));
            Assert.Contains(thickness, thicknesses);

            string boolean = File.ReadAllText(Path.Combine(root, "Evlerio/Windows/Utilities/BooleanComboBox.cs"));
            Match texts = Regex.Match(boolean, @"_value \? ""(\w+)"" : ""(\w+)""");
            foreach (string name in new[] { "XPART_PropertyReverseStatus", "XPART_PropertyContainerReadOnly", "XPART_PropertyAutoLogout", "XPART_PropertyTimeoutLogout" })
                Assert.Equal(new[] { texts.Groups[1].Value, texts.Groups[2].Value }.OrderBy(t => t), Items(name, out _).OrderBy(t => t));

            string schedule = File.ReadAllText(Path.Combine(root, "Evlerio/GalteRel/SiteComponents/ScheduleDetail.cs"));
            string[] recurring = Regex.Matches(schedule, @"const string RECURRING_\w+\s*=\s*""(\w+)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(5, recurring.Length);
            Assert.Equal(recurring.OrderBy(r => r), Items("XPART_PropertyScheduleRecurringType", out _).OrderBy(r => r));

            // TimeSelectorBox shows hour and minute as "00" text and converts the chosen item back to a number.
            Assert.Equal(Enumerable.Range(0, 24).Select(h => h.ToString("00")), Items("XPART_PropertyScheduleTimeHour", out _));
            Assert.Equal(Enumerable.Range(0, 60).Select(m => m.ToString("00")), Items("XPART_PropertyScheduleTimeMinute", out _));
        }

        [Fact]
        public void BothProgramsMergeTheViews()
        {
            string root = RepoRoot();
            // The library builds its XAML as Page items, so the page's resource path is its path under the
            // library's folder.
            string expected = "pack://application:,,,/Evlerio;component/" + DictionaryFile;
            Assert.True(File.Exists(Path.Combine(root, ViewsFolder, DictionaryFile)));
            foreach (string app in new[] { "BlueBridge/src/BlueBridge/App.xaml", "BluePanel/src/App.xaml" })
            {
                XDocument doc = XDocument.Load(Path.Combine(root, app));
                var sources = doc.Descendants().Where(e => e.Name.LocalName == "ResourceDictionary" && e.Parent?.Name.LocalName == "ResourceDictionary.MergedDictionaries")
                    .Select(e => (string)e.Attribute("Source"));
                Assert.Contains(sources, s => string.Equals(s, expected, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
