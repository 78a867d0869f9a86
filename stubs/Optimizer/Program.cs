// Stand-in for the outside optimizer program (FILEminimizer.exe in the folder that fmpath.cfg names),
// which the FILEminimizer job starts with /OUTLOOK /NFOLEVEL=<level>. It writes its arguments to
// arguments.txt beside it, opens the window "TDGPPTCopyDataForm" (a window of another program,
// stubs/OfficeApp/Window.cs, on the native user32 stand-in), writes the file list it receives by
// WM_COPYDATA to received.txt beside it, and ends.
using System;
using System.IO;
using System.Threading;

namespace Optimizer
{
    internal static class Program
    {
        private const string Title = "TDGPPTCopyDataForm";
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>Writes the list it receives before it answers the sender.</summary>
        private sealed class ListWindow : OfficeApp.Window
        {
            public bool Received;

            public ListWindow() : base(Title, Title)
            {
            }

            protected override IntPtr Answer(Message message)
            {
                if (message.Msg != WM_COPYDATA)
                    return IntPtr.Zero;
                File.WriteAllBytes(Path.Combine(Folder, "received.txt"), message.Data);
                Received = true;
                return new IntPtr(1);
            }
        }

        private static int Main(string[] args)
        {
            File.WriteAllText(Path.Combine(Folder, "arguments.txt"), string.Join(" ", args));
            using (ListWindow window = new ListWindow())
            {
                while (!window.Received)
                {
                    window.Pump();
                    Thread.Sleep(50);
                }
            }
            return 0;
        }
    }
}
