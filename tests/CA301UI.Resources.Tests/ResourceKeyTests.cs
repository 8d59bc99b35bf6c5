/*
 * Checks a WPF project's code and XAML as text and XML, without loading WPF. Lookups finds each
 * resource lookup in the compiled C# files, with comments blanked first. It follows each lookup's
 * receiver to a XAML class with ResolveType and pairs each key with an ordered list of key
 * dictionaries from Xaml.KeysFor, the application's last. The first two tests and the storyboard
 * half of the fourth use those lookups; the rest read the XAML directly for resource references,
 * storyboard targets, transform shapes and pack URIs. Each test gathers every fault into a list
 * before asserting that it is empty, so one run reports them all.
 */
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
        /// <summary>
        /// Static fields initialize in textual order, so Project is set before Src is built from
        /// it; Project is the 004_CA301UI folder under the directory that holds CA301.slnx.
        /// </summary>
        static readonly string Project = Path.Combine(FindRepoRoot(), "004_CA301UI");
        static readonly string Src = Path.Combine(Project, "src");

        /// <summary>
        /// Matches one lookup with its surroundings: an optional leading cast (type), an optional
        /// dotted receiver (recv), then FindResource or TryFindResource of a literal (key) or a
        /// variable (var), or Resources["literal"], then an optional as or is (type). For
        /// (Storyboard)m_view.FindResource("OpenStoryboard") it gives type Storyboard, recv m_view
        /// and key OpenStoryboard; a bare FindResource(name) gives var name and no recv.
        /// </summary>
        static readonly Regex LookupRx = new Regex(
            @"(?:\(\s*(?<type>[\w\.]+)\s*\)\s*)?(?:(?<recv>[A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)\s*\.\s*)?(?<!\w)(?:(?:Try)?FindResource\s*\(\s*(?:""(?<key>[^""]*)""|(?<var>[A-Za-z_]\w*))\s*\)|Resources\s*\[\s*""(?<key>[^""]*)""\s*\])(?:\s*\)?\s*(?:as|is)\s+(?<type>[\w\.]+))?");
        // "x.RenderTransform as TransformGroup).Children[3] as TranslateTransform" and the (TransformGroup) cast form.
        static readonly Regex TransformCastRx = new Regex(
            @"(?<recv>[\w\.]+)\.RenderTransform\s*(?:as\s+TransformGroup\s*)?\)\s*\.\s*Children\s*\[\s*(?<n>\d+)\s*\]\s*\)?\s*as\s+(?<type>\w+)");
        /// <summary>
        /// Reads a Storyboard.TargetProperty such as
        /// (UIElement.RenderTransform).(TransformGroup.Children)[3].(TranslateTransform.X) into n =
        /// 3 and type TranslateTransform; without the Children part n is absent and the transform
        /// itself must be of that type.
        /// </summary>
        static readonly Regex TransformPathRx = new Regex(@"^\(UIElement\.RenderTransform\)\.(?:\(TransformGroup\.Children\)\[(?<n>\d+)\]\.)?\((?<type>\w+)\.");
        // Keys handed over in variables: alert message keys (ShowAlertDialog, ErrConfirmDataWK) and
        // storyboard names chosen before the lookup.
        static readonly Regex LooseKeyRx = new Regex(@"(?<!Name\s*=\s*)""(?<key>[A-Za-z0-9]+_v_[\w\-+.]+|[A-Za-z]\w*Storyboard)""");

        /// <summary>
        /// Every lookup, loose keys included, must find its key in one of its scopes. A lookup that
        /// is cast, or tested with as or is, must also find an element of that type, since a wrong
        /// type gives a cast exception or a null at run time.
        /// </summary>
        [Fact]
        public void EveryKeyTheCodeLooksUpIsDefined()
        {
            var faults = new List<string>();
            foreach (var l in Lookups(true)) {
                // Scopes are ordered nearest first, so the first one holding the key is the
                // definition FindResource would return.
                var scope = l.Scopes.FirstOrDefault(s => s.ContainsKey(l.Key));
                if (scope == null) {
                    faults.Add(l.At);
                }
                else if (l.CastType != null) {
                    string want = Short(l.CastType);
                    // Cast types are compared by short name with the XAML element's local name;
                    // the C# keyword string maps to String, so (string)FindResource("Title") needs
                    // an element such as sys:String x:Key="Title".
                    want = want == "string" ? "String" : want;
                    if (scope[l.Key].Name.LocalName != want) {
                        faults.Add(l.At + ": defined as " + scope[l.Key].Name.LocalName + ", read as " + want);
                    }
                }
            }

            Assert.True(faults.Count == 0, faults.Count + " keys not found:\n" + string.Join("\n", faults));
        }

        /// <summary>
        /// The list controllers hand these storyboards to MoveCtrlWk, which keeps the first key frame
        /// of the X and Y translate animations and moves nothing animated without them.
        /// </summary>
        [Fact]
        public void MoveStoryboardsAnimateTheTranslateOfTheirElement()
        {
            var faults = new List<string>();
            foreach (var l in Lookups(false)) {
                // The statements from the lookup to the end of its block.
                string after = l.Code.Substring(l.Index);
                // Cuts the text at the first brace, so only statements up to the end of the
                // enclosing block or the start of a nested one are searched; with no brace
                // IndexOfAny gives -1 and the text becomes empty.
                after = after.Substring(0, Math.Max(0, after.IndexOfAny(new[] { '{', '}' })));
                // The variable handed on is the first argument of SetMoveStoryboard or the last
                // argument of a CreateCtrl call.
                var use = Regex.Match(after, @"SetMoveStoryboard\s*\(\s*(?<v>\w+)|CreateCtrl\s*\([^;]*,\s*(?<v>\w+)\s*\)");
                // Takes up to 200 characters ending at the lookup and reads the variable being
                // assigned, as in "sb = " before (Storyboard)FindResource(...); the lookup is
                // checked only when that variable is the one handed on.
                var assigned = Regex.Match(l.Code.Substring(Math.Max(0, l.Index - 200), Math.Min(200, l.Index)), @"(\w+)\s*=\s*[\w\.]*$");
                if (!use.Success || !assigned.Success || use.Groups["v"].Value != assigned.Groups[1].Value) {
                    continue;
                }
                var scope = l.Scopes.FirstOrDefault(s => s.ContainsKey(l.Key));
                // Passes when a direct child of the storyboard is a DoubleAnimationUsingKeyFrames
                // with at least one key frame whose target reaches X or Y of the
                // TranslateTransform at child 3 of the TransformGroup; an undefined key also
                // counts as a fault here.
                bool moves = scope != null && scope[l.Key].Elements()
                    .Where(a => a.Name.LocalName == "DoubleAnimationUsingKeyFrames" && a.Elements().Any())
                    .Select(a => (string)a.Attribute("Storyboard.TargetProperty") ?? "")
                    .Any(t => t.Contains("(TransformGroup.Children)[3].(TranslateTransform.X)")
                           || t.Contains("(TransformGroup.Children)[3].(TranslateTransform.Y)"));
                if (!moves) {
                    faults.Add(l.At);
                }
            }

            Assert.True(faults.Count == 0, "move storyboards without translate key frames:\n" + string.Join("\n", faults));
        }

        /// <summary>
        /// Loading a XAML throws on a StaticResource it can't find (a key of the file is found only
        /// above the reference, in resources of an enclosing element), and Storyboard.Begin(this) on
        /// a TargetName that names no element of the view or lacks the RenderTransform it animates.
        /// </summary>
        [Fact]
        public void XamlReferencesResolveInTheirFile()
        {
            // Keys visible from App.xaml's root, the last place a XAML reference can resolve.
            var app = new Xaml(Path.Combine(Src, "App.xaml")).KeysFor(null);
            var faults = new List<string>();
            foreach (var file in Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories)) {
                var xaml = new Xaml(file);
                var doc = xaml.Doc;
                // Every keyed element of this file at any depth; keys reached only through a
                // Source dictionary of the file are not among them, so such references pass only
                // when the application also has the key.
                var keys = doc.Descendants().Where(e => e.Attribute(X + "Key") != null).ToList();
                foreach (var a in doc.Descendants().Where(e => e.Attribute("Storyboard.TargetName") != null)) {
                    // The target is looked up by x:Name or Name anywhere in the file; a
                    // TargetProperty through RenderTransform also needs that transform on the
                    // element, an absent n meaning the transform itself.
                    var target = xaml.Element((string)a.Attribute("Storyboard.TargetName"));
                    Match path = TransformPathRx.Match((string)a.Attribute("Storyboard.TargetProperty") ?? "");
                    if (target == null || path.Success && !HasTransform(target, path.Groups["n"].Success ? int.Parse(path.Groups["n"].Value) : -1, path.Groups["type"].Value)) {
                        faults.Add(file.Substring(Src.Length + 1) + ": TargetName " + (string)a.Attribute("Storyboard.TargetName") + " " + path.Value);
                    }
                }
                // Pairs every attribute value with its element and adds a markup string built from
                // element-syntax StaticResource or DynamicResource with a ResourceKey attribute,
                // so both forms go through one regex; other elements add an empty string that
                // matches nothing.
                var refs = doc.Descendants().SelectMany(e => e.Attributes().Select(a => Tuple.Create(e, a.Value))
                    .Concat(new[] { Tuple.Create(e, Regex.IsMatch(e.Name.LocalName, "^(Static|Dynamic)Resource$") ? "{" + e.Name.LocalName + " " + (string)e.Attribute("ResourceKey") + "}" : "") }));
                foreach (var r in refs) {
                    // Accepts forms such as {StaticResource Key} and {DynamicResource
                    // ResourceKey=Key}; the key runs to the first space or closing brace.
                    foreach (Match m in Regex.Matches(r.Item2, @"\{(Static|Dynamic)Resource\s+(?:ResourceKey=)?([^}\s]+)\s*\}")) {
                        string key = m.Groups[2].Value;
                        var defs = keys.Where(d => (string)d.Attribute(X + "Key") == key);
                        if (m.Groups[1].Value == "Static") {
                            // A StaticResource must come after its definition in document order
                            // and lie inside the element that owns it: a key in one Grid's
                            // Grid.Resources serves only that Grid's content after it. A
                            // DynamicResource may be defined anywhere in the file.
                            defs = defs.Where(d => d.IsBefore(r.Item1) && Owner(d).DescendantsAndSelf().Contains(r.Item1));
                        }
                        // Application keys satisfy either kind of reference in every file.
                        if (!defs.Any() && !app.ContainsKey(key)) {
                            faults.Add(file.Substring(Src.Length + 1) + ": " + m.Value);
                        }
                    }
                }
            }

            Assert.True(faults.Count == 0, "XAML references that resolve nowhere:\n" + string.Join("\n", faults));
        }

        /// <summary>
        /// The list controllers take child n of the TransformGroup of their canvas and of every
        /// element they place (CreateCtrl); an element without it throws as the view is built. The
        /// rotations take key frame k of animation n of the storyboard they just looked up.
        /// </summary>
        [Fact]
        public void ElementsAndStoryboardsHaveTheShapeTheCodeCasts()
        {
            // XAML files without x:Class are left out; two files with the same short class name
            // make ToDictionary throw.
            var xamls = Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories)
                .Select(p => new Xaml(p)).Where(x => x.ClassName != null).ToDictionary(x => x.ClassName);
            var faults = new List<string>();
            foreach (var file in CodeFiles()) {
                string code = StripComments(File.ReadAllText(file));
                foreach (Match m in TransformCastRx.Matches(code)) {
                    string recv = Regex.Replace(m.Groups["recv"].Value, @"^this\.", "");
                    // For CtrlInstance and m_frameWkElement the cast runs on whatever element was
                    // placed, so the second argument of each CreateCtrl call in the file is
                    // checked instead of the receiver.
                    var moved = recv == "CtrlInstance" || recv == "m_frameWkElement"
                        ? Regex.Matches(code, @"CreateCtrl\s*\(\s*\w+\s*,\s*(\w+)\s*,").Cast<Match>().Select(c => c.Groups[1])
                        : new[] { m.Groups["recv"] };
                    foreach (var v in moved) {
                        string elem;
                        // The type is resolved at the variable's own position, so the assignment
                        // nearest above that use decides; an unresolved type, or an element
                        // missing from that XAML, is a fault.
                        string type = ResolveType(code, Regex.Replace(v.Value, @"^this\.", ""), v.Index, out elem);
                        XElement x = type != null && xamls.ContainsKey(type) ? xamls[type].Element(elem) : null;
                        if (x == null || !HasTransform(x, int.Parse(m.Groups["n"].Value), m.Groups["type"].Value)) {
                            // The line number counts newlines before the match; StripComments
                            // keeps every newline, so it matches the source file.
                            faults.Add(file.Substring(Src.Length + 1) + ":" + (code.Take(m.Index).Count(c => c == '\n') + 1) + " " + v.Value + " (" + type + ")");
                        }
                    }
                }
            }
            foreach (var l in Lookups(false)) {
                var assigned = Regex.Match(l.Code.Substring(Math.Max(0, l.Index - 200), Math.Min(200, l.Index)), @"(\w+)\s*=\s*[\w\.]*$");
                var scope = l.Scopes.FirstOrDefault(s => s.ContainsKey(l.Key));
                string after = l.Code.Substring(l.Index);
                // Without an assigned variable the searched text is empty, so the pattern built
                // from an empty name finds nothing.
                after = assigned.Success ? after.Substring(0, Math.Max(0, after.IndexOfAny(new[] { '{', '}' }))) : "";
                // Matches uses such as sb.Children[1] as
                // DoubleAnimationUsingKeyFrames).KeyFrames[2]: group 1 is the animation index,
                // group 2 the key frame index.
                foreach (Match c in Regex.Matches(after, @"\b" + assigned.Groups[1].Value + @"\.Children\s*\[\s*(\d+)\s*\][\s\)]*(?:as\s+\w+[\s\)]*)?\.\s*KeyFrames[\s\)]*\[\s*(\d+)\s*\]")) {
                    var anims = scope == null ? new List<XElement>() : scope[l.Key].Elements().ToList();
                    int n = int.Parse(c.Groups[1].Value);
                    // Animation n is the n-th direct child of the storyboard and must be a
                    // ...UsingKeyFrames holding more than k frames; Children[1] with KeyFrames[2]
                    // needs a second child with at least three frames. A key found in no scope
                    // leaves no animations, so any such use is a fault.
                    if (n >= anims.Count || !anims[n].Name.LocalName.EndsWith("UsingKeyFrames")
                        || anims[n].Elements().Count() <= int.Parse(c.Groups[2].Value)) {
                        faults.Add(l.At + ": " + c.Value);
                    }
                }
            }

            Assert.True(faults.Count == 0, "elements and storyboards without the shape the code casts:\n" + string.Join("\n", faults));
        }

        [Fact]
        public void PackUrisPointAtResourcesOfThisAssembly()
        {
            // Each pack URI in the XAML must name this project's AssemblyName and a path listed as
            // a Resource item in the csproj, and that file must exist under the project folder.
            string csproj = File.ReadAllText(Path.Combine(Project, "CA301UI.csproj"));
            string assembly = Regex.Match(csproj, @"<AssemblyName>(.*?)</AssemblyName>").Groups[1].Value;
            // Resource items are compared with forward slashes and ignoring case, and the URI's
            // path must equal an item exactly.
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

        class Lookup
        {
            /// <summary>
            /// Key is the looked-up key; CastType is the type it is cast to or tested against, or
            /// null; At is the text shown in a fault; Code is the comment-blanked file; Index is
            /// where the match starts in Code.
            /// </summary>
            public string Key, CastType, At, Code;
            public int Index;
            /// <summary>
            /// Tried in order; the first dictionary that holds Key is taken as the definition.
            /// </summary>
            public List<Dictionary<string, XElement>> Scopes;
        }

        /// <summary>
        /// Every literal key of a FindResource/TryFindResource/Resources[] call, with the resources it
        /// can be found in: those of the element it is called on (followed through the code), then the
        /// application's. With loose, also the keys handed over in variables (checked against the
        /// file's own views and the application).
        /// </summary>
        static IEnumerable<Lookup> Lookups(bool loose)
        {
            // Classes come from x:Class; App must be among them, or the indexer below throws
            // KeyNotFoundException.
            var xamls = Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories)
                .Select(p => new Xaml(p)).Where(x => x.ClassName != null)
                .ToDictionary(x => x.ClassName);
            var app = xamls["App"].KeysFor(null);

            foreach (var file in CodeFiles()) {
                string code = StripComments(File.ReadAllText(file));
                string name = file.Substring(Src.Length + 1);
                // Classes declared in this file; those with a XAML supply the root-level keys that
                // a this or base lookup can reach.
                var own = Regex.Matches(code, @"\bclass\s+(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                var ownScopes = own.Where(xamls.ContainsKey).Select(c => xamls[c].KeysFor(null)).ToList();
                // Records the position of each literal key's opening quote, which is where
                // LooseKeyRx would match the same literal, so the loose pass skips it; a variable
                // lookup adds -1, which no match has.
                var taken = new HashSet<int>();

                foreach (Match m in LookupRx.Matches(code)) {
                    taken.Add(m.Groups["key"].Index - 1);
                    // A variable key stands for every key its last assignment can yield, each
                    // reported as its own lookup; a literal gives one.
                    var keys = m.Groups["var"].Success ? JoinedKeys(code, m.Groups["var"].Value, m.Index) : new[] { m.Groups["key"].Value };
                    string recv = m.Groups["recv"].Success ? m.Groups["recv"].Value : "this";
                    var scopes = new List<Dictionary<string, XElement>>();
                    string where;
                    // this and base search the XAML of classes declared in the file;
                    // Application.Current gets only the application's keys; any other receiver is
                    // followed to a control type and element whose keys are gathered from that
                    // element up.
                    if (recv == "this" || recv == "base") {
                        where = string.Join("/", own);
                        scopes.AddRange(ownScopes);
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
                    // Application resources are searched last, after any element scopes.
                    scopes.Add(app);
                    foreach (string key in keys) {
                        yield return Make(name, code, m, key, where, scopes, m.Groups["type"].Success ? m.Groups["type"].Value : null);
                    }
                }

                // Loose keys are literals of the alert-key or Storyboard shape not already taken
                // by a lookup, checked against the file's views and the application, with no cast
                // type.
                if (loose) {
                    var scopes = ownScopes.Concat(new[] { app }).ToList();
                    foreach (Match m in LooseKeyRx.Matches(code)) {
                        if (!taken.Contains(m.Index)) {
                            yield return Make(name, code, m, m.Groups["key"].Value, string.Join("/", own), scopes, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// At reads as file:line key on where, the line found by counting newlines before the
        /// match.
        /// </summary>
        static Lookup Make(string file, string code, Match m, string key, string where, List<Dictionary<string, XElement>> scopes, string castType)
        {
            return new Lookup {
                Key = key, CastType = castType, Code = code, Index = m.Index, Scopes = scopes,
                At = file + ":" + (code.Take(m.Index).Count(c => c == '\n') + 1) + " " + key + " on " + where,
            };
        }

        /// <summary>
        /// The keys a variable holds at a lookup when its last assignment joins string literals,
        /// e.g. (a ? "x" : "y") + "_Storyboard"; none when a part of it holds no literal.
        /// </summary>
        static IEnumerable<string> JoinedKeys(string code, string variable, int before)
        {
            // Finds the last assignment of the variable before the lookup, skipping == comparisons
            // and names that end a longer identifier or a member access such as other.name.
            Match m = Regex.Matches(code.Substring(0, before), @"(?<![\w\.])" + variable + @"\s*=(?!=)([^;]*);").Cast<Match>().LastOrDefault();
            IEnumerable<string> keys = new[] { "" };
            // Splits the right side at plus signs outside string literals (an even number of
            // quotes follows), then builds every combination: (open ? "Open" : "Close") +
            // "_Storyboard" gives Open_Storyboard and Close_Storyboard. A part with no literal, or
            // a missing assignment, empties the list.
            foreach (string part in m == null ? new[] { "" } : Regex.Split(m.Groups[1].Value, @"\+(?=(?:[^""]*""[^""]*"")*[^""]*$)")) {
                var literals = Regex.Matches(part, @"""([^""]*)""").Cast<Match>().Select(l => l.Groups[1].Value).ToList();
                keys = keys.SelectMany(k => literals.Select(l => k + l)).ToList();
            }
            return keys;
        }

        /// <summary>The element's RenderTransform is type (child &lt; 0), or a TransformGroup whose child'th child is.</summary>
        static bool HasTransform(XElement element, int child, string type)
        {
            // Only the property-element form, such as Canvas.RenderTransform, is read, and its
            // first child is taken as the transform.
            XElement t = element.Elements().Where(c => c.Name.LocalName.EndsWith(".RenderTransform")).SelectMany(c => c.Elements()).FirstOrDefault();
            var parts = t == null ? new List<XElement>() : child < 0 ? new List<XElement> { t }
                : t.Name.LocalName == "TransformGroup" ? t.Elements().ToList() : new List<XElement>();
            // With child 3 and TranslateTransform the RenderTransform must be a TransformGroup
            // whose fourth child is a TranslateTransform; a negative child checks the transform
            // itself.
            return Math.Max(child, 0) < parts.Count && parts[Math.Max(child, 0)].Name.LocalName == type;
        }

        /// <summary>The element whose resources hold a keyed resource: its references must lie inside it.</summary>
        static XElement Owner(XElement resource)
        {
            // Steps from the keyed element past a ResourceDictionary wrapper and an X.Resources
            // property element to the element that owns the resources; a file-root
            // ResourceDictionary owns itself, so its keys serve the whole file.
            XElement dict = resource.Parent;
            if (dict.Name.LocalName == "ResourceDictionary" && dict.Parent != null) {
                dict = dict.Parent;
            }
            return dict.Name.LocalName.EndsWith(".Resources") ? dict.Parent : dict;
        }

        /// <summary>
        /// Follows the code to the control a lookup is made on: "x = new T(", "x = y.Element;" (an
        /// element of y's XAML), or the declared type.
        /// </summary>
        static string ResolveType(string code, string variable, int before, out string element)
        {
            element = null;
            // For a dotted name the last segment is the element and the rest is resolved as the
            // control: m_view.ListCanvas gives the type of m_view and the element ListCanvas.
            if (variable.Contains(".")) {
                int dot = variable.LastIndexOf('.');
                element = variable.Substring(dot + 1);
                string ignored;
                return ResolveType(code, variable.Substring(0, dot), before, out ignored);
            }
            string v = Regex.Escape(variable);
            // Tried in order: the latest "x = new T(", then "x = y.z;", which makes z an element
            // of y's type, then a declaration "T x" followed by a semicolon, equals sign, comma or
            // closing parenthesis, as for a field, local or parameter.
            Match m = Last(code, @"\b" + v + @"\s*=\s*new\s+([\w\.]+)\s*\(", before);
            if (m != null) {
                return Short(m.Groups[1].Value);
            }
            m = Last(code, @"\b" + v + @"\s*=\s*(?:this\.)?(\w+)\.(\w+)\s*;", before);
            if (m != null) {
                string ignored;
                element = m.Groups[2].Value;
                // y is resolved at the assignment's own position, and any element its own chain
                // yields is dropped in favour of z.
                return ResolveType(code, m.Groups[1].Value, m.Index, out ignored);
            }
            m = Last(code, @"([\w\.]+)\s+" + v + @"\s*[;=,)]", before);
            return m != null ? Short(m.Groups[1].Value) : null;
        }

        static Match Last(string code, string pattern, int before)
        {
            var all = Regex.Matches(code, pattern).Cast<Match>().ToList();
            // Prefers the last match before the position; with none there, falls back to the first
            // match anywhere, as for a field assigned further down in a constructor.
            return all.LastOrDefault(x => x.Index < before) ?? all.FirstOrDefault();
        }

        static string Short(string type)
        {
            // System.Windows.Media.Animation.Storyboard gives Storyboard; a name without a dot
            // comes back whole.
            return type.Substring(type.LastIndexOf('.') + 1);
        }

        /// <summary>The .cs files the build compiles: those under src less the csproj's Compile Remove items.</summary>
        static IEnumerable<string> CodeFiles()
        {
            var removed = Regex.Matches(File.ReadAllText(Path.Combine(Project, "CA301UI.csproj")), @"<Compile\s+Remove=""([^""]+)""")
                .Cast<Match>().SelectMany(m => m.Groups[1].Value.Split(';'))
                .Select(item => new Regex("^" + Regex.Escape(item.Trim().Replace('\\', '/'))
                    .Replace(@"\*\*/", "(.*/)?").Replace(@"\*\*", ".*").Replace(@"\*", "[^/]*") + "$", RegexOptions.IgnoreCase))
                .ToList();
            // Files under obj are skipped, and the list is sorted so faults come out in a stable
            // order.
            return Directory.GetFiles(Src, "*.cs", SearchOption.AllDirectories)
                .Where(p => !p.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                .Where(p => !removed.Any(r => r.IsMatch(p.Substring(Project.Length + 1).Replace('\\', '/'))))
                .OrderBy(p => p);
        }

        /// <summary>Blanks comments, keeping offsets and line breaks, so commented-out lookups don't count.</summary>
        static string StripComments(string s)
        {
            var sb = new StringBuilder(s);
            int i = 0, n = s.Length;
            while (i < n) {
                // Line comments are blanked up to the newline; block comments keep their newlines;
                // an unclosed block comment blanks to the end of the text.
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
                    // Regular string and char literals are stepped over, skipping the character
                    // after each backslash and stopping at a line break.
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
            // Walks up from the test's base directory to the first folder that holds CA301.slnx.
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
            public XDocument Doc { get { return m_doc; } }

            public Xaml(string path)
            {
                m_path = path;
                m_doc = XDocument.Load(path);
                // ClassName keeps only the part after the last dot of x:Class.
                var cls = (string)m_doc.Root.Attribute(X + "Class");
                ClassName = cls == null ? null : Short(cls);
            }

            /// <summary>Nearest resources first, as FindResource walks up from the element.</summary>
            public Dictionary<string, XElement> KeysFor(string element)
            {
                // An element name that isn't found gives a null start and so no keys.
                XElement start = Element(element);
                var keys = new Dictionary<string, XElement>();
                // Walks from the element to the root, reading each X.Resources property element on
                // the way; since an existing key is kept, a key nearer the element shadows the
                // same key further up.
                for (XElement e = start; e != null; e = e.Parent) {
                    foreach (var res in e.Elements().Where(c => c.Name.LocalName.EndsWith(".Resources"))) {
                        foreach (var c in res.Elements()) {
                            Collect(c, Path.GetDirectoryName(m_path), keys);
                        }
                    }
                }
                return keys;
            }

            /// <summary>The root, or the element of that name.</summary>
            public XElement Element(string name)
            {
                // Matches x:Name or Name and takes the first such element in document order.
                return name == null ? m_doc.Root : m_doc.Root.DescendantsAndSelf().FirstOrDefault(e =>
                    (string)e.Attribute(X + "Name") == name || (string)e.Attribute("Name") == name);
            }

            static void Collect(XElement e, string dir, Dictionary<string, XElement> keys)
            {
                // A ResourceDictionary contributes its Source file first, then its merged
                // dictionaries, then its own entries; because the first key wins, that order
                // decides which definition is recorded for a repeated key.
                if (e.Name.LocalName == "ResourceDictionary") {
                    var source = (string)e.Attribute("Source");
                    if (source != null) {
                        // Source is read as a path relative to the folder of the file holding the
                        // dictionary, and the loaded file's own Sources resolve from its folder.
                        string path = Path.Combine(dir, source.Replace('/', Path.DirectorySeparatorChar));
                        var doc = XDocument.Load(path);
                        Collect(doc.Root, Path.GetDirectoryName(path), keys);
                    }
                    foreach (var merged in e.Elements().Where(c => c.Name.LocalName == "ResourceDictionary.MergedDictionaries")
                                            .SelectMany(c => c.Elements())) {
                        Collect(merged, dir, keys);
                    }
                    // Property elements such as ResourceDictionary.MergedDictionaries are skipped
                    // here, having been read above.
                    foreach (var c in e.Elements().Where(c => !c.Name.LocalName.Contains("."))) {
                        Collect(c, dir, keys);
                    }
                    return;
                }
                var key = (string)e.Attribute(X + "Key");
                // Only elements with x:Key are recorded; an element without one, such as a Style
                // keyed only by TargetType, adds nothing.
                if (key != null && !keys.ContainsKey(key)) {
                    keys[key] = e;
                }
            }
        }
    }
}
