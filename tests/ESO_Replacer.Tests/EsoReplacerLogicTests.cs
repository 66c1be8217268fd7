/*
 * Tests the singleton logic that swaps account and character placeholders in Lua files for real
 * names and back again. Each test builds .lua files in its own temporary directory, calls Replace
 * or Revert on that directory, and checks the returned EsoReplacerResult and the file contents.
 * Expected failure codes are checked in the order the calls hit them.
 */
using System;
using System.IO;
using Xunit;

namespace EsoReplacer.Tests
{
    public class EsoReplacerLogicTests : IDisposable
    {
        /// <summary>
        /// One account and one character placeholder inside a nested table. Replaced is the same
        /// text with both keys swapped in.
        /// </summary>
        private const string Placeholders = "X = {\n    [\"@ACCOUNTNAME\"] =\n    {\n        [\"@CHARACTERNAME\"] =\n        {\n        },\n    },\n}\n";
        private const string Replaced = "X = {\n    [\"@Name\"] =\n    {\n        [\"Held\"] =\n        {\n        },\n    },\n}\n";

        /// <summary>
        /// The Guid suffix gives each test instance its own folder, so tests cannot see each
        /// other's files.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "EsoReplacerTests_" + Guid.NewGuid().ToString("N"));

        public EsoReplacerLogicTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            // Deletes recursively, because the tests leave files in the folder.
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// WriteAllText overwrites any existing file, so writing the same name again replaces the
        /// earlier contents.
        /// </summary>
        private string Write(string name, string contents)
        {
            string path = Path.Combine(directory, name);
            File.WriteAllText(path, contents);
            return path;
        }

        [Fact]
        public void ReplaceSetsBothNamesInEveryLuaFile()
        {
            string first = Write("AddonA.lua", Placeholders);
            string second = Write("AddonB.lua", Placeholders);
            // A .txt file with the same placeholders must stay unchanged, so only .lua files are
            // processed.
            string other = Write("Notiz.txt", Placeholders);

            // "@Name" already has a leading @, and the expected text keeps a single @.
            var result = EsoReplacerLogic.Instance.Replace(directory, "@Name", "Held");

            Assert.Equal(EsoReplacerResult.Ok, result);
            Assert.Equal(Replaced, File.ReadAllText(first));
            Assert.Equal(Replaced, File.ReadAllText(second));
            Assert.Equal(Placeholders, File.ReadAllText(other));
        }

        [Fact]
        public void RevertRestoresThePlaceholders()
        {
            string first = Write("AddonA.lua", Placeholders);
            // The extra comment line checks that text outside the names survives a round trip.
            string second = Write("AddonB.lua", "-- ohne Namen\n" + Placeholders);
            // Given "Name", the account key becomes "@Name", as the revert tests below assume.
            EsoReplacerLogic.Instance.Replace(directory, "Name", "Held");

            var result = EsoReplacerLogic.Instance.Revert(directory, "Name", "Held");

            Assert.Equal(EsoReplacerResult.Ok, result);
            Assert.Equal(Placeholders, File.ReadAllText(first));
            Assert.Equal("-- ohne Namen\n" + Placeholders, File.ReadAllText(second));
        }

        [Fact]
        public void MissingDirectoryIsReported()
        {
            Assert.Equal(EsoReplacerResult.DirectoryMissing, EsoReplacerLogic.Instance.Replace(string.Empty, "Name", "Held"));
            Assert.Equal(EsoReplacerResult.DirectoryMissing, EsoReplacerLogic.Instance.Revert(Path.Combine(directory, "fehlt"), "Name", "Held"));
        }

        [Fact]
        public void MissingPlaceholderIsReported()
        {
            Write("Account.lua", "[\"@ACCOUNTNAME\"] =");
            // The file holds only the account placeholder, so the missing character placeholder is
            // the reported error.
            Assert.Equal(EsoReplacerResult.CharacterNameReplaceNotFound, EsoReplacerLogic.Instance.Replace(directory, "Name", "Held"));

            Write("Account.lua", "[\"@CHARACTERNAME\"] =");
            Assert.Equal(EsoReplacerResult.AccountNameReplaceNotFound, EsoReplacerLogic.Instance.Replace(directory, "Name", "Held"));
        }

        [Fact]
        public void MissingNameIsReportedOnRevert()
        {
            Write("Account.lua", "[\"@Name\"] =");
            // "@Name" is present but "Held" is not, so the character name is reported missing.
            Assert.Equal(EsoReplacerResult.CharacterNameRevertNotFound, EsoReplacerLogic.Instance.Revert(directory, "Name", "Held"));

            Write("Account.lua", "[\"Held\"] =");
            Assert.Equal(EsoReplacerResult.AccountNameRevertNotFound, EsoReplacerLogic.Instance.Revert(directory, "Name", "Held"));
        }

        [Fact]
        public void LockedFileIsReported()
        {
            string path = Write("Account.lua", Placeholders);
            // With FileShare.None held open, any read or write by Replace or Revert fails and must
            // be reported rather than thrown.
            using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Equal(EsoReplacerResult.FileAccessFailed, EsoReplacerLogic.Instance.Replace(directory, "Name", "Held"));
                Assert.Equal(EsoReplacerResult.FileAccessFailed, EsoReplacerLogic.Instance.Revert(directory, "Name", "Held"));
            }
        }
    }
}
