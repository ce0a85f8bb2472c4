/*
 * The tests check that preferences and ini entries round-trip through options.ini and that folder
 * paths derive from the working folder set up by TestFolder. They also check that licence text
 * without a matching hash, or a missing licence file, enables no feature. Finally, they check that
 * RawDeserialize reads a packed struct at an offset.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Configuration;
using Xunit;

namespace Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// A key made from a fresh Guid cannot have been written, so GetInt must return the
        /// supplied default, 7.
        /// </summary>
        [Fact]
        public void PreferenceWrittenIsReadBackFromOptionsIni()
        {
            using (var dir = new TestFolder())
            {
                Preferences.Set(Preferences.BumpTestMax, 42);
                string fresh = IniFile.IniReadString(Folders.OptionsIniFile, "Preferences", Preferences.BumpTestMax, "absent");
                Assert.Equal("42", fresh);
                Assert.Equal(7, Preferences.GetInt("NeverWritten" + Guid.NewGuid().ToString("N"), 7));

                // An entry in another section, written between two Sets, must survive the second
                // Set.
                IniFile.IniWriteString(Folders.OptionsIniFile, "Servers", "Licence", "http://127.0.0.1:1/x");
                Preferences.Set(Preferences.BumpTestMax, 43);
                Assert.Equal("43", IniFile.IniReadString(Folders.OptionsIniFile, "Preferences", Preferences.BumpTestMax, ""));
                Assert.Equal("http://127.0.0.1:1/x", IniFile.IniReadString(Folders.OptionsIniFile, "Servers", "Licence", ""));
            }
        }

        [Fact]
        public void FoldersFollowTheWorkingFolder()
        {
            using (var dir = new TestFolder())
            {
                Assert.Equal(Path.Combine(dir.Path, "Corvus"), Folders.TigerCubsRoot);
                Assert.Equal(Path.Combine(dir.Path, "options.ini"), Folders.OptionsIniFile);
                Assert.Equal(Path.Combine(dir.Path, "licence.isu"), Folders.LicenseFile);
                Assert.Equal(Path.Combine(dir.Path, "Archive"), Folders.ArchiveFolder());
                // The arguments ("Q1", "G1") produce the path Corvus/G1/Q1, so the second argument
                // names the outer folder.
                Assert.Equal(Path.Combine(dir.Path, "Corvus", "G1", "Q1", "config.bin"), Folders.InstrumentConfig("Q1", "G1"));
                Folders.SetLastGroup("G7");
                Assert.Equal("G7", Folders.GetLastGroup());
            }
        }

        /// <summary>
        /// The licence fields without a hash. One case appends a 40-hex-digit hash that does not
        /// match, and the other has no hash at all.
        /// </summary>
        const string Body = "LicenceHolder=1234\nLicenceHoldersName=Someone\nWhenCreated=01/01/2026\nFeature=SV|Service|1\n";

        [Theory]
        [InlineData(Body + "Hash=0123456789abcdef0123456789abcdef01234567")]
        [InlineData(Body)]
        public void LicenceWithoutAGoodHashIsRefused(string data)
        {
            // Instance is shared, so each test reloads it before asserting. xUnit runs the tests
            // of one class one at a time.
            SoftwareLicence licence = SoftwareLicence.Instance;
            licence.Load("", data);
            Assert.False(licence.Valid());
            Assert.Empty(licence.Features);
            Assert.False(licence.FeatureEnabled("SV"));
        }

        [Fact]
        public void NoFeatureWithoutALicence()
        {
            SoftwareLicence licence = SoftwareLicence.Instance;
            licence.LoadFromFile("", Path.Combine(Path.GetTempPath(), "no-such-licence.isu"));
            Assert.False(licence.Valid());
            foreach (SoftwareLicence.FeatureId id in Enum.GetValues(typeof(SoftwareLicence.FeatureId)))
                Assert.False(licence.FeatureEnabled(id), id.ToString());
        }

        /// <summary>
        /// Pack = 1 makes the struct 6 bytes (2 + 4) with no padding, so it fits exactly where it
        /// was copied.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Pair { public ushort A; public int B; }

        [Fact]
        public void StructIsReadFromItsPositionInALargerBuffer()
        {
            byte[] raw = Utils.RawSerialize(new Pair { A = 0x1234, B = -5 });
            byte[] buffer = new byte[raw.Length + 5];
            // The buffer is 11 bytes, and the struct occupies bytes 3 to 8.
            Array.Copy(raw, 0, buffer, 3, raw.Length);
            Pair back = (Pair)Utils.RawDeserialize(buffer, 3, typeof(Pair));
            Assert.Equal(0x1234, back.A);
            Assert.Equal(-5, back.B);
            // From offset 1 of the 6-byte array only 5 bytes remain, fewer than the struct's size,
            // and the expected result is null.
            Assert.Null(Utils.RawDeserialize(raw, 1, typeof(Pair)));
        }
    }
}
