/*
 * Rewrites the top-level .lua files of a chosen folder, either swapping placeholder account and
 * character keys for real names or swapping real names back. Replace and Revert each build search
 * and replacement keys of the form ["..."] = and pass them to ReplaceInFiles. ReplaceInFiles
 * reports through two ref flags whether each key was met in any file. Each public method then
 * folds the flags, or a caught file-system exception, into one EsoReplacerResult.
 */
using System;
using System.Linq;
using System.IO;

namespace EsoReplacer
{
    /// <summary>
    /// Replace and Revert get separate not-found codes so the caller can name either the
    /// placeholder or the user's own name in its message.
    /// </summary>
    enum EsoReplacerResult
    {
        Ok,
        DirectoryMissing,
        AccountNameReplaceNotFound,
        AccountNameRevertNotFound,
        CharacterNameReplaceNotFound,
        CharacterNameRevertNotFound,
        FileAccessFailed,
    }

    /// <summary>
    /// Class for the esoReplacer Logic
    /// </summary>
    class EsoReplacerLogic
    {
        private const string PREFIX_ACCOUNT = "[\"@"; 
        private const string PREFIX_CHARACTER = "[\"";
        private const string SUFFIX = "\"] =";


        private static EsoReplacerLogic instance = null;
        private static readonly object syncRoot = new Object();

        private EsoReplacerLogic()
        {
        }

        /// <summary>
        /// The instance is created lazily on first access, and the second null check inside the
        /// lock stops two threads that both saw null from each building one.
        /// </summary>
        public static EsoReplacerLogic Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new EsoReplacerLogic();
                        }
                    }
                }
                return instance;
            }
        }

        public EsoReplacerResult Replace(string targetDirectory, string accountName, string characterName)
        {
            EsoReplacerResult resultCode = EsoReplacerResult.Ok;
            // Every @ is stripped because PREFIX_ACCOUNT adds one back, so both "@Foo" and "Foo"
            // yield ["@Foo"] =.
            accountName = accountName.Replace("@", "");

            bool accountNotFound = true;
            bool characterNotFound = true;

            // Accountname/Charaktername in Datei austauschen
            string accountNameToSearch = "[\"@ACCOUNTNAME\"] =";
            string characterNameToSearch = "[\"@CHARACTERNAME\"] =";
            string accountNameToReplace = PREFIX_ACCOUNT + accountName +SUFFIX;
            string characterNameToReplace = PREFIX_CHARACTER + characterName + SUFFIX;
            try
            {
                // The flags start true and are cleared only when a key is actually replaced in
                // some file, so true afterwards means the key was absent from every .lua file.
                ReplaceInFiles(targetDirectory, accountNameToReplace, characterNameToReplace, accountNameToSearch, characterNameToSearch, ref accountNotFound, ref characterNotFound);
                if (characterNotFound)
                {
                    resultCode = EsoReplacerResult.CharacterNameReplaceNotFound;
                }
                // This is checked after the character flag, so when both keys are missing the
                // account result wins, and Ok survives only when both are found.
                if (accountNotFound)
                {
                    resultCode = EsoReplacerResult.AccountNameReplaceNotFound;
                }
            }
            catch (DirectoryNotFoundException)
            {
                // DirectoryNotFoundException derives from IOException, so this handler must stay
                // ahead of the IOException one or a missing folder would be reported as
                // FileAccessFailed.
                resultCode = EsoReplacerResult.DirectoryMissing;
            }
            catch (ArgumentException)
            {
                // Directory.GetFiles throws ArgumentException, or its ArgumentNullException
                // subclass, for an empty, null or malformed path, and that is reported as a
                // missing folder.
                resultCode = EsoReplacerResult.DirectoryMissing;
            }
            catch (IOException)
            {
                // Files written before the failure keep their changes, and only the result code
                // reflects the error.
                resultCode = EsoReplacerResult.FileAccessFailed;
            }
            catch (UnauthorizedAccessException)
            {
                resultCode = EsoReplacerResult.FileAccessFailed;
            }
            return resultCode;
        }

        public EsoReplacerResult Revert(string targetDirectory, string accountName, string characterName)
        {
            EsoReplacerResult resultCode = EsoReplacerResult.Ok;
            accountName = accountName.Replace("@", "");

            bool accountNotFound = true;
            bool characterNotFound = true;

            // Accountname/Charaktername in Datei austauschen
            string accountNameToSearch = PREFIX_ACCOUNT + accountName + SUFFIX;
            string characterNameToSearch = PREFIX_CHARACTER + characterName + SUFFIX;
            string accountNameToReplace = "[\"@ACCOUNTNAME\"] =";
            string characterNameToReplace = "[\"@CHARACTERNAME\"] =";
            try
            {
                ReplaceInFiles(targetDirectory, accountNameToReplace, characterNameToReplace, accountNameToSearch, characterNameToSearch, ref accountNotFound, ref characterNotFound);
                if (characterNotFound)
                {
                    resultCode = EsoReplacerResult.CharacterNameRevertNotFound;
                }
                if (accountNotFound)
                {
                    resultCode = EsoReplacerResult.AccountNameRevertNotFound;
                }
            }
            catch (DirectoryNotFoundException)
            {
                resultCode = EsoReplacerResult.DirectoryMissing;
            }
            catch (ArgumentException)
            {
                resultCode = EsoReplacerResult.DirectoryMissing;
            }
            catch (IOException)
            {
                resultCode = EsoReplacerResult.FileAccessFailed;
            }
            catch (UnauthorizedAccessException)
            {
                resultCode = EsoReplacerResult.FileAccessFailed;
            }
            return resultCode;
        }

        /// <summary>
        /// Each file is read whole, changed in memory and written back even when nothing matched.
        /// The account key is applied first, so the character search runs on text the account step
        /// has already altered.
        /// </summary>
        private static void ReplaceInFiles(string targetDirectory, string accountToReplace, string characterToReplace, string accountToSearch, string characterToSearch, ref bool accountNotFound, ref bool characterNotFound)
        {
            var files = Directory.GetFiles(targetDirectory, "*.lua");
            foreach (var file in files)
            {
                String fileContents = File.ReadAllText(Path.Combine(targetDirectory, file));
                // The empty check guards String.Replace, which throws on an empty search value.
                if (!String.IsNullOrEmpty(accountToSearch) && fileContents.Contains(accountToSearch))
                {
                    string accountReplacedContents = fileContents.Replace(accountToSearch, accountToReplace);
                    if (!accountReplacedContents.Equals(fileContents))
                    {
                        fileContents = accountReplacedContents;
                        accountNotFound = false;
                    }
                }

                if (!String.IsNullOrEmpty(characterToSearch) && fileContents.Contains(characterToSearch))
                {
                    string characterReplacedContents = fileContents.Replace(characterToSearch, characterToReplace);
                    if (!characterReplacedContents.Equals(fileContents))
                    {
                        fileContents = characterReplacedContents;
                        characterNotFound = false;
                    }
                }
                File.WriteAllText(Path.Combine(targetDirectory, file), fileContents);
            }
        }
    }
}
