using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace CA301UI.Resources.Tests
{
    /// <summary>
    /// Reads 004's code and XAML as text (WPF can't load here): every resource key the code looks up
    /// must be defined where FindResource will look for it, or the screen throws when it opens.
    /// </summary>
    public class ResourceKeyTests
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string Project = Path.Combine(FindRepoRoot(), "004_CA301UI");
        static readonly string Src = Path.Combine(Project, "src");

        static readonly Regex LookupRx = new Regex(
            @"(?:(?<recv>[A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)\s*\.\s*)?(?<!\w)(?:(?:Try)?FindResource\s*\(\s*""(?<key>[^""]*)""\s*\)|Resources\s*\[\s*""(?<key>[^""]*)""\s*\])(?:\s*\)?\s*(?:as|is)\s+(?<type>[\w\.]+))?");
        // Keys handed over in variables: alert message keys (ShowAlertDialog, ErrConfirmDataWK) and
        // storyboard names chosen before the lookup.
        static readonly Regex LooseKeyRx = new Regex(@"(?<!Name\s*=\s*)""(?<key>[A-Za-z0-9]+_v_[\w\-+.]+|\w*Storyboard)""");

        [Fact]
        public void EveryKeyTheCodeLooksUpIsDefined()
        {
            var xamls = Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories)
                .Select(p => new Xaml(p)).Where(x => x.ClassName != null)
                .ToDictionary(x => x.ClassName);
            var app = xamls["App"].KeysFor(null);
            var faults = new List<string>();

            foreach (var file in CodeFiles()) {
                string code = StripComments(File.ReadAllText(file));
                string name = file.Substring(Src.Length + 1);
                var own = Regex.Matches(code, @"\bclass\s+(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                var taken = new HashSet<int>();

                foreach (Match m in LookupRx.Matches(code)) {
                    taken.Add(m.Groups["key"].Index - 1);
                    string recv = m.Groups["recv"].Success ? m.Groups["recv"].Value : "this";
                    var scopes = new List<Dictionary<string, string>>();
                    string where;
                    if (recv == "this" || recv == "base") {
                        where = string.Join("/", own);
                        scopes.AddRange(own.Where(xamls.ContainsKey).Select(c => xamls[c].KeysFor(null)));
                    }
                    else if (recv.EndsWith("Application.Current") || recv == "App.Current") {
                        where = "Application";
                    }
                    else {
                        string elem;
                        string type = ResolveType(code, recv.StartsWith("this.") ? recv.Substring(5) : recv, m.Index, out elem);
                        where = recv + " (" + (type ?? "?") + (elem != null ? "." + elem : "") + ")";
                        if (type != null && xamls.ContainsKey(type)) {
                            scopes.Add(xamls[type].KeysFor(elem));
                        }
                    }
                    scopes.Add(app);
                    Check(faults, name, code, m, where, scopes, m.Groups["type"].Success ? m.Groups["type"].Value : null);
                }

                var ownScopes = own.Where(xamls.ContainsKey).Select(c => xamls[c].KeysFor(null)).ToList();
                ownScopes.Add(app);
                foreach (Match m in LooseKeyRx.Matches(code)) {
                    if (!taken.Contains(m.Index)) {
                        Check(faults, name, code, m, string.Join("/", own), ownScopes, null);
                    }
                }
            }

            Assert.True(faults.Count == 0, faults.Count + " keys not found:\n" + string.Join("\n", faults));
        }

        [Fact]
        public void PackUrisPointAtResourcesOfThisAssembly()
        {
            string csproj = File.ReadAllText(Path.Combine(Project, "CA301UI.csproj"));
            string assembly = Regex.Match(csproj, @"<AssemblyName>(.*?)</AssemblyName>").Groups[1].Value;
            var shipped = new HashSet<string>(
                Regex.Matches(csproj, @"<Resource\s+Include=""([^""]+)""").Cast<Match>()
                    .Select(m => m.Groups[1].Value.Replace('\\', '/')), StringComparer.OrdinalIgnoreCase);
            var faults = new List<string>();

            foreach (var file in Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories)) {
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"/(?<asm>[^/;""]+);component/(?<path>[^""]+)")) {
                    string path = m.Groups["path"].Value;
                    if (m.Groups["asm"].Value != assembly || !shipped.Contains(path)
                        || !File.Exists(Path.Combine(Project, path))) {
                        faults.Add(file.Substring(Src.Length + 1) + ": " + m.Value);
                    }
                }
            }

            Assert.True(faults.Count == 0, "pack URIs of no shipped resource:\n" + string.Join("\n", faults));
        }

        static void Check(List<string> faults, string file, string code, Match m, string where,
                          List<Dictionary<string, string>> scopes, string castType)
        {
            string key = m.Groups["key"].Value;
            var scope = scopes.FirstOrDefault(s => s.ContainsKey(key));
            string at = file + ":" + (code.Take(m.Index).Count(c => c == '\n') + 1) + " " + key + " on " + where;
            if (scope == null) {
                faults.Add(at);
            }
            else if (castType != null) {
                string want = castType.Substring(castType.LastIndexOf('.') + 1);
                want = want == "string" ? "String" : want;
                if (scope[key] != want) {
                    faults.Add(at + ": defined as " + scope[key] + ", read as " + want);
                }
            }
        }

        /// <summary>
        /// Follows the code to the control a lookup is made on: "x = new T(", "x = y.Element;" (an
        /// element of y's XAML), or the declared type.
        /// </summary>
        static string ResolveType(string code, string variable, int before, out string element)
        {
            element = null;
            if (variable.Contains(".")) {
                int dot = variable.LastIndexOf('.');
                element = variable.Substring(dot + 1);
                string ignored;
                return ResolveType(code, variable.Substring(0, dot), before, out ignored);
            }
            string v = Regex.Escape(variable);
            Match m = Last(code, @"\b" + v + @"\s*=\s*new\s+([\w\.]+)\s*\(", before);
            if (m != null) {
                return Short(m.Groups[1].Value);
            }
            m = Last(code, @"\b" + v + @"\s*=\s*(?:this\.)?(\w+)\.(\w+)\s*;", before);
            if (m != null) {
                string ignored;
                element = m.Groups[2].Value;
                return ResolveType(code, m.Groups[1].Value, m.Index, out ignored);
            }
            m = Last(code, @"([\w\.]+)\s+" + v + @"\s*[;=]", before);
            return m != null ? Short(m.Groups[1].Value) : null;
        }

        static Match Last(string code, string pattern, int before)
        {
            var all = Regex.Matches(code, pattern).Cast<Match>().ToList();
            return all.LastOrDefault(x => x.Index < before) ?? all.FirstOrDefault();
        }

        static string Short(string type)
        {
            return type.Substring(type.LastIndexOf('.') + 1);
        }

        static IEnumerable<string> CodeFiles()
        {
            return Directory.GetFiles(Src, "*.cs", SearchOption.AllDirectories)
                .Where(p => !p.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                .OrderBy(p => p);
        }

        /// <summary>Blanks comments, keeping offsets and line breaks, so commented-out lookups don't count.</summary>
        static string StripComments(string s)
        {
            var sb = new StringBuilder(s);
            int i = 0, n = s.Length;
            while (i < n) {
                if (s[i] == '/' && i + 1 < n && s[i + 1] == '/') {
                    while (i < n && s[i] != '\n') sb[i++] = ' ';
                }
                else if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') {
                    int end = s.IndexOf("*/", i + 2);
                    end = end < 0 ? n : end + 2;
                    for (; i < end; i++) if (s[i] != '\n') sb[i] = ' ';
                }
                else if (s[i] == '@' && i + 1 < n && s[i + 1] == '"') {
                    for (i += 2; i < n; i++) {
                        if (s[i] == '"') {
                            if (i + 1 < n && s[i + 1] == '"') { i++; continue; }
                            break;
                        }
                    }
                    i++;
                }
                else if (s[i] == '"' || s[i] == '\'') {
                    char q = s[i];
                    for (i++; i < n && s[i] != q && s[i] != '\n'; i++) {
                        if (s[i] == '\\') i++;
                    }
                    i++;
                }
                else {
                    i++;
                }
            }
            return sb.ToString();
        }

        static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "CA301.slnx"))) {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary>One XAML file: its x:Class and the keys visible from an element up to its root.</summary>
        class Xaml
        {
            readonly string m_path;
            readonly XDocument m_doc;
            public readonly string ClassName;

            public Xaml(string path)
            {
                m_path = path;
                m_doc = XDocument.Load(path);
                var cls = (string)m_doc.Root.Attribute(X + "Class");
                ClassName = cls == null ? null : Short(cls);
            }

            /// <summary>Nearest resources first, as FindResource walks up from the element.</summary>
            public Dictionary<string, string> KeysFor(string element)
            {
                XElement start = element == null ? m_doc.Root
                    : m_doc.Root.DescendantsAndSelf().FirstOrDefault(e =>
                        (string)e.Attribute(X + "Name") == element || (string)e.Attribute("Name") == element);
                var keys = new Dictionary<string, string>();
                for (XElement e = start; e != null; e = e.Parent) {
                    foreach (var res in e.Elements().Where(c => c.Name.LocalName.EndsWith(".Resources"))) {
                        foreach (var c in res.Elements()) {
                            Collect(c, Path.GetDirectoryName(m_path), keys);
                        }
                    }
                }
                return keys;
            }

            static void Collect(XElement e, string dir, Dictionary<string, string> keys)
            {
                if (e.Name.LocalName == "ResourceDictionary") {
                    var source = (string)e.Attribute("Source");
                    if (source != null) {
                        string path = Path.Combine(dir, source.Replace('/', Path.DirectorySeparatorChar));
                        var doc = XDocument.Load(path);
                        Collect(doc.Root, Path.GetDirectoryName(path), keys);
                    }
                    foreach (var merged in e.Elements().Where(c => c.Name.LocalName == "ResourceDictionary.MergedDictionaries")
                                            .SelectMany(c => c.Elements())) {
                        Collect(merged, dir, keys);
                    }
                    foreach (var c in e.Elements().Where(c => !c.Name.LocalName.Contains("."))) {
                        Collect(c, dir, keys);
                    }
                    return;
                }
                var key = (string)e.Attribute(X + "Key");
                if (key != null && !keys.ContainsKey(key)) {
                    keys[key] = e.Name.LocalName;
                }
            }
        }
    }
}
