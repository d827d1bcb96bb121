/*
 * Exercises the INI configuration classes, where INIFile holds named sections, each a map of keys
 * to INIProperty values with defaults. A file is built with defaults, edited, saved to disk and
 * loaded back; Load resets keys to their defaults before taking the values present in the file.
 * RawLoad reads a stream into sections without predefined defaults. INIKeyComparer supplies value
 * escaping and key matching that ignores case and extra whitespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.UseFullness
{
    public class IniTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own directory under the temp path, since xUnit builds a new class
        /// instance per test; Dispose removes the directory and everything written into it.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static INIFile MakeConfig()
        {
            // The name given here becomes the file name, so the file is saved as Game.ini.
            var file = new INIFile("Game");
            file.Add("Graphics");
            file["Graphics"].Add("ScreenRes", "1280x720");
            file["Graphics"].Add("Fullscreen", "False");
            file.Add("Controls");
            file["Controls"].Add("A", "Z");
            file["Controls"].Add("B", "Z"); // same property as A: allowed
            // The third argument keeps this key out of saved files; it still keeps its default
            // when loading.
            file["Controls"].Add("Back", "F6", true);
            return file;
        }

        [Fact]
        public void SavesAndLoadsBackValuesSkippingNoSaving()
        {
            var file = MakeConfig();
            file["Graphics"]["Fullscreen"] = "True";
            // The value holds '=', ';', '#' and a trailing tab, which must survive the save; only
            // the trailing tab is lost on reading back.
            file["Controls"]["A"] = "Odd = value; #1\t";
            file.Save(dir, false);

            string path = Path.Combine(dir, "Game.ini");
            Assert.Equal(path, file.GetPath(dir));
            string text = File.ReadAllText(path);
            Assert.DoesNotContain("Back", text);
            Assert.Contains("[Controls]", text);

            var loaded = MakeConfig();
            // Changing this before loading shows that Load replaces it with the saved value rather
            // than keeping the current one.
            loaded["Graphics"]["ScreenRes"] = "640x480";
            loaded.Load(dir, true);
            Assert.Equal("True", loaded["Graphics"]["Fullscreen"]);
            Assert.Equal("1280x720", loaded["Graphics"]["ScreenRes"]);
            Assert.Equal("Odd = value; #1", loaded["Controls"]["A"]);
            Assert.Equal("F6", loaded["Controls"]["Back"]);
            // Sections keep the order in which they were added.
            Assert.Equal(new[] { "Graphics", "Controls" }, loaded.Names.ToArray());
        }

        [Fact]
        public void LoadKeepsDefaultsForKeysAndFilesMissing()
        {
            // The file writes names in different case and spacing, adds a key and a section the
            // config never declared, and leaves out ScreenRes.
            File.WriteAllText(Path.Combine(dir, "Game.ini"),
                "; a comment\n[ graphics ]\nfullscreen = True\nUnknown = 1\n[Other]\nA = B\n");
            var file = MakeConfig();
            file["Graphics"]["ScreenRes"] = "640x480";
            file.Load(dir, true);
            Assert.Equal("True", file["Graphics"]["Fullscreen"]);
            // ScreenRes is absent from the file, so the earlier 640x480 is dropped and the default
            // returns.
            Assert.True(file["Graphics"].GetProperty("ScreenRes").IsDefault);
            // Keys and sections not declared before loading are ignored rather than added.
            Assert.False(file["Graphics"].ContainsKey("Unknown"));
            Assert.False(file.ContainsName("Other"));

            // Loading from a folder with no file puts Fullscreen back to its default, False.
            file.Load(Path.Combine(dir, "none"), true);
            Assert.Equal("False", file["Graphics"]["Fullscreen"]);
        }

        [Fact]
        public void RawLoadReadsTmadIntoSections()
        {
            // Keys before the first header go into a section named by the empty string, and text
            // after '#' is dropped as a comment.
            const string tmad = "File = bullets.png\nPremultiply = true # why not\n\n" +
                "[Rectangles]\nGlowyBase = 0, 0, 32, 32\nGlowyFuzz=32,0,32,32\n" +
                "[Points]\nDiamond = 64,0\n[rectangles]\nGlowySpray = 0,32,16,16\n";
            var ini = INIFile.RawLoad(new MemoryStream(Encoding.UTF8.GetBytes(tmad)), true);

            // There are three sections: the unnamed one, Rectangles and Points. The second
            // rectangles header merges into the first because names ignore case.
            Assert.Equal(3, ini.Count);
            Assert.Equal("bullets.png", ini[""]["file"]);
            Assert.Equal("true", ini[""]["Premultiply"]);
            var rects = ini["RECTANGLES"];
            Assert.Equal(3, rects.Count);
            Assert.Equal("0, 0, 32, 32", rects["glowybase"]);
            Assert.Equal("32,0,32,32", rects["GlowyFuzz"]);
            // The file's comparer is shared with each section, so every section matches keys the
            // same way.
            Assert.Same(ini.Comparer, rects.Comparer);
            Assert.Same(ini.Comparer, ini[""].Comparer);
            Assert.Equal("64,0", ini["Points"]["Diamond"]);
        }

        [Fact]
        public void RawLoadThrowsOnMalformedLineOnlyWhenAsked()
        {
            // "junk" has no '=' and "= nokey" has no key. With true, either line throws; with
            // false, both are skipped and only File is kept.
            var bytes = Encoding.UTF8.GetBytes("File = a.png\njunk\n= nokey\n");
            Assert.Throws<FormatException>(() => INIFile.RawLoad(new MemoryStream(bytes), true));
            Assert.Single(INIFile.RawLoad(new MemoryStream(bytes), false)[""]);
        }

        [Fact]
        public void KeyComparerEscapesThroughItsTable()
        {
            const string raw = "a=b;c#d\\e\tf\n\0";
            string escaped = INIKeyComparer.Escape(raw);
            // '=' is written in the \x form with four hex digits; ';', '#' and backslash get a
            // plain backslash; tab, newline and the null character become \t, \n and \0.
            Assert.Equal(@"a\x003db\;c\#d\\e\tf\n\0", escaped);
            Assert.Equal(raw, INIKeyComparer.Unescape(escaped));
            // Escape letters are read without regard to case.
            Assert.Equal("\n\t", INIKeyComparer.Unescape(@"\N\T"));
            // A backslash that is not followed by a known escape is kept as written.
            Assert.Equal(@"gfx\pic.png", INIKeyComparer.Unescape(@"gfx\pic.png"));
            // Passing true also escapes non-ASCII characters in the four-digit \x form.
            Assert.Equal(@"caf\x00e9", INIKeyComparer.Escape("caf\u00e9", true));
            Assert.Equal("caf\u00e9", INIKeyComparer.Unescape(@"caf\x00e9"));
            // Matching ignores case and leading or trailing whitespace, and treats a run of spaces
            // and tabs inside a key as one space.
            Assert.True(INIKeyComparer.Equals("  Screen \t Res ", "screen res"));
        }

        [Fact]
        public void LockedSectionRefusesNewKeysAndResetRestoresDefaults()
        {
            var file = MakeConfig();
            var section = file["Controls"];
            section["A"] = "X";
            section.Lock();
            // A locked section refuses new keys, yet Reset can still restore its existing values.
            Assert.Throws<InvalidOperationException>(() => section.Add("C", "V"));
            file.Reset();
            Assert.Equal("Z", section["A"]);
            // Lookup through the collection interface also ignores case, and an INIProperty built
            // from the same value and flag counts as equal.
            Assert.True(((ICollection<KeyValuePair<string, INIProperty>>)section).Contains(
                new KeyValuePair<string, INIProperty>("b", new INIProperty("Z", false))));
        }
    }
}
