using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Handles a click on a command-bar button.</summary>
    [ComVisible(false)]
    public delegate void ADXClick_EventHandler(object sender);

    /// <summary>Handles a change of a command-bar edit box's or combo box's text.</summary>
    [ComVisible(false)]
    public delegate void ADXChange_EventHandler(object sender);

    /// <summary>Handles the action of a host's built-in control; Cancel keeps the host from doing its own.</summary>
    [ComVisible(false)]
    public delegate void ADXAction_EventHandler(object sender, ADXCancelEventArgs e);
}
