#pragma warning disable 1591

namespace SimpleVBProgram {
    
    
    /// <summary>
    /// Application
    /// </summary>
    public partial class Application : global::System.Windows.Application {
    }
}

#pragma warning restore 1591
