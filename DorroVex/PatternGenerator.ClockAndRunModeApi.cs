/*
 * Static calls that set and report the pattern generator's clock edge, run mode, trigger slope and
 * clock source. Each setter changes a shared static flag, passes it to
 * USBDevice.getThirdWordByteLSB with an index, then calls USBDevice.setScope and updatehardware in
 * that order. The getters map static flags to fixed strings rather than querying the device.
 */
using System.Windows;
using System.Windows.Controls;
using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for patterngenerator.xaml
    /// </summary>
    public partial class PatternGenerator : Window
    {
        public static void setClockToRisingEdge()
        {
            invertClock = false;
            // Index 0 carries the clock inversion flag; the falling-edge setter writes the same
            // index, so the two setters overwrite each other.
            USBDevice.getThirdWordByteLSB(0, invertClock);
            USBDevice.setScope();
            updatehardware();
        }

        public static void setClockToFallingEdge()
        {
            invertClock = true;
            USBDevice.getThirdWordByteLSB(0, invertClock);
            USBDevice.setScope();
            updatehardware();
        }

        public static double getClockFrequency()
        {
            return clockRate ;
        }

        public static string getRunningMode()
        {
            string modeVar="stopped";
            // In logic-analyzer-only mode the state comes from single, not runPattern: single true
            // reports "stopped", false reports "running".
            if (calibrate.onlyLogicAnalyzer)
            {
                if (single)
                {
                    modeVar = "stopped";
                }
                else
                {
                    modeVar = "running";
                }
            }
            else
            {
                if (runPattern)
                {
                    modeVar = "running";
                }
                else
                {
                    modeVar = "stopped";
                }
            }
            return modeVar; 
        }

        public static string getClockSlope()
        {
            // Reads only the cached flag, so it reflects the last setter call.
            if (invertClock)
            {
                return "fallingEdge";
            }
            else
            {
                return "risingEdge";
            }
        }

        public static string getTriggerSlope()
        {
            if (Oscilloscope.risingTrig)
            {
                return "risingEdge";
            }
            else
            {
                return "fallingEdge";
            }
        }

        public static string getclockSource()
        {
            if (synchronizedSampling)
            {
                return "external";
            }
            else
            {
                return "internal";
            }
        }

        public static void makeThePatternSingle()
        {
            single = true;
            // Index 1 carries the single flag, separate from the clock edge's index 0.
            USBDevice.getThirdWordByteLSB(1, single);
            USBDevice.setScope();
            updatehardware();
        }

        public static void makeThePatternContinuous ()
        {
            single = false;
            USBDevice.getThirdWordByteLSB(1, single);
            USBDevice.setScope();
            updatehardware();
        }

        public static void generateOneCycleOfThePattern ()
        {
            // Calls send directly, with no flag change and no updatehardware call.
            USBDevice.send();
        }
    }
}
