/*
 * A window that lets the user pick a folder and enter account and character names, then runs the
 * shared replace or revert logic and shows its outcome. MainGrid's data context is the window
 * itself, and the three properties raise PropertyChanged so bound controls see every change. The
 * button handlers pass the backing fields for folder, account and character to
 * EsoReplacerLogic.Instance and route the returned code through HandleResult to a message box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace EsoReplacer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private string searchResult;
        public string SearchResult
        {
            get
            {
                return searchResult;
            }
            set
            {
                searchResult = value;
                OnPropertyChanged("SearchResult");
            }
        }
        private string accountName;
        public string AccountName
        {
            get
            {
                return accountName;
            }
            set
            {
                accountName = value;
                OnPropertyChanged("AccountName");
            }
        }
        private string characterName;
        public string CharacterName
        {
            get
            {
                return characterName;
            }
            set
            {
                characterName = value;
                OnPropertyChanged("CharacterName");
            }
        }
        public MainWindow()
        {
            InitializeComponent();
            // The data context is set before the properties are assigned, so the empty starting
            // values are already reported to bound controls. Empty strings rather than null reach
            // Replace and Revert if nothing is entered, and both call String.Replace on the
            // account name.
            MainGrid.DataContext = this;
            SearchResult = string.Empty;
            AccountName = string.Empty;
            CharacterName = string.Empty;
        }

        /// <summary>
        /// The messages are German. Revert failures quote the current field values, Replace
        /// failures name the placeholders, and FileAccessFailed, which has no case of its own,
        /// falls to the general-error default.
        /// </summary>
        private void HandleResult(EsoReplacerResult result)
        {
            switch (result)
            {
                case EsoReplacerResult.Ok:
                    {
                        MessageBox.Show("Vorgang wurde korrekt abgeschlossen.");
                        break;
                    }
                case EsoReplacerResult.DirectoryMissing:
                    {
                        MessageBox.Show("Vorgang wurde nicht korrekt abgeschlossen, da der angegebene Pfad nicht korrekt ist.");
                        break;
                    }
                case EsoReplacerResult.AccountNameReplaceNotFound:
                    {
                        MessageBox.Show("Vorgang wurde nicht korrekt abgeschlossen, der gesuchte Accountname (@ACCOUNTNAME) wurde nicht gefunden.");
                        break;
                    }
                case EsoReplacerResult.AccountNameRevertNotFound:
                    {
                        MessageBox.Show("Vorgang wurde nicht korrekt abgeschlossen, der gesuchte Accountname \"" + accountName + "\" wurde nicht gefunden.");
                        break;
                    }
                case EsoReplacerResult.CharacterNameReplaceNotFound:
                    {
                        MessageBox.Show("Vorgang wurde nicht korrekt abgeschlossen, der gesuchte Charaktername (@CHARACTERNAME) wurde nicht gefunden.");
                        break;
                    }
                case EsoReplacerResult.CharacterNameRevertNotFound:
                    {
                        MessageBox.Show("Vorgang wurde nicht korrekt abgeschlossen, der gesuchte Charaktername \"" + characterName + "\" wurde nicht gefunden.");
                        break;
                    }
                default:
                    {
                        MessageBox.Show("Genereller Fehler.");
                        break;
                    }
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // A Windows Forms folder dialog, opened at the process's current working directory.
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = Environment.CurrentDirectory;

            var result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                SearchResult = folderBrowserDialog.SelectedPath;
            }
            else
            {
                // Cancelling clears the path, so a later Replace or Revert passes an empty string
                // to Directory.GetFiles and reports DirectoryMissing.
                SearchResult = string.Empty;
            }
        }

        private void ButtonRevert_Click(object sender, RoutedEventArgs e)
        {
            // This reads the backing fields, which match the properties because each setter writes
            // its field before raising the event.
            var result = EsoReplacerLogic.Instance.Revert(searchResult, accountName, characterName);
            HandleResult(result);
        }

        private void ButtonReplace_Click(object sender, RoutedEventArgs e)
        {
            var result = EsoReplacerLogic.Instance.Replace(searchResult, accountName, characterName);
            HandleResult(result);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string info)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
