/*
 * Holds the VNA window's shared settings as static fields: sweep frequency and amplitude limits,
 * plot scale tops and ranges, plot size, a reference signal buffer and trace colours for each
 * S-parameter. Because they are static, every VNA instance and any class reading them sees the
 * same values.
 */
using System.Windows;

namespace PrivoTec;

/// <summary>
/// Interaction logic for VNA.xaml
/// </summary>
public partial class VNA : Window
{
    /// <summary>
    /// Starts true, so a graph counts as complete before any sweep has run.
    /// </summary>
    public static bool graphIscomplete = true;

    public static double defaultAmplitude = 2;
    public static double maxFrequency = 150e6;
    public static double minFrequency = 1;

    public static double gainPlotTopScale = 10e0; // 10 dB
    public static double phasePlotTopScale = 225e0; // 225 deg
    public static double resistancePlotTopScale = 1000.0;
    public static double capacitancePlotTopScale = 20000.0; // 20e3 pF
    public static double inductancePlotTopScale = 20000.0; // 20e3 uH
    public static double plotStartFrequency = 1e6;
    public static double stopFrequency = 10e6;
    static double startingFrequency = 1e6;

    public static bool windowResizingIstakingPlaceForTheMouse = false;

    /// <summary>
    /// Width, height and refSignal's length all come from SignalGenerator.numData, so they stay
    /// equal if it changes.
    /// </summary>
    public static int screenWidth  = SignalGenerator.numData;
    public static int screenHeight = SignalGenerator.numData;

    /// <summary>
    /// A span of 100 split evenly about zero gives -50 to +50 dB, and phaseRange 450 gives -225 to
    /// +225, matching phasePlotTopScale.
    /// </summary>
    public static double gainRange =  100e0; // +/- 50 dB
    public static double phaseRange = 450e0; // +/- 225 deg

    /// <summary>
    /// The defaultAmplitude of 2 lies inside these bounds of 0.05 to 6.0.
    /// </summary>
    public static double maxSweepAmp = 6.0;
    public static double minSweepAmp = 0.05;

    public static int [] refSignal = new int [SignalGenerator.numData];

    /// <summary>
    /// The starting gain and phase colours are the same as the S11 pair.
    /// </summary>
    public static System.Windows.Media.Color gainC  = ColorConverter.getColor("#ffff00"); // yellow
    public static System.Windows.Media.Color phaseC = ColorConverter.getColor("#00ffff"); // cyan

    static System.Windows.Media.Color gainCS11  = ColorConverter.getColor("#ffff00"); // yellow
    static System.Windows.Media.Color phaseCS11 = ColorConverter.getColor("#00ffff"); // cyan
    static System.Windows.Media.Color gainCS21  = ColorConverter.getColor("#Fea801"); // orange
    static System.Windows.Media.Color phaseCS21 = ColorConverter.getColor("#44ee24"); // green
    static System.Windows.Media.Color gainCS22  = ColorConverter.getColor("#ea07fe"); // magenta
    static System.Windows.Media.Color phaseCS22 = ColorConverter.getColor("#9baffe"); // light blue

    static System.Windows.Media.Color gainCS12  = ColorConverter.getColor("#FFFFD993");
    static System.Windows.Media.Color phaseCS12 = ColorConverter.getColor("#FFD9A1FF");

}
