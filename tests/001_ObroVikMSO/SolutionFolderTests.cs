/*
 * Tests that connecting to Outlook maps each ADXOLSolutionFolder onto an Outlook folder, nested as
 * in the module's Folders tree. A folder that already exists is reused, and a missing one is
 * created with a DefaultItemType that follows its FolderType. The top folders go under the default
 * store's root, unless an OnParentFolderRequest handler supplies another parent.
 */
using Extensibility;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    public class SolutionFolderTests
    {
        /// <summary>A module with the folders Projects (holding Archive, a notes folder) and Clients, a contacts folder.</summary>
        private class FoldersModule : ADXAddinModule
        {
            /// <summary>
            /// The field initializers build the folders, and the constructor then links them into
            /// the tree.
            /// </summary>
            public readonly ADXOLSolutionModule Solution = new ADXOLSolutionModule();
            public readonly ADXOLSolutionFolder Projects = new ADXOLSolutionFolder { FolderName = "Projects" };
            public readonly ADXOLSolutionFolder Archive = new ADXOLSolutionFolder { FolderName = "Archive", FolderType = ADXOLSolutionFolderType.Notes };
            public readonly ADXOLSolutionFolder Clients = new ADXOLSolutionFolder { FolderName = "Clients", FolderType = ADXOLSolutionFolderType.Contacts };

            public FoldersModule()
            {
                Solution.Folders.Add(Projects);
                Solution.Folders.Add(Clients);
                Projects.Folders.Add(Archive);
            }
        }

        [Fact]
        public void ConnectingToOutlookFindsOrCreatesTheFoldersUnderTheStoresRoot()
        {
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            Folder root = outlook.Session.DefaultStore.GetRootFolder();
            // The existing folder is named in lower case. The module's "Projects" still maps to
            // it, so the root ends with two folders, not three.
            Folder existing = root.Folders.Add("projects", 6);
            FoldersModule module = new FoldersModule();

            outlook.Connect(module, "ObroVik.Tests.FoldersModule", ext_ConnectMode.ext_cm_Startup);

            Assert.Same(root, module.Solution.ParentFolder);
            Assert.Equal(2, root.Folders.Count);
            Assert.Same(existing, module.Projects.FolderObj);
            Assert.Same(root.Folders.Item("Clients"), module.Clients.FolderObj);
            // Clients and Archive were created with a DefaultItemType that follows their
            // FolderType, Contacts and Notes. The two values asserted here differ.
            Assert.Equal(2, ((Folder)module.Clients.FolderObj).DefaultItemType);
            Folder archive = existing.Folders.Item(1);
            Assert.Equal(5, archive.DefaultItemType);
            // The full name uses the existing folder's own lower-case name, starting from the
            // store's top folder "Mailbox".
            Assert.Equal(@"Mailbox\projects\Archive", module.GetFullFolderName(archive, false));
        }

        [Fact]
        public void TheParentFolderRequestChoosesWhereTheFoldersGo()
        {
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            Folder parent = outlook.Session.DefaultStore.GetRootFolder().Folders.Add("Solutions", 6);
            FoldersModule module = new FoldersModule();
            // The parent returned by this handler replaces the store's root for both top-level
            // folders.
            module.Solution.OnParentFolderRequest += (s, e) => e.ParentFolder = parent;

            outlook.Connect(module, "ObroVik.Tests.FoldersModule", ext_ConnectMode.ext_cm_Startup);

            Assert.Equal(2, parent.Folders.Count);
            Assert.Equal(@"Mailbox\Solutions\Clients", module.GetFullFolderName(module.Clients.FolderObj, false));
        }
    }
}
