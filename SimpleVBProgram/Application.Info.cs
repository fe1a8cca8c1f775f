/*
 * Exposes the running assembly's metadata through an Info property on the WPF Application class,
 * building a new AssemblyInfo on every read.
 */
#pragma warning disable 1591

namespace SimpleVBProgram {
    using System.Windows;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Devices;
    
    
    /// <summary>
    /// Application
    /// </summary>
    public partial class Application : System.Windows.Application {
        
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        internal AssemblyInfo Info {
            get {
                // GetExecutingAssembly returns the assembly that contains this code.
                return new AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly());
            }
        }
    }
}

#pragma warning restore 1591
