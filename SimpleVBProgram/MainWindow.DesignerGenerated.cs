#pragma warning disable 1591

namespace SimpleVBProgram {
    using System.Windows;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Devices;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGeneratedAttribute()]
    public partial class MainWindow : System.Windows.Window {
    }
}

#pragma warning restore 1591
