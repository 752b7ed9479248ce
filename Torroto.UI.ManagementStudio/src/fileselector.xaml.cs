/*
 * Lets the user browse folders and files served by an IFileSystemBrowseService and pick one, with
 * a volume combo, a path history combo and a list of folder and file buttons. Initialize must be
 * called after construction: it fills the volumes, clears dialogInitializing so the combo handlers
 * start acting, picks the volume from the starting path, loads that path and only then attaches
 * the volume-change handler. GetViewForPath fetches a listing, records it in LastFolder and the
 * path combo, and returns a view that SetListFromView renders from the shared view field. Clicks
 * set SelectedFile, SelectedFolder, SelectedPath and SelectionIsValidItem according to Mode, for
 * the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using Torroto.Core.Backup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torroto.UI.UIControls;
using Torroto.Core.Exceptions;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio
{

  public partial class FileSelector : TorrotoBaseUserControl
  {
    public FolderItem SelectedFolder;
    public FileItem SelectedFile;
    public IFileSystemBrowseService FileBrowseService;
    public FileSelectorMode Mode;
    /// <summary>
    /// Listing currently shown; when a fetch fails, GetViewForPath hands this same object back with
    /// Error set.
    /// </summary>
    private FileSelectorView view = new FileSelectorView();
    /// <summary>
    /// Read only by Initialize, which hides the path and volume controls when it is true.
    /// </summary>
    private bool bLockedMode = false;

    public static readonly DependencyProperty SelectionIsValidItemProperty =
       DependencyProperty.Register("SelectionIsValidItem", typeof(bool), typeof(FileSelector), new UIPropertyMetadata(true));

    public bool SelectionIsValidItem
    {
      get { return (bool)GetValue(SelectionIsValidItemProperty); }
      set { SetValue(SelectionIsValidItemProperty, value); }
    }

    public static readonly DependencyProperty SelectedPathProperty =
       DependencyProperty.Register("SelectedPath", typeof(string), typeof(FileSelector), new UIPropertyMetadata(""));
 
    public string SelectedPath
    {
      get { return (string)GetValue(SelectedPathProperty); }
      set { SetValue(SelectedPathProperty, value); }
    }


    /// <summary>
    /// Path of the last successful fetch; the Back button derives the parent folder from it.
    /// </summary>
    public string LastFolder = string.Empty;

    /// <summary>
    /// Stays true until Initialize has filled the volumes, so combo change events raised during
    /// setup return early.
    /// </summary>
    private bool dialogInitializing = true;


    public FileSelector()
    {
      this.InitializeComponent();

      DataContext = this;

      txtSelectedPath.Focus();
      // Starts false so nothing counts as chosen until a click or keypress marks the selection
      // valid.
      SelectionIsValidItem = false;
    }

    internal void Initialize(IFileSystemBrowseService fileBrowser, FileSelectorMode mode, string sPath, bool bLockedMode = false)
    {
      try
      {

        FileBrowseService = fileBrowser;
        Mode = mode;

        // Runs while dialogInitializing is still true, so combo events raised while filling are
        // ignored.
        SetVolumes();

        dialogInitializing = false;

        // A drive path such as "d:\data" selects volume "D:\" when listed and clears the selection
        // otherwise; sPath needs at least two characters, or the indexing throws and the catch
        // below shows the error.
        if (sPath[1] == ':')
        {
          string volume = sPath.Substring(0, 2).ToUpper() + "\\";
          if (cmbVolume.Items.Contains(volume))
          {
            if (((string)cmbVolume.SelectedValue) != volume)
              cmbVolume.SelectedValue = volume;
          }
          else
          {
            cmbVolume.SelectedValue = string.Empty;
          }

        }

        view = GetViewForPath(sPath);
        SetListFromView();

        this.bLockedMode = bLockedMode;

        // enable the change event now that we have loads loaded
        cmbVolume.SelectionChanged += new SelectionChangedEventHandler(VolumeComboChanged);

        // if the bLocked mode is set, then hide the buttons
        if (bLockedMode)
        {
          // hide the stuff
          this.lblSelectVolume.Visibility = System.Windows.Visibility.Hidden;
          this.txtSelectedPath.Visibility = System.Windows.Visibility.Hidden;
          this.lblSelectedPath.Visibility = System.Windows.Visibility.Hidden;
          this.cmbPath.Visibility = System.Windows.Visibility.Hidden;
          this.cmbVolume.Visibility = System.Windows.Visibility.Hidden;
        }

      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error initializing file browser");
      }
    }


    /// <summary>
    /// Rebuilds the list from the view field: folders first, then files unless Mode is Folders;
    /// SelectedPath follows the view's CurrentPath.
    /// </summary>
    private void SetListFromView()
    {
      try
      {
        this.listView1.Items.Clear();
        this.listView1.SelectionMode = SelectionMode.Single;

        SelectedPath = view.CurrentPath;

        // fill the grid with folders and files
        foreach (FolderItem folder in view.Folders)
        {
          listView1.Items.Add(new FolderButton(folder));
        }
        if (Mode != FileSelectorMode.Folders)
        {
          foreach (FileItem file in view.Files)
          {
            listView1.Items.Add(new FileButton(file));
          }
        }

        this.SetColumnsAndHeight();

        // Returns the scroll position to the top after each rebuild.
        if (listView1.Items.Count > 0)
          listView1.ScrollIntoView(listView1.Items[0]);

      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error populating file browser");
      }
    }

    /// <summary>
    /// Double-clicking a folder opens it; double-clicking a file only selects it.
    /// </summary>
    private void ItemDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // When a double click on a folder occurs -
        if (this.listView1.SelectedItem is FolderButton)
        {
          FolderButton fldrButton = (FolderButton)this.listView1.SelectedItem;
          this.view = GetViewForPath(fldrButton.Folder.Path);
          SelectedPath = fldrButton.Folder.Path;
          // Keeps the path history free of duplicate entries.
          if (!this.cmbPath.Items.Contains(view.CurrentPath))
          {
            this.cmbPath.Items.Add(view.CurrentPath);
            this.cmbPath.SelectedItem = view.CurrentPath;
          }
          SetListFromView();
        }
        else if (this.listView1.SelectedItem is FileButton)
        {
          SelectedFile = ((FileButton)this.listView1.SelectedItem).File;
          if (SelectedFile != null)
            SelectedPath = SelectedFile.Path;
        }
      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error navigating file browser");
      }

    }

    /// <summary>
    /// A folder is valid only in Folders mode and a file only in FilesAndFolders mode; every other
    /// case leaves the flag false.
    /// </summary>
    private void SetSelectedItemProperties()
    {
      SelectionIsValidItem = false;

      if (this.listView1.SelectedItem is FolderButton)
      {
        if (Mode == FileSelectorMode.Folders)
        {
          SelectionIsValidItem = true;
        }
      }
      else if (this.listView1.SelectedItem is FileButton)
      {
        // when a file is selected in files folders mode, enable the ok button.  dont do anything in
        // folders mode
        if (Mode == FileSelectorMode.FilesAndFolders)
        {
          SelectionIsValidItem = true;
        }
      }
    }

    private void ItemClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        SetSelectedItemProperties();

        if (this.listView1.SelectedItem is FileButton)
        {
          SelectedFile = ((FileButton)this.listView1.SelectedItem).File;
          if (SelectedFile != null)
            SelectedPath = SelectedFile.Path;
        }
        else if (this.listView1.SelectedItem is FolderButton)
        {
          // When a folder is selected -
          // If in folders mode, enable the ok button
          SelectedFolder = ((FolderButton)this.listView1.SelectedItem).Folder;
          SelectedFile = null;

          // A button with no folder falls back to the path selected in the path combo.
          if (SelectedFolder == null)
          {
            SelectedFolder = new FolderItem()
            {
              Path = (string)cmbPath.SelectedValue,
              Name = (string)cmbPath.SelectedValue,
              IsEmpty = false, UnAuthorized = false
            };
          }
          SelectedPath = SelectedFolder.Path;
        }

      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error selecting file/folder");
      }
    }

    #region Events

    private void FolderComboChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {

        // Ignores selection changes raised while the dialog is still being set up.
        if (dialogInitializing)
          return;

        this.view = GetViewForPath((string)this.cmbPath.SelectedItem);
        SetListFromView();
      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error switching path");
      }

    }

    private void VolumeComboChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        if (dialogInitializing)
          return;

        this.view = GetViewForPath((string)this.cmbVolume.SelectedItem);

      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error switching volume");
        this.view = new FileSelectorView();
      }

      // On a failed fetch the combo is set back to "C:\"; if that changes the selection, this
      // handler runs again and loads that volume before the outer call rebuilds the list.
      if (this.view.Error)  // no permission/volume does not exist etc
      {
        cmbVolume.SelectedItem = @"C:\";
      }

      SetListFromView();
    }

    private void btnBack_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Drops the last segment: "C:\data\logs" splits to "C:","data","logs", becomes "C:\data\"
        // and is trimmed to "C:\data"; "C:\" splits to "C:","" and ends as "C:", which
        // GetViewForPath turns back into "C:\".
        List<string> pathStuff = LastFolder.Split(@"\".ToCharArray()).ToList();
        // A single segment is kept, so Back from a path with no separator reloads that same path.
        if (pathStuff.Count > 1)
          pathStuff.RemoveAt(pathStuff.Count - 1);

        string path = string.Empty;
        foreach (string s in pathStuff)
        {
          path += s + @"\";
        }
        path = path.TrimEnd(@"\".ToCharArray());

        view = GetViewForPath(path);
        this.SetListFromView();

      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error navigating back");
      }
    }

    #endregion

    private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      try
      {
        SetColumnsAndHeight();
      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error resizing file dialog");
      }

    }
    /// <summary>
    /// Returns an empty view when no service is set, a new view on success, and the current view
    /// flagged with Error on a reported error or a communication failure.
    /// </summary>
    private FileSelectorView GetViewForPath(string sPath)
    {
      FileSelectorView result = new FileSelectorView();
      BrowseInformation browseInfo = null;

      try
      {

        // A bare drive such as "D:" becomes "D:\" before the request.
        if (sPath.EndsWith(":"))
        {
          sPath = sPath + @"\";
        }


        if (FileBrowseService == null)
          return result;

        // The finally restores the arrow cursor even when the service call throws.
        this.Cursor = Cursors.Wait;
        try
        {
          browseInfo = FileBrowseService.GetBrowseInformation(sPath);
        }
        finally
        {
          this.Cursor = Cursors.Arrow;
        }

        if (browseInfo.Error == false)
        {
          // Only successful fetches update LastFolder and the path combo, so Back and the history
          // never hold a path that failed.
          result.CurrentPath = sPath;
          LastFolder = sPath;
          if (!cmbPath.Items.Contains(sPath))
            cmbPath.Items.Add(sPath);
          cmbPath.SelectedItem = sPath;

          foreach (FolderItem folder in browseInfo.Folders)
          {
            result.Folders.Add(folder);
          }

          foreach (FileItem file in browseInfo.Files)
          {
            result.Files.Add(file);
          }
        }
        else
        {
          // The error detail is shown and the shared view is flagged and returned, so the list
          // keeps its previous contents.
          UiHelper.ShowError(ContainingWindow, string.Format("{0}", browseInfo.ErrorDetail));
          result = this.view;
          result.Error = true;
        }
      }
      catch (CommunicationException servicesEx)
      {
        ExceptionHandler.HandleException(servicesEx, false, "FileSelector.GetViewForPath");

        MessageBox.Show("The service has been disconnected!");

        result = this.view;
      }
      return result;
    }


    /// <summary>
    /// Fills the volume combo from the service; the volume count is checked even when Error is
    /// true.
    /// </summary>
    private void SetVolumes()
    {
      try
      {
        if (FileBrowseService != null)
        {
          BrowseInformation volumeInfo = FileBrowseService.GetVolumeInformation();

          if (volumeInfo.Error == false)
          {
            foreach (VolumeBrowseItem vol in volumeInfo.Volumes)
            {
              cmbVolume.Items.Add(vol.Name);
            }
          }

          if (volumeInfo.Volumes.Count == 0)
          {
             // user has no volumes configured, so hide drop down list
             this.cmbVolume.Visibility = System.Windows.Visibility.Hidden;
          }



        }
      }
      catch (Exception ex)
      {
         UiHelper.ShowException(ex, "Error setting volume information");
      }

    }

    private void SetColumnsAndHeight()
    {

      // unused for now
    }

    /// <summary>
    /// Any keypress in the path box marks the selection valid, whatever text it holds.
    /// </summary>
    private void txtSelectedPath_KeyDown(object sender, KeyEventArgs e)
    {
      this.SelectionIsValidItem = true;
    }


  }
}
