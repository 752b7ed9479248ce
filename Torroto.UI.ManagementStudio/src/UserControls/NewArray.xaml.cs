/*
 * A dialog that collects a new array's name, its array folder and an array information folder with
 * their credentials, all bound to the window's own dependency properties. While "use default" is
 * on, the browse, credential and checkbox handlers copy the array folder's path into the
 * information folder, adding a fixed subfolder, and copy its user name, password and domain too.
 * OK derives those defaults again and then validates, so the window closes only on valid input.
 * Cancel blanks the name and both folders before closing. Separately, entering a network-share
 * information path ticks the keep-database-local checkbox automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Torroto.Core.ManagementServices;
using Torroto.Core.Backup;
using Torroto.UI.ManagementStudio.Validation;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for NewArray.xaml
    /// </summary>
    public partial class NewArray : Window
    {
        /// <summary>
        /// Passed to the folder browser so it can list folders.
        /// </summary>
        internal IServerManagementService ServerManagementService;
        /// <summary>
        /// Read only by Validate, to reject a name that matches an existing array.
        /// </summary>
        internal ServerConfiguration ServerConfig;
        /// <summary>
        /// Owner of the browse dialog and of every error message box.
        /// </summary>
        private Window ParentWindow;

        /// <summary>
        /// chkKeepArrayDbFileLocal_Checked sets this to true whenever the box is checked, including
        /// the automatic check from a UNC path. After that, txtArrayInfo_TextChanged stops checking
        /// the box again.
        /// </summary>
        private bool bKeepArrayDBLocalDeselected;

        #region Constructors
        public NewArray(Window parent, IServerManagementService serverManagementService, ServerConfiguration serverConfig)
        {
            this.InitializeComponent();

            //This is required otherwise the binding won't work!            
            this.ServerManagementService = serverManagementService;
            this.ServerConfig = serverConfig;
            // Both folders must exist before the bindings and handlers run, because
            // SetDefaultArrayInformationValues and the change handlers use them without null
            // checks.
            this.ArrayFolder = new FolderConfiguration();
            this.ArrayInformationFolder = new FolderConfiguration();
            this.ParentWindow = parent;

            this.DataContext = this;
            this.txtArrayName.Focus();
        }
        #endregion

        #region Array Name
        /// <summary>
        /// The default is an empty string, so an untouched name fails the IsNullOrWhiteSpace check
        /// in Validate.
        /// </summary>
        public static readonly DependencyProperty ArrayNameProperty =
                    DependencyProperty.Register("ArrayName",
                                                typeof(string),
                                                typeof(NewArray),
                                                new UIPropertyMetadata(""));
        public string ArrayName
        {
            get { return (string)GetValue(ArrayNameProperty); }
            set { SetValue(ArrayNameProperty, value); }
        }
        #endregion

        #region Default Information Folder
        /// <summary>
        /// Defaults to true, so the information folder follows the array folder until the user
        /// turns this off.
        /// </summary>
        public static readonly DependencyProperty UseDefaultArrayInformationFolderProperty =
            DependencyProperty.Register("UseDefaultArrayInformationFolder",
                                        typeof(bool),
                                        typeof(NewArray),
                                        new UIPropertyMetadata(true));
        public bool UseDefaultArrayInformationFolder
        {
            get { return (bool)GetValue(UseDefaultArrayInformationFolderProperty); }
            set { SetValue(UseDefaultArrayInformationFolderProperty, value); }
        }
        #endregion

        #region Array Folder
        public static readonly DependencyProperty ArrayFolderProperty =
                    DependencyProperty.Register("ArrayFolder",
                                                typeof(FolderConfiguration),
                                                typeof(NewArray),
                                                new UIPropertyMetadata(null));
        public FolderConfiguration ArrayFolder
        {
            get { return (FolderConfiguration)GetValue(ArrayFolderProperty); }
            set { SetValue(ArrayFolderProperty, value); }
        }
        #endregion

        #region Array Information Folder
        public static readonly DependencyProperty ArrayInformationFolderProperty =
                    DependencyProperty.Register("ArrayInformationFolder",
                                                typeof(FolderConfiguration),
                                                typeof(NewArray),
                                                new UIPropertyMetadata(null));
        public FolderConfiguration ArrayInformationFolder
        {
            get { return (FolderConfiguration)GetValue(ArrayInformationFolderProperty); }
            set { SetValue(ArrayInformationFolderProperty, value); }
        }
        #endregion

        #region Keep Database Local
        public static readonly DependencyProperty KeepArrayDBInProgramDataProperty =
                    DependencyProperty.Register("KeepArrayDBInProgramData",
                                                typeof(bool),
                                                typeof(NewArray),
                                                new UIPropertyMetadata(false));
        public bool KeepArrayDBInProgramData
        {
            get { return (bool)GetValue(KeepArrayDBInProgramDataProperty); }
            set { SetValue(KeepArrayDBInProgramDataProperty, value); }
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Derives the information folder from the array folder: "D:\Backups" gives
        /// "D:\Backups\Torroto Array Information", with the same user name, password and domain.
        /// </summary>
        private void SetDefaultArrayInformationValues()
        {
            this.ArrayInformationFolder.Path = this.ArrayFolder.Path + "\\Torroto Array Information";
            this.ArrayInformationFolder.UserName = this.ArrayFolder.UserName;
            this.ArrayInformationFolder.Password = this.ArrayFolder.Password;
            this.ArrayInformationFolder.Domain = this.ArrayFolder.Domain;

            // Setting the property to the same reference would raise no change. Passing through
            // null forces bindings on ArrayInformationFolder to read the fields that were just
            // changed.
            FolderConfiguration folderConfig = this.ArrayInformationFolder;
            this.ArrayInformationFolder = null;
            this.ArrayInformationFolder = folderConfig;
        }
        private string BrowseFolder()
        {
            FileFolderDialog dlg = new FileFolderDialog(this.ParentWindow, this.ServerManagementService,
                Torroto.UI.ManagementStudio.FileSelectorMode.Folders,
                "New Array", true, false, "C:\\", null);
            dlg.ShowDialog();

            // Stays empty when nothing was selected, so the browse handlers then clear the textbox
            // and the folder path.
            string strPath = string.Empty;
            if (dlg.SelectedFolder != null) { strPath = dlg.SelectedFolder.Path; }
            
            return strPath;
        }
        #endregion

        #region Array Folder
        private void btnBrowseArrayFolder_Click(object sender, RoutedEventArgs e)
        {
            // Assigning the textbox text also raises its TextChanged event; the path is still set
            // on the next line so ArrayFolder holds the result either way.
            this.txtArrayFolder.Text = BrowseFolder();
            this.ArrayFolder.Path = this.txtArrayFolder.Text;

            if (this.UseDefaultArrayInformationFolder == true) { this.SetDefaultArrayInformationValues(); }
        }
        #endregion        

        #region Form Submit
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Deriving again just before validation makes Validate check the information folder
            // values that will actually be kept.
            if (this.UseDefaultArrayInformationFolder == true) { this.SetDefaultArrayInformationValues(); }
            // On failure the window stays open and Validate has already shown the error or errors.
            if (this.Validate() == true) { this.Close(); }            
        }
        #endregion

        private bool IsValidArrayPath(string sPath)
        {
            // Only the form of the path is checked: "\\server\share" passes on the leading
            // backslash and "D:\Backups" on its second character. "Backups" fails, and so does the
            // one-character "C". Existence is not checked.
            if (sPath.StartsWith("\\") == true || (sPath.Length > 1 && sPath.Substring(1, 1) == ":")) { return true; }
            else { return false; }
        }

        private bool Validate()
        {
            // Failures are collected rather than returned early, so the user may see several
            // messages in a row. Empty fields skip the format checks, and a bad array folder hides
            // a bad information folder because of the else-if.
            bool bRetVal = true;
            //Check name
            if(string.IsNullOrWhiteSpace(this.ArrayName) || 
               string.IsNullOrWhiteSpace(this.ArrayFolder.Path) ||
               string.IsNullOrWhiteSpace(this.ArrayInformationFolder.Path))
            {
                bRetVal = false;
                UiHelper.ShowError(this.ParentWindow, "You must complete all fields with valid information");                
            }
            else
            {
                if (ValidationHelper.IsValidFileName(this.ArrayName) == false)
                {
                    UiHelper.ShowError(this.ParentWindow, "The Array name contains some invalid characters.");
                    bRetVal = false;
                }

                if (this.IsValidArrayPath(this.ArrayFolder.Path) == false)
                {
                    UiHelper.ShowError(this.ParentWindow, "The Array folder must be specified on as a  local drive path or network share");
                    bRetVal = false;
                }
                else if (this.IsValidArrayPath(this.ArrayInformationFolder.Path) == false)
                {
                    UiHelper.ShowError(this.ParentWindow, "The Array Information Folder folder must be specified on as a  local drive path or network share");
                    bRetVal = false;
                }
            }

            // Runs even when earlier checks failed. Names are compared in lower case, so "Main"
            // clashes with an existing "main".
            List<string> existingNames = (from array in ServerConfig.Arrays
                               select array.Name.ToLower()).ToList();
            if (existingNames.Contains(this.ArrayName.ToLower()) == true)
            {
                bRetVal = false;
                UiHelper.ShowError(this.ParentWindow, "An array with this name already exists");
            }

            return bRetVal;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The OK path keeps the entered values, but Cancel leaves the name and folders blank
            // once the window has closed.
            this.ArrayName = string.Empty;
            this.ArrayFolder = new FolderConfiguration();
            this.ArrayInformationFolder = new FolderConfiguration();

            this.Close();
        }

        private void txtArrayFolder_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ArrayFolder.Path = this.txtArrayFolder.Text;

            if (this.UseDefaultArrayInformationFolder == true) 
            {
                // Only the visible text changes here; ArrayInformationFolder.Path is rewritten by
                // SetDefaultArrayInformationValues, which btnOK_Click runs before validating.
                this.txtArrayInfo.Text = this.ArrayFolder.Path + "\\Torroto Array Information";
            }            
        }

        private void txtFolderUser_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Unlike the password handler, this does not copy the textbox into ArrayFolder; it
            // derives from ArrayFolder.UserName as it currently stands.
            if (this.UseDefaultArrayInformationFolder == true) { this.SetDefaultArrayInformationValues(); }
        }

        private void txtFolderPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so it is
            // copied into ArrayFolder by hand.
            this.ArrayFolder.Password = this.txtFolderPassword.Password;
            if (this.UseDefaultArrayInformationFolder == true) { this.SetDefaultArrayInformationValues(); }
        }

        private void txtDomain_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.UseDefaultArrayInformationFolder == true) { this.SetDefaultArrayInformationValues(); }
        }

        private void chkUseDefaultArrayInfo_Checked(object sender, RoutedEventArgs e)
        {
            // Only checking re-derives. Unchecking leaves the derived values in place for the user
            // to edit.
            if (this.chkUseDefaultArrayInfo.IsChecked.Value)
            {
                this.SetDefaultArrayInformationValues();
            }
        }

        private void btnBrowseArrayInfo_Click(object sender, RoutedEventArgs e)
        {
            // If "use default" is still on, btnOK_Click will overwrite this browsed path with the
            // derived one.
            this.txtArrayInfo.Text = BrowseFolder();
            this.ArrayInformationFolder.Path = this.txtArrayInfo.Text;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void txtArrayInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Two leading backslashes mark a UNC share such as "\\server\share". IsValidArrayPath
            // accepts a single backslash.
            if (this.txtArrayInfo.Text.StartsWith(@"\\") == true)
            {
                this.chkKeepArrayDbFileLocal.FontWeight = System.Windows.FontWeights.Bold;
                // The box is auto-checked only until it has been checked once, so a user who later
                // unchecks it is not overridden.
                if(this.bKeepArrayDBLocalDeselected == false) { this.chkKeepArrayDbFileLocal.IsChecked = true; }
            }
            else
            {
                this.chkKeepArrayDbFileLocal.FontWeight = System.Windows.FontWeights.Normal;
            }
        }

        private void chkKeepArrayDbFileLocal_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is null for the indeterminate state of a three-state checkbox, which is
            // ignored here.
            if (this.chkKeepArrayDbFileLocal.IsChecked != null)
            {
                if (this.chkKeepArrayDbFileLocal.IsChecked.Value == true) { this.bKeepArrayDBLocalDeselected = true; }
            }
        }
    }
}
