/*
 * Exposes instrument control to COM clients; each method of the registered class forwards its
 * call, and any argument unchanged, to static members of DorroVex.
 */
using System.Runtime.InteropServices;
using DorroVex;
namespace PriveLia
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach these methods only through IPriveLiaClass,
    /// so a method added here must also be declared there.
    /// </summary>
    [Guid("808562BA-94FB-4B0B-8A55-5214449F089B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]

    public class PriveLiaClass : IPriveLiaClass
    {
        public void InitializeTheInstrument()
        {
            DorroVex.InitializeTheInstrument.start();
        }
        public void setCH1VoltPerDiv(double CH1VoltsPerDiv)
        {
            DorroVex.Scope.setCH1VoltsPerDiv(CH1VoltsPerDiv);
        }
        public void resetUSBConnection()
        {
            DorroVex.InitializeTheInstrument.resetUSBConnection();
        }
    }

    [ComVisible(true)]
    public interface IPriveLiaClass
    {
        void InitializeTheInstrument();
        void setCH1VoltPerDiv(double CH1VoltsPerDiv);
        void resetUSBConnection();
    }
}
