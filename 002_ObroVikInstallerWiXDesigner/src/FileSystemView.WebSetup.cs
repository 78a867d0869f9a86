/*
 * Turns an installer project's WiX source into an IIS web setup by editing the XML under the given
 * owner entity in place. After declaring the iis and adx prefixes on the owner, it inserts a run
 * of elements right after the product's Media, MediaTemplate or Package element: properties,
 * registry searches, a launch condition, platform-switched Binary entries, custom actions and IIS
 * site and pool elements. Each new node becomes the anchor for the next, so they keep code order.
 * It then adds an IIS virtual directory and a bin folder to a found component, links the bin
 * component beside an existing ComponentRef, and schedules the custom actions in the execute, UI
 * and admin sequences. Two helper DLLs are written from embedded resources into Resources\Binary
 * under the project root so the Binary elements can point at them.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
  internal partial class FileSystemView : ViewControlBase
  {
    /// <summary>
    /// Works through owner's first WiXProduct; appFolderComponent may be null and is consulted only
    /// to find an existing ComponentRef whose parent receives a reference to the new bin component.
    /// Nothing looks for elements left by an earlier run, so calling this twice inserts every
    /// Property, CustomAction and Custom entry again with the same fixed Ids. Without a product,
    /// only the extension references, namespace declarations and dirty marks take effect.
    /// </summary>
    private void DoConvertToWebSetup(WiXEntity owner, VSComponent appFolderComponent)
    {
      // The iis-prefixed elements created below come from the IIS extension's namespace, which is
      // why that extension's reference is added here along with VDWExtension.
      Pane.ProjectManager.AddWiXExtensionReference("WixIIsExtension", true);
      Pane.ProjectManager.AddWiXExtensionReference("VDWExtension", false);

      // Declaring both prefixes on owner lets each later iis: element and adx: attribute, built
      // with the same namespace URIs, serialize with these short prefixes instead of carrying
      // local declarations.
      owner.SetAttributeValue("xmlns:iis", IISSchema.TargetNamespace);
      owner.SetAttributeValue("xmlns:adx", @"http://schemas.obrovik.com/wixdesigner");
      owner.SetDirty();

      // Only the first WiXProduct child is edited; if there is none, the whole body is skipped, so
      // neither the resource DLLs are written nor the project tree refreshed.
      WiXProduct prod = owner.ChildEntities.Find(x => x is WiXProduct) as WiXProduct;
      if (prod != null)
      {
        // The anchor is the first Media child, else MediaTemplate, else Package, and every
        // generated element becomes one of its following siblings inside Product. With none of the
        // three present, nothing is inserted and no files are written, yet the project tree is
        // still refreshed.
        WiXEntity media = prod.ChildEntities.Find(x => x.Name == "Media");
        if (media == null)
          media = prod.ChildEntities.Find(x => x.Name == "MediaTemplate");

        if (media == null)
          media = prod.ChildEntities.Find(x => x.Name == "Package");

        if (media != null)
        {
          // All new nodes are created from the anchor's own document because InsertAfter rejects
          // nodes that belong to a different XmlDocument.
          XmlDocument doc = media.XmlNode.OwnerDocument;
          //<Property Id="IISMAJORVERSION">
          //	<RegistrySearch Id="_B5B4CEBE_B626_44EA_A958_F131299556D3" Root="HKLM" Key="SYSTEM\CurrentControlSet\Services\W3SVC\Parameters" Name="MajorVersion" Type="raw" />
          //</Property>
          XmlElement xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI, new string[] { "Id" }
            , new string[] { "IISMAJORVERSION" }, "", false);

          // The adx:VSName attribute attaches a text label to this Property in the namespace
          // declared on owner, while the Property itself is built in the anchor's namespace so it
          // matches the surrounding WiX elements.
          var attr = media.XmlNode.OwnerDocument.CreateAttribute("adx", "VSName", @"http://schemas.obrovik.com/wixdesigner");
          attr.Value = @"Search for IIS Major Version";
          xe.Attributes.Append(attr);

          // Type raw hands the registry value to the launch condition below without conversion;
          // the search Id is a freshly generated id behind an underscore, so each run yields a
          // different one.
          XmlElement child = Common.CreateXmlElementWithAttributes(doc, "RegistrySearch", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Root", "Key", "Name", "Type" }, new string[] { "_" + Common.GenerateId(WiXModel.ProjectType), "HKLM", @"SYSTEM\CurrentControlSet\Services\W3SVC\Parameters", "MajorVersion", "raw" }, "", false);
          xe.AppendChild(child);

          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          // Rewrapping the inserted node as the new anchor makes the next InsertAfter land after
          // it, so document order follows code order; inserting every element after the original
          // anchor would leave them in reverse order.
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="IISMINORVERSION">
          //	<RegistrySearch Id="_22951FA1_FB87_4549_BE82_124C10674949" Root="HKLM" Key="SYSTEM\CurrentControlSet\Services\W3SVC\Parameters" Name="MinorVersion" Type="raw" />
          //</Property>
          //<Condition Message="[VSDIISMSG]">(IISMAJORVERSION >= "#5" AND IISMINORVERSION >= "#1") OR IISMAJORVERSION >= "#6" OR (IISMAJORVERSION > "#1" AND IISMAJORVERSION < "#2")</Condition>

          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI, new string[] { "Id" }
            , new string[] { "IISMINORVERSION" }, "", false);

          // The minor-version search mirrors the major one: same key, its own VSName label and a
          // new generated search Id, reading MinorVersion instead.
          attr = media.XmlNode.OwnerDocument.CreateAttribute("adx", "VSName", @"http://schemas.obrovik.com/wixdesigner");
          attr.Value = @"Search for IIS Minor Version";
          xe.Attributes.Append(attr);

          child = Common.CreateXmlElementWithAttributes(doc, "RegistrySearch", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Root", "Key", "Name", "Type" }, new string[] { "_" + Common.GenerateId(WiXModel.ProjectType), "HKLM", @"SYSTEM\CurrentControlSet\Services\W3SVC\Parameters", "MinorVersion", "raw" }, "", false);
          xe.AppendChild(child);

          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "Condition", media.XmlNode.NamespaceURI,
            new string[] { "Message" }, new string[] { "[VSDIISMSG]" }, "", false);
          // The condition text sits in a CDATA section so its quotes and its < and > comparisons
          // need no escaping; it reads both version properties filled by the searches above, and
          // its failure message comes from the VSDIISMSG property reference.
          XmlCDataSection cdata = xe.OwnerDocument.CreateCDataSection(@"(IISMAJORVERSION >= ""#5"" AND IISMINORVERSION >= ""#1"") OR IISMAJORVERSION >= ""#6"" OR (IISMAJORVERSION > ""#1"" AND IISMAJORVERSION < ""#2"")");
          xe.AppendChild(cdata);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // Resources and then Resources\Binary are created one level at a time under the project
          // root, each only if it does not exist yet.
          string resDir = Pane.ProjectManager.RootDirectory;
          resDir = Path.Combine(resDir, "Resources");
          if (!Directory.Exists(resDir))
            Directory.CreateDirectory(resDir);
          resDir = Path.Combine(resDir, "Binary");
          if (!Directory.Exists(resDir))
            Directory.CreateDirectory(resDir);

          // File.WriteAllBytes replaces any existing file, so both DLLs are refreshed from the
          // embedded resources on every conversion; the SourceFile paths of the Binary elements
          // below name this same Resources\Binary folder.
          File.WriteAllBytes(Path.Combine(resDir, "adxdpca.dll"), Resources.adxdpca);
          File.WriteAllBytes(Path.Combine(resDir, "adxdpca64.dll"), Resources.adxdpca64);

          // The if, else and endif processing instructions wrap two Binary elements that share the
          // Id ADXDPCADLL, so after WiX preprocessing only one remains: adxdpca.dll when the
          // Platform variable is x86, adxdpca64.dll otherwise.
          XmlProcessingInstruction xpi = media.XmlNode.OwnerDocument.CreateProcessingInstruction("if", "$(var.Platform)=x86 ");
          media.XmlNode.ParentNode.InsertAfter(xpi, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xpi);

          // Right after a processing instruction the anchor's NamespaceURI is empty, so this
          // element and the next ones take owner's namespace instead of the anchor's.
          xe = Common.CreateXmlElementWithAttributes(doc, "Binary", owner.XmlNode.NamespaceURI,
            new string[] { "Id", "SourceFile" }, new string[] { "ADXDPCADLL", @"Resources\Binary\adxdpca.dll" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xpi = media.XmlNode.OwnerDocument.CreateProcessingInstruction("else", "");
          media.XmlNode.ParentNode.InsertAfter(xpi, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xpi);

          xe = Common.CreateXmlElementWithAttributes(doc, "Binary", owner.XmlNode.NamespaceURI,
            new string[] { "Id", "SourceFile" }, new string[] { "ADXDPCADLL", @"Resources\Binary\adxdpca64.dll" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xpi = media.XmlNode.OwnerDocument.CreateProcessingInstruction("endif", "");
          media.XmlNode.ParentNode.InsertAfter(xpi, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xpi);

          // All five DLL-backed custom actions use BinaryKey ADXDPCADLL, so they resolve to
          // whichever Binary variant the platform switch keeps, and each DllEntry must name an
          // export of that DLL.
          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", owner.XmlNode.NamespaceURI,
            new string[] { "Id", "BinaryKey", "DllEntry" }, new string[] { "WEBCA_GatherWebSites", "ADXDPCADLL", "GatherWebSites" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // The anchor is an element again from here on, so its NamespaceURI is owner's WiX
          // namespace once more.
          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", media.XmlNode.NamespaceURI,
            new string[] { "Id", "BinaryKey", "DllEntry" }, new string[] { "WEBCA_GatherAppPools", "ADXDPCADLL", "GatherAppPools" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", media.XmlNode.NamespaceURI,
            new string[] { "Id", "BinaryKey", "DllEntry" }, new string[] { "WEBCA_CreateURLs", "ADXDPCADLL", "CreateURLs" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // Execute firstSequence on this action, the next one and DIRCA_TARGETDIR lets each run
          // only in the first sequence that reaches it, since all three are scheduled in the UI,
          // execute and admin sequences below.
          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", media.XmlNode.NamespaceURI,
            new string[] { "Id", "BinaryKey", "DllEntry", "Execute" }
            , new string[] { "WEBCA_SetTARGETSITE", "ADXDPCADLL", "SetTARGETSITE", "firstSequence" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", media.XmlNode.NamespaceURI,
            new string[] { "Id", "BinaryKey", "DllEntry", "Execute" }
            , new string[] { "WEBCA_SetTARGETAPPPOOL", "ADXDPCADLL", "SetTARGETAPPPOOL", "firstSequence" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // This property-setting action joins the IIS root and the virtual directory name into
          // TARGETDIR: IISROOT = D:\web and TARGETVDIR = Shop give D:\web\Shop. Both the WebSite
          // element and the virtual directory use TARGETDIR as their Directory.
          xe = Common.CreateXmlElementWithAttributes(doc, "CustomAction", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Property", "Value", "Execute" }
            , new string[] { "DIRCA_TARGETDIR", "TARGETDIR", @"[IISROOT]\[TARGETVDIR]", "firstSequence" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="TARGETAPPPOOL" Value="DefaultAppPool" />	
          //<Property Id="IISROOT">
          //  <RegistrySearch Id="IISROOT" Root="HKLM" Key="Software\Microsoft\InetStp" Name="PathWWWRoot" Type="directory" />
          //</Property>
          //<Property Id="VsdAppPoolsCombo" Value="TARGETAPPPOOL" />
          //<Property Id="VsdSiteCombo" Value="TARGETSITE" />
          //<Property Id="TARGETIP" Value="*" />			
          //<Property Id="TARGETPORT" Value="80" />

          //<iis:WebAppPool Id="TargetWebAppPool" Name="[TARGETAPPPOOL]" />
          //<iis:WebSite Id="TARGETSITE" Description="[VsdSiteCombo]" Directory="TARGETDIR">
          //  <iis:WebAddress Id="webaddr_TARGETSITE" Port="[TARGETPORT]" IP="[TARGETIP]" Header="[TARGETBINDING]" />
          //</iis:WebSite>

          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { "TARGETVDIR", prod.Name }, "", false);
          // TARGETVDIR defaults to the product's Name and serves as the virtual directory alias,
          // the web application name and the last part of TARGETDIR.
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { "TARGETAPPPOOL", "DefaultAppPool" }, "", false);
          // TARGETAPPPOOL starts as DefaultAppPool and names the pool built by TargetWebAppPool;
          // the Custom entries for WEBCA_SetTARGETAPPPOOL and WEBCA_GatherAppPools below test
          // whether it is empty.
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // IISROOT keeps the fixed search Id IISROOT instead of a generated one, and Type
          // directory makes the search yield a folder path that DIRCA_TARGETDIR uses as its base.
          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id" }, new string[] { "IISROOT" }, "", false);

          attr = media.XmlNode.OwnerDocument.CreateAttribute("adx", "VSName", @"http://schemas.obrovik.com/wixdesigner");
          attr.Value = @"Search for IIS Root Folder";
          xe.Attributes.Append(attr);

          child = Common.CreateXmlElementWithAttributes(doc, "RegistrySearch", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Root", "Key", "Name", "Type" }, new string[] { @"IISROOT", @"HKLM", @"Software\Microsoft\InetStp", @"PathWWWRoot", @"directory" }, "", false);
          xe.AppendChild(child);

          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="VsdAppPoolsCombo" Value="TARGETAPPPOOL" />
          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { @"VsdAppPoolsCombo", @"TARGETAPPPOOL" }, "", false);
          // VsdAppPoolsCombo and VsdSiteCombo hold the names of the properties TARGETAPPPOOL and
          // TARGETSITE, not their values; the WebSite Description below reads [VsdSiteCombo].
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="VsdSiteCombo" Value="TARGETSITE" />	
          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { @"VsdSiteCombo", @"TARGETSITE" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="TARGETIP" Value="*" />	
          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { @"TARGETIP", @"*" }, "", false);
          // TARGETIP * and TARGETPORT 80 are the defaults read by the WebAddress binding built
          // below.
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          //<Property Id="TARGETPORT" Value="80" />
          xe = Common.CreateXmlElementWithAttributes(doc, "Property", media.XmlNode.NamespaceURI,
            new string[] { "Id", "Value" }, new string[] { @"TARGETPORT", @"80" }, "", false);
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "WebAppPool", IISSchema.TargetNamespace,
            new string[] { "Id", "Name" }, new string[] { @"TargetWebAppPool", @"[TARGETAPPPOOL]" }, "iis", false);
          // The Id TargetWebAppPool is referenced by the WebApplication inside the virtual
          // directory, so the two strings must stay identical.
          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          xe = Common.CreateXmlElementWithAttributes(doc, "WebSite", IISSchema.TargetNamespace,
            new string[] { "Id", "Description", "Directory" }
            , new string[] { "TARGETSITE", "[VsdSiteCombo]", "TARGETDIR" }, "iis", false);
          // The WebAddress is nested in the WebSite before insertion, so the site and its binding
          // enter the document as one subtree; its Header reads [TARGETBINDING].
          XmlElement xe2 = Common.CreateXmlElementWithAttributes(doc, "WebAddress", IISSchema.TargetNamespace,
            new string[] { "Id", "Port", "IP", "Header" }
            , new string[] { "webaddr_TARGETSITE", "[TARGETPORT]", "[TARGETIP]", "[TARGETBINDING]" }, "iis", false);
          xe.AppendChild(xe2);

          media.XmlNode.ParentNode.InsertAfter(xe, media.XmlNode);
          media = new WiXEntity(media.Project, media.Owner, media.Parent, xe);

          // The virtual directory and bin folder need a found Directory holding a found Component;
          // if either lookup returns null, both are skipped while the sequence entries below are
          // still added.
          var dir = Common.FindChild(owner, "Directory", true) as WiXDirectory;
          if (dir != null)
          {
            var comp = Common.FindChild(dir, "Component", false) as WiXComponent;
            if (comp != null)
            {
              // WebVirtualDir ties the component to the site TARGETSITE under the alias
              // [TARGETVDIR] and maps it to TARGETDIR; its properties allow read and script but
              // not write or execute access, and set default.aspx as the default document.
              xe = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "WebVirtualDir", IISSchema.TargetNamespace,
                new string[] { "Id", "Alias", "WebSite", "Directory" }, new string[] { "webdir_TARGETDIR", "[TARGETVDIR]", "TARGETSITE", "TARGETDIR" }, "iis", false);

              //<iis:WebDirProperties Id="webprop_TARGETDIR" Read="yes" Write="no" Script="yes" Execute="no" LogVisits="yes" Index="yes" DefaultDocuments="default.aspx" />
              XmlElement xeTemp = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "WebDirProperties", IISSchema.TargetNamespace,
                new string[] { "Id", "Read", "Write", "Script", "Execute", "LogVisits", "Index", "DefaultDocuments" }
                , new string[] { "webprop_TARGETDIR", "yes", "no", "yes", "no", "yes", "yes", "default.aspx" }, "iis", false);
              xe.AppendChild(xeTemp);

              //<iis:WebApplication Id="webapp_TARGETDIR" Name="[TARGETVDIR]" Isolation="medium" WebAppPool="TargetWebAppPool" />
              xeTemp = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "WebApplication", IISSchema.TargetNamespace,
                new string[] { "Id", "Name", "Isolation", "WebAppPool" }, new string[] { "webapp_TARGETDIR", "[TARGETVDIR]", "medium", "TargetWebAppPool" }, "iis", false);
              xe.AppendChild(xeTemp);

              // Appending only after both children are attached puts the complete virtual
              // directory in as the last child of the found component.
              comp.XmlNode.AppendChild(xe);
              // One generated id X names the whole bin subtree: dir_X, comp_dir_X, webdir_X and
              // webprop_X, with CreateFolder and RemoveFolder pointing at dir_X. The RemoveFolder
              // Id itself is another generated id behind an underscore.
              string id = Common.GenerateId(WiXModel.ProjectType);

              //<iis:WebDir Id="webdir_663257A32030" Path="bin" WebSite="TARGETSITE">
              //  <iis:WebDirProperties Id="webprop_663257A32030" Read="no" Write="no" Script="yes" Execute="no" LogVisits="yes" Index="yes" />
              //</iis:WebDir>

              xe = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "Directory", comp.XmlNode.NamespaceURI,
                new string[] { "Id", "Name" }, new string[] { "dir_" + id, "bin" }, "", false);
              // The bin component gets a new Guid and Transitive no; its CreateFolder makes the
              // empty bin folder install, and its RemoveFolder deletes it on uninstall.
              XmlElement xe1 = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "Component", comp.XmlNode.NamespaceURI,
                new string[] { "Id", "Guid", "Transitive" }, new string[] { "comp_dir_" + id, Common.GenerateGuid(), "no" }, "", false);
              xe2 = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "CreateFolder", comp.XmlNode.NamespaceURI,
                new string[] { "Directory" }, new string[] { "dir_" + id }, "", false);
              xe1.AppendChild(xe2);

              xe2 = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "RemoveFolder", comp.XmlNode.NamespaceURI,
                new string[] { "Id", "On", "Directory" }, new string[] { "_" + Common.GenerateId(WiXModel.ProjectType), "uninstall", "dir_" + id }, "", false);
              xe1.AppendChild(xe2);

              // The WebDir maps the path bin under TARGETSITE with read turned off but script on,
              // unlike the read-enabled virtual directory.
              var xeTemp1 = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "WebDir", IISSchema.TargetNamespace,
                new string[] { "Id", "Path", "WebSite" }, new string[] { "webdir_" + id, "bin", "TARGETSITE" }, "iis", false);
              xe2 = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "WebDirProperties", IISSchema.TargetNamespace,
                new string[] { "Id", "Read", "Write", "Script", "Execute", "LogVisits", "Index" }
                , new string[] { "webprop_" + id, "no", "no", "yes", "no", "yes", "yes" }, "iis", false);
              xeTemp1.AppendChild(xe2);
              xe1.AppendChild(xeTemp1);

              xe.AppendChild(xe1);
              // The new bin Directory becomes the last child of the found Directory, a sibling of
              // the component that received the virtual directory.
              dir.XmlNode.AppendChild(xe);

              // A ComponentRef to comp_dir_X is appended to the parent of appFolderComponent's
              // first ComponentRef, so the bin component installs with whatever holds that
              // reference; with a null appFolderComponent or no refs, no reference to the new
              // component is added.
              if (appFolderComponent != null)
              {
                if (appFolderComponent.ComponentRefs.Count > 0)
                {
                  var cr = appFolderComponent.ComponentRefs[0];
                  XmlElement xeCompRef = Common.CreateXmlElementWithAttributes(comp.XmlNode.OwnerDocument, "ComponentRef", comp.XmlNode.NamespaceURI
                    , new string[] { "Id" }, new string[] { "comp_dir_" + id }, "", false);
                  cr.XmlNode.ParentNode.AppendChild(xeCompRef);
                }
              }
            }
          }

          //<InstallExecuteSequence>
          //  <Custom Action="DIRCA_TARGETDIR" Before="CostInitialize"><![CDATA[TARGETDIR=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETSITE" Sequence="752"><![CDATA[TARGETSITE=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETAPPPOOL" Sequence="757"><![CDATA[NOT Installed AND TARGETAPPPOOL=""]]></Custom>
          //</InstallExecuteSequence>

          //<InstallUISequence>
          //  <Custom Action="DIRCA_TARGETDIR" Before="CostInitialize"><![CDATA[TARGETDIR=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETSITE" Sequence="752"><![CDATA[TARGETSITE=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETAPPPOOL" Sequence="757"><![CDATA[NOT Installed AND TARGETAPPPOOL=""]]></Custom>
          //  <Custom Action="WEBCA_GatherAppPools" Sequence="995"><![CDATA[NOT Installed AND TARGETAPPPOOL<>""]]></Custom>
          //  <Custom Action="WEBCA_GatherWebSites" Sequence="996"><![CDATA[NOT Installed]]></Custom>
          //</InstallUISequence>

          //<AdminUISequence>
          //  <Custom Action="DIRCA_TARGETDIR" Before="CostInitialize"><![CDATA[TARGETDIR=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETSITE" Sequence="752"><![CDATA[TARGETSITE=""]]></Custom>
          //  <Custom Action="WEBCA_SetTARGETAPPPOOL" Sequence="757"><![CDATA[NOT Installed AND TARGETAPPPOOL=""]]></Custom>
          //</AdminUISequence>

          WiXEntity xeTarget = Common.FindChild(prod, "InstallExecuteSequence", true);
          // Each of the three sequence tables is looked up under the product and, when absent,
          // created as the last child of Product; the Custom entries are then appended at its end.
          if (xeTarget == null)
          {
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "InstallExecuteSequence"
              , prod.XmlNode.NamespaceURI, new string[] { }, new string[] { }, "", false);
            prod.XmlNode.AppendChild(xe);
            xeTarget = new WiXEntity(prod.Project, prod.Owner, prod, xe);
          }

          if (xeTarget != null)
          {
            // The CDATA condition TARGETDIR="" runs the directory action only while TARGETDIR is
            // still empty, so a value passed on the command line is kept; Before CostInitialize
            // places it ahead of costing, which resolves directory paths.
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Before" }, new string[] { "DIRCA_TARGETDIR", "CostInitialize" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETDIR=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            // Sequences 752 and 757 run the site setter before the pool setter; each fires only
            // while its property is empty, and the pool setter also only when the product is not
            // yet installed.
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETSITE", "752" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETSITE=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETAPPPOOL", "757" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"NOT Installed AND TARGETAPPPOOL=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);
          }

          xeTarget = Common.FindChild(prod, "InstallUISequence", true);
          if (xeTarget == null)
          {
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "InstallUISequence"
              , prod.XmlNode.NamespaceURI, new string[] { }, new string[] { }, "", false);
            prod.XmlNode.AppendChild(xe);
            xeTarget = new WiXEntity(prod.Project, prod.Owner, prod, xe);
          }

          if (xeTarget != null)
          {
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Before" }, new string[] { "DIRCA_TARGETDIR", "CostInitialize" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETDIR=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETSITE", "752" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETSITE=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETAPPPOOL", "757" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"NOT Installed AND TARGETAPPPOOL=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            // Only the UI sequence gathers pools and sites, at 995 and then 996, after both
            // setters; GatherAppPools needs a non-empty TARGETAPPPOOL, and both skip when the
            // product is already installed.
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_GatherAppPools", "995" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"NOT Installed AND TARGETAPPPOOL<>""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_GatherWebSites", "996" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"NOT Installed");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);
          }

          xeTarget = Common.FindChild(prod, "AdminUISequence", true);
          if (xeTarget == null)
          {
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "AdminUISequence"
              , prod.XmlNode.NamespaceURI, new string[] { }, new string[] { }, "", false);
            prod.XmlNode.AppendChild(xe);
            xeTarget = new WiXEntity(prod.Project, prod.Owner, prod, xe);
          }

          if (xeTarget != null)
          {
            // The admin sequence gets the same three setters as the execute sequence but none of
            // the gather actions.
            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Before" }, new string[] { "DIRCA_TARGETDIR", "CostInitialize" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETDIR=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETSITE", "752" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"TARGETSITE=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);

            xe = Common.CreateXmlElementWithAttributes(prod.XmlNode.OwnerDocument, "Custom"
              , prod.XmlNode.NamespaceURI, new string[] { "Action", "Sequence" }, new string[] { "WEBCA_SetTARGETAPPPOOL", "757" }, "", false);
            cdata = xe.OwnerDocument.CreateCDataSection(@"NOT Installed AND TARGETAPPPOOL=""""");
            xe.AppendChild(cdata);
            xeTarget.XmlNode.AppendChild(xe);
          }
        }

        // The project tree is rebuilt once after all XML edits, and only when a product was found.
        WiXModel.ProjectManager.UpdateProjectTree();
      }
      // The owner is marked dirty a second time after the nested edits, whether or not a product
      // was found.
      owner.SetDirty();
    }
  }
}
