using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner.WiXEngine.UserInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class UIMultiLangResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UIMultiLangResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObroVik.Installer.WiXDesigner.WiXEngine.UserInterface.UIMultiLangResources", typeof(UIMultiLangResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AdminConfirmDlg
        {
            get
            {
                return ResourceManager.GetString("AdminConfirmDlg", resourceCulture);
            }
        }

        internal static string AdminFinishDialogs
        {
            get
            {
                return ResourceManager.GetString("AdminFinishDialogs", resourceCulture);
            }
        }

        internal static string AdminFinishedDlg
        {
            get
            {
                return ResourceManager.GetString("AdminFinishedDlg", resourceCulture);
            }
        }

        internal static string AdminFolderDlg
        {
            get
            {
                return ResourceManager.GetString("AdminFolderDlg", resourceCulture);
            }
        }

        internal static string AdminLicenseDlg
        {
            get
            {
                return ResourceManager.GetString("AdminLicenseDlg", resourceCulture);
            }
        }

        internal static string AdminProgressDlg
        {
            get
            {
                return ResourceManager.GetString("AdminProgressDlg", resourceCulture);
            }
        }

        internal static string AdminReadmeDlg
        {
            get
            {
                return ResourceManager.GetString("AdminReadmeDlg", resourceCulture);
            }
        }

        internal static string AdminSplashDlg
        {
            get
            {
                return ResourceManager.GetString("AdminSplashDlg", resourceCulture);
            }
        }

        internal static string AdminWebFolderDlg
        {
            get
            {
                return ResourceManager.GetString("AdminWebFolderDlg", resourceCulture);
            }
        }

        internal static string AdminWelcomeDlg
        {
            get
            {
                return ResourceManager.GetString("AdminWelcomeDlg", resourceCulture);
            }
        }

        internal static string Base
        {
            get
            {
                return ResourceManager.GetString("Base", resourceCulture);
            }
        }

        internal static string BasicDialogs
        {
            get
            {
                return ResourceManager.GetString("BasicDialogs", resourceCulture);
            }
        }

        internal static string ConfirmDlg
        {
            get
            {
                return ResourceManager.GetString("ConfirmDlg", resourceCulture);
            }
        }

        internal static string Custom2ButtonDlg
        {
            get
            {
                return ResourceManager.GetString("Custom2ButtonDlg", resourceCulture);
            }
        }

        internal static string Custom3ButtonDlg
        {
            get
            {
                return ResourceManager.GetString("Custom3ButtonDlg", resourceCulture);
            }
        }

        internal static string Custom4ButtonDlg
        {
            get
            {
                return ResourceManager.GetString("Custom4ButtonDlg", resourceCulture);
            }
        }

        internal static string CustomCheck1Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomCheck1Dlg", resourceCulture);
            }
        }

        internal static string CustomCheck2Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomCheck2Dlg", resourceCulture);
            }
        }

        internal static string CustomCheck3Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomCheck3Dlg", resourceCulture);
            }
        }

        internal static string CustomerInfoDlg
        {
            get
            {
                return ResourceManager.GetString("CustomerInfoDlg", resourceCulture);
            }
        }

        internal static string CustomText1Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomText1Dlg", resourceCulture);
            }
        }

        internal static string CustomText2Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomText2Dlg", resourceCulture);
            }
        }

        internal static string CustomText3Dlg
        {
            get
            {
                return ResourceManager.GetString("CustomText3Dlg", resourceCulture);
            }
        }

        internal static string FinishDialogs
        {
            get
            {
                return ResourceManager.GetString("FinishDialogs", resourceCulture);
            }
        }

        internal static string FinishedDlg
        {
            get
            {
                return ResourceManager.GetString("FinishedDlg", resourceCulture);
            }
        }

        internal static string FolderDlg
        {
            get
            {
                return ResourceManager.GetString("FolderDlg", resourceCulture);
            }
        }

        internal static string LicenseDlg
        {
            get
            {
                return ResourceManager.GetString("LicenseDlg", resourceCulture);
            }
        }

        internal static string ProgressDlg
        {
            get
            {
                return ResourceManager.GetString("ProgressDlg", resourceCulture);
            }
        }

        internal static string ReadmeDlg
        {
            get
            {
                return ResourceManager.GetString("ReadmeDlg", resourceCulture);
            }
        }

        internal static string RegisterDlg
        {
            get
            {
                return ResourceManager.GetString("RegisterDlg", resourceCulture);
            }
        }

        internal static string SplashDlg
        {
            get
            {
                return ResourceManager.GetString("SplashDlg", resourceCulture);
            }
        }

        internal static string Strings_0
        {
            get
            {
                return ResourceManager.GetString("Strings_0", resourceCulture);
            }
        }

        internal static string Strings_1028
        {
            get
            {
                return ResourceManager.GetString("Strings_1028", resourceCulture);
            }
        }

        internal static string Strings_1029
        {
            get
            {
                return ResourceManager.GetString("Strings_1029", resourceCulture);
            }
        }

        internal static string Strings_1031
        {
            get
            {
                return ResourceManager.GetString("Strings_1031", resourceCulture);
            }
        }

        internal static string Strings_1033
        {
            get
            {
                return ResourceManager.GetString("Strings_1033", resourceCulture);
            }
        }

        internal static string Strings_1036
        {
            get
            {
                return ResourceManager.GetString("Strings_1036", resourceCulture);
            }
        }

        internal static string Strings_1040
        {
            get
            {
                return ResourceManager.GetString("Strings_1040", resourceCulture);
            }
        }

        internal static string Strings_1041
        {
            get
            {
                return ResourceManager.GetString("Strings_1041", resourceCulture);
            }
        }

        internal static string Strings_1042
        {
            get
            {
                return ResourceManager.GetString("Strings_1042", resourceCulture);
            }
        }

        internal static string Strings_1045
        {
            get
            {
                return ResourceManager.GetString("Strings_1045", resourceCulture);
            }
        }

        internal static string Strings_1046
        {
            get
            {
                return ResourceManager.GetString("Strings_1046", resourceCulture);
            }
        }

        internal static string Strings_1049
        {
            get
            {
                return ResourceManager.GetString("Strings_1049", resourceCulture);
            }
        }

        internal static string Strings_1055
        {
            get
            {
                return ResourceManager.GetString("Strings_1055", resourceCulture);
            }
        }

        internal static string Strings_2052
        {
            get
            {
                return ResourceManager.GetString("Strings_2052", resourceCulture);
            }
        }

        internal static string Strings_3082
        {
            get
            {
                return ResourceManager.GetString("Strings_3082", resourceCulture);
            }
        }

        internal static string Strings_empty
        {
            get
            {
                return ResourceManager.GetString("Strings_empty", resourceCulture);
            }
        }

        internal static string Strings_neutral
        {
            get
            {
                return ResourceManager.GetString("Strings_neutral", resourceCulture);
            }
        }

        internal static string UserInterface
        {
            get
            {
                return ResourceManager.GetString("UserInterface", resourceCulture);
            }
        }

        internal static string WebFolderDlg
        {
            get
            {
                return ResourceManager.GetString("WebFolderDlg", resourceCulture);
            }
        }

        internal static string WelcomeDlg
        {
            get
            {
                return ResourceManager.GetString("WelcomeDlg", resourceCulture);
            }
        }
    }
}
