/*
 * Exposes instrument control to COM clients through a class that keeps no state of its own: each
 * method hands its call, and any argument unchanged, to one static member in DorroVex, so scope
 * settings and USB resets act on whatever that code holds.
 */
namespace WelriRo
{
    using System;
    using System.Runtime.InteropServices;
    using DorroVex;

    /// <summary>
    /// ClassInterfaceType.None exposes no generated class interface, so COM clients reach only the
    /// members declared on IWelriRoClass.
    /// </summary>
    [Guid("87B18273-EC1B-4204-AF6B-0A75BD0B2877")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WelriRoClass : IWelriRoClass
    {
        public void InitializeTheInstrument()
        {
            DorroVex.InitializeTheInstrument.start();
        }
        public void setCH2VoltPerDiv(Double CH2VoltsPerDiv)
        {
            Scope.setCH2VoltsPerDiv(CH2VoltsPerDiv);
        }
        public void setTimePerDiv(Double timePerDiv)
        {
            Scope.setTimePerDiv(timePerDiv);
        }
        public void resetUSBConnection()
        {
            DorroVex.InitializeTheInstrument.resetUSBConnection();
        }
    }
    /// <summary>
    /// Without a Guid attribute here, COM registration gives this interface a generated identifier
    /// instead of a fixed one.
    /// </summary>
    [ComVisible(true)]
    public interface IWelriRoClass
    {
        void InitializeTheInstrument();
        void setTimePerDiv(Double timePerDiv);
        void resetUSBConnection();
        void setCH2VoltPerDiv(Double CH2VoltsPerDiv);
    }
}
