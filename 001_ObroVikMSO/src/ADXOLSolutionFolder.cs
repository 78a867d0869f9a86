/*
 * Maps a folder description (name, type, image settings) onto a live folder object reached through
 * late-bound reflection calls, and does the same for its child folders. Install gets the parent
 * object from the owner collection's Owner, which is either the module's ParentFolder or the
 * parent folder's DefaultInterface. It looks the folder up by name, creates it if that fails,
 * fixes its name, sets its icon, then installs each child. A folder must be in a collection before
 * Install or DefaultInterface, since both read ownerCollection.Owner. Icon failures during install
 * are recorded for ApplyImage to retry, and Dispose releases the folder object, then the children,
 * then the link to the owner collection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.MSO {
  /// <summary>
  /// Represents the altered view of a general solution folder.
  /// </summary>
  [
    ComVisible(false),
    ToolboxItem(false),
    DesignTimeVisible(false)    
  ]
  public class ADXOLSolutionFolder : System.ComponentModel.Component, IDisposable
  {
    /// <summary>
    /// Guards against a second teardown, since both the owner collection's Clear and RemoveAt can
    /// reach Dispose on the same folder.
    /// </summary>
    private bool disposed;
    private ADXOLSolutionFolders collection;
    private ADXAddinModule addinModule;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// The folder object is released first, then the child collection is disposed, which disposes
    /// every child folder. Last, this folder leaves its owner collection, which also clears its
    /// back-reference.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && !disposed)
      {
        disposed = true;

        if (mapiFolderInterface != null)
        {
          Globals.ReleaseComObject(mapiFolderInterface);
          mapiFolderInterface = null;
        }

        this.collection.Dispose();
        if (this.ownerCollection != null)
          this.ownerCollection.Remove(this);
      }
      base.Dispose(disposing);
    }

    private System.Drawing.Color imageTransparentColor = System.Drawing.Color.Transparent;
    /// <summary>
    /// -1 means no icon; SetUpImage acts only when this is greater than -1.
    /// </summary>
    private int imageIndex = -1;
    private string imageMso = String.Empty;
    private System.Windows.Forms.ImageList imageList;
    private string folderName = String.Empty;
    private ADXOLSolutionFolderType folderType = ADXOLSolutionFolderType.Inbox;

    public ADXOLSolutionFolder(System.ComponentModel.IContainer container)
    {
      InitializeComponent();
    }
    public ADXOLSolutionFolder() 
    {
      InitializeComponent();
    }

    /// <summary>
    /// The child collection gets this folder as its Owner, so children resolve their parent object
    /// through this folder's DefaultInterface.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.collection = new ADXOLSolutionFolders(this);
    }

    /// <summary>
    /// Returns or sets the collection of the solution folder items.
    /// </summary>
    [
    Browsable(false),
    Description("Returns or sets the collection of the solution folder items."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public ADXOLSolutionFolders Folders
    {
      get { return collection; }
      set { collection = value; }
    }

    /// <summary>
    /// Returns or sets the solution folder display name.
    /// </summary>
    public string FolderName
    {
      get { return this.folderName; }
      set { this.folderName = value; }
    }

    /// <summary>
    /// Returns or sets the solution folder image color to be transparent when the bitmap is drawn.
    /// </summary> 
    [
    Browsable(true),
    Description("Returns or sets the solution folder image color to be transparent when the bitmap is drawn."),
    RefreshProperties(RefreshProperties.Repaint),
    DefaultValue(typeof(System.Drawing.Color), "Transparent")
    ]
    public System.Drawing.Color ImageTransparentColor
    {
      get
      {
        return this.imageTransparentColor;
      }
      set
      {
        this.imageTransparentColor = value;
      }
    }

    /// <summary>
    /// The ImageList component providing images for the solution folders.
    /// </summary> 
    [
    Browsable(true),
    Description("The ImageList component providing images for the solution folders."),
    RefreshProperties(RefreshProperties.Repaint),
    DefaultValue(null)
    ]
    public System.Windows.Forms.ImageList ImageList
    {
      get
      {
        return (System.Windows.Forms.ImageList)this.imageList;
      }
      set
      {
        this.imageList = value;
        // At runtime the icon is reapplied at once; passing true means a failure here is swallowed
        // and not queued for an ApplyImage retry.
        if (!DesignMode)
          SetUpImage(true);
      }
    }

    /// <summary>
    /// Specifies the index of an image in an Imagelist that supplies images for the folder.
    /// </summary> 
    [
    Browsable(true),
    Description("Specifies the index of an image in an Imagelist that supplies images for the folder."),
    RefreshProperties(RefreshProperties.Repaint),
    DefaultValue(-1),
    TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"),
    Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))
    ]
    public int Image
    {
      get
      {
        return this.imageIndex;
      }
      set
      {
        // Same reapply as ImageList: with true, a failure is neither reported nor retried.
        this.imageIndex = value;
        if (!DesignMode)
          SetUpImage(true);
      }
    }

    /// <summary>
    /// Returns or sets the value which identifies the navigation folder type.
    /// </summary> 
    [
    Browsable(true),
    Description("Returns or sets the value which identifies the navigation folder type."),
    RefreshProperties(RefreshProperties.Repaint),
    DefaultValue(typeof(ADXOLSolutionFolderType), "Inbox")
    ]
    public ADXOLSolutionFolderType FolderType
    {
      get
      {
        return this.folderType;
      }
      set
      {
        this.folderType = value;
      }
    }

    /// <summary>
    /// Null until Install or DefaultInterface finds or creates the folder; cleared and released in
    /// Dispose.
    /// </summary>
    private object mapiFolderInterface;
    [
    Browsable(false)
    ]
    public object FolderObj
    {
      get
      {
        return this.mapiFolderInterface;
      }
    }

    private ADXOLSolutionFolders ownerCollection;
    /// <summary>
    /// Set when the icon fails during Install or an ApplyImage retry; reset at the start of each.
    /// </summary>
    private bool setupImageFailed;

    internal bool SetupImageFailed
    {
      get
      {
        return setupImageFailed;
      }
    }

    internal object DefaultInterface
    {
      get
      {
        // Resolves the folder lazily by name and never creates it; on null the next read tries
        // again. Child folders recurse upward through the parent's DefaultInterface until a
        // module's ParentFolder is reached.
        if (this.mapiFolderInterface == null)
        {
          Object owner = null;
          try
          {
            // A null ownerCollection or an owner of another type throws here, and the catch leaves
            // owner null so the lookup is skipped.
            if (this.ownerCollection.Owner is ADXOLSolutionModule)
              owner = (this.ownerCollection.Owner as ADXOLSolutionModule).ParentFolder;
            else
              owner = (this.ownerCollection.Owner as ADXOLSolutionFolder).DefaultInterface;
          }
          catch
          {
            this.mapiFolderInterface = null;
          }

          if (owner != null)
          {
            Object folders = null;
            try
            {
              folders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public, null, owner, null);
              // Only the intermediate Folders object is released in finally; the found folder is
              // kept as mapiFolderInterface.
              this.mapiFolderInterface = folders.GetType().InvokeMember("Item", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, folders, new object[]{this.FolderName});
            }
            catch
            {
              this.mapiFolderInterface = null;
            }
            finally
            {
              //Release
              if (folders != null)
              {
                Globals.ReleaseComObject(folders);
              }
            }
          }
        }

        return mapiFolderInterface;
      }
    }

    internal void Install(ADXAddinModule module)
    {
      Object owner = null; 
      this.addinModule = module;
      // Cleared so a failure from an earlier Install does not linger.
      this.setupImageFailed = false;
      try
      {
        if (this.ownerCollection.Owner is ADXOLSolutionModule)
          owner = (this.ownerCollection.Owner as ADXOLSolutionModule).ParentFolder;
        else
          owner = (this.ownerCollection.Owner as ADXOLSolutionFolder).DefaultInterface;
      }
      catch
      {
        owner = null;
      }

      if (owner != null)
      {
        Object folders = null;
        try
        {
          folders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public, null, owner, null);
          // Looking up by name first reuses a folder that already exists instead of adding a
          // duplicate.
          this.mapiFolderInterface = folders.GetType().InvokeMember("Item", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, folders, new object[]{this.FolderName});
        }
        catch
        {
          this.mapiFolderInterface = null;
        }
        finally
        {
          //Release
          if (folders != null)
          {
            Globals.ReleaseComObject(folders);
            folders = null;
          }
        }

        // Add runs only when the lookup found nothing or threw; FolderType is passed as its
        // integer value.
        if (this.mapiFolderInterface == null)
        {
          try
          {
            folders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, owner, null);
            this.mapiFolderInterface = folders.GetType().InvokeMember("Add", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public, null, folders, new object[]{folderName, (int)FolderType});
          }
          catch
          {
            this.mapiFolderInterface = null;
          }
          finally
          {
            //Release
            if (folders != null)
            {
              Globals.ReleaseComObject(folders);
              folders = null;
            }
          }
        }

        if (this.mapiFolderInterface != null)
        {
          try
          {
            String tmpFolderName = this.mapiFolderInterface.GetType().InvokeMember("Name", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public, null, this.mapiFolderInterface, null) as String;
            // When the name read back does not match folderName, it is set to folderName. Errors
            // are ignored so the icon and children are still handled.
            if (!Utilities.CompareADXStrings(tmpFolderName, folderName))
              this.mapiFolderInterface.GetType().InvokeMember("Name", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Public, null, this.mapiFolderInterface, new object[]{folderName});
          }
          catch
          {
          }

          // false queues an icon failure for ApplyImage. Children are installed only when this
          // folder's object exists, since they find their parent through it.
          SetUpImage(false);
          for (int i = 0; i < this.Folders.Count; i++)
            this.Folders[i].Install(this.addinModule);
        }
      }
    }

    internal bool ApplyImage()
    {
      // Returns true only when this folder and every descendant have no pending icon failure; one
      // failing grandchild makes the whole chain above it return false.
      bool result = true;

      //re-apply
      if (this.setupImageFailed && mapiFolderInterface != null)
      {
        this.setupImageFailed = false;
        SetUpImage(false);
      }
      // Every child is visited even after a failure, so each subtree gets its retry.
      for (int i = 0; i < this.Folders.Count; i++)
      {
        if (!this.Folders[i].ApplyImage())
          result = false;
      }
      return result && !this.setupImageFailed;
    }

    private void SetUpImage(bool changedViaProperty)
    {
      // Needs both the folder object and the module, and the module is set only by Install; before
      // that nothing happens.
      if (this.mapiFolderInterface != null && this.addinModule != null)
      {
        try
        {
          if (Image > -1)
          {
            System.Windows.Forms.ImageList imgList = null;
            if(this.ImageList == null)
            {
              // The folder's own ImageList wins; the module's Images is the fallback.
              imgList = this.addinModule.Images;
            }
            else
            {
              imgList = this.ImageList;
            }
            if (imgList == null)
              return;

            // An out-of-range index is skipped silently: with 3 images, Image 2 is used and Image
            // 3 is not.
            if (imgList.Images.Count > 0 && Image < imgList.Images.Count)
            {
              System.Drawing.Bitmap btm = null;
              try
              {
                System.Drawing.Image image = imgList.Images[Image];
                if (image != null)
                {
                  // A clone is used so MakeTransparent does not change the list's image. The clone
                  // is disposed in finally after it is converted and passed to SetCustomIcon.
                  btm = image.Clone() as System.Drawing.Bitmap;
                  if (btm != null)
                  {
                    // Transparent is the default and means the bitmap's colors are left as they
                    // are.
                    if (!this.ImageTransparentColor.Equals(System.Drawing.Color.Transparent))
                      btm.MakeTransparent(this.ImageTransparentColor);

                    this.mapiFolderInterface.GetType().InvokeMember("SetCustomIcon",System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, this.mapiFolderInterface, new object[] { PictureConverter.ImageToPictureDisp(btm) });
                  }
                }
              }
              finally
              {
                if (btm != null)
                  btm.Dispose();
              }
            }
          }
        }
        catch (Exception)
        {
          // Only failures during Install or ApplyImage are flagged; a failure from a property
          // setter is dropped.
          if (!changedViaProperty)
          {
            this.setupImageFailed = true;
          }
        }
      }
    }

    internal void SetCollection(ADXOLSolutionFolders owner)
    {
      // Called by the collection with itself on insert and with null on Remove. This
      // back-reference drives parent lookup and removal in Dispose.
      this.ownerCollection = owner;
    }

  }
}
