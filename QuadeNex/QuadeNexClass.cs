using System.Runtime.InteropServices;
using DorroVex;

namespace QuadeNex
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only IQuadeNexClass, so members added here
    /// without the interface stay invisible to them.
    /// </summary>
    [Guid("C0639C1B-C764-4E72-A893-1CA2FCE257DF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class QuadeNexClass : IQuadeNexClass
    {
        public void InitializeTheInstrument()
        {
            // The global:: prefix is needed because this class's own InitializeTheInstrument
            // method would otherwise capture the name.
            global::DorroVex.InitializeTheInstrument.start();
        }
        public void setCH2VoltPerDiv(double CH2VoltsPerDiv)
        {
            Scope.setCH2VoltsPerDiv(CH2VoltsPerDiv);
        }
        public void resetUSBConnection()
        {
            global::DorroVex.InitializeTheInstrument.resetUSBConnection();
        }
    }
}
