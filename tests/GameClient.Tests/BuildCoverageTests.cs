/*
 * Checks that the built ClientModels and GameClient assemblies hold a type for every type declared
 * in those two folders' source files, except in the files listed in the README's table. Source
 * files are scanned with a regular expression and compared by bare type name against the types
 * reflected from the assemblies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class BuildCoverageTests
{
    /// <summary>
    /// Captures the declared name after any modifiers, and for a delegate lazily skips its return
    /// type first: "public delegate void Tick(int n)" yields Tick, and "sealed partial class
    /// Pool&lt;T&gt;" yields Pool.
    /// </summary>
    static readonly Regex Declaration = new Regex(@"^\s*(?:(?:public|internal|private|protected|static|sealed|abstract|partial|new|readonly|unsafe)\s+)*(?:class|struct|interface|enum|delegate\s+[\w<>\[\],\s.]+?)\s+(\w+)", RegexOptions.Multiline);

    /// <summary>
    /// Every type that a file of the ClientModels and GameClient folders declares is in the ClientModels or GameClient assembly,
    /// but those declared in the files the README leaves out of the build.
    /// </summary>
    [Fact]
    public void EveryDeclaredTypeIsBuiltButTheReadmesList()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the test's output folder to the folder that holds the solution file.
        while (!File.Exists(Path.Combine(root, "GameClient.sln")))
            root = Path.GetDirectoryName(root);
        HashSet<string> leftOut = new HashSet<string>(Regex.Matches(File.ReadAllText(Path.Combine(root, "README.md")), @"^\| `(GameClient/[^`]+\.cs)` \|", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value));
        // Generic type names lose their arity suffix, so List`1 compares as List.
        HashSet<string> built = new HashSet<string>(new[] { typeof(MnMSerializer).Assembly, typeof(GameOperations).Assembly }
            .SelectMany(a => a.GetTypes()).Select(t => t.Name.Split('`')[0]));

        List<string> missing = new List<string>();
        foreach (string part in new[] { "ClientModels", "GameClient" })
            foreach (string file in Directory.GetFiles(Path.Combine(root, part), "*.cs", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                // Build output folders hold no declarations to check.
                if (leftOut.Contains(relative) || relative.Contains("/bin/") || relative.Contains("/obj/"))
                    continue;
                foreach (Match m in Declaration.Matches(File.ReadAllText(file)))
                    if (!built.Contains(m.Groups[1].Value))
                        missing.Add(relative + ": " + m.Groups[1].Value);
            }

        // The README's table must name exactly two left-out files.
        Assert.Equal(2, leftOut.Count);
        Assert.Empty(missing);
    }
}
