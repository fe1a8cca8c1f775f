namespace DorroVex
{
    /// <summary>
    /// Signal store of the arbitrary generator and its editors: the edited wave (newSignal), the
    /// segment being inserted, the points last sent to the hardware, the plot window and the
    /// flags the editor windows share.
    /// </summary>
    public static class arbSignalPlot
    {
        // Samples are 14-bit codes: 0 to 16383, mid-scale 8192 (see Generator.loadGeneratorSettings
        // and the byte packing in ArbitraryGenerator.updateArbpoints).
        public static int amplitudeResolution = 16384;
        // Full scale that samples are inverted against when the output filter is bypassed.
        public static int dacResolution = 16384;
        // Peak-to-peak output range in volts (amplitudeMaxLimit is 7000 mV).
        public static double voltageRange = 7.0;

        // Memory of the arbitrary generator in samples; calibrate raises it for the 1M word product.
        public static int arbDataSize = 16384;
        public static int signalPlotMemorySize = arbDataSize - 1;

        public static int[] newSignal = new int[arbDataSize];
        public static int[] signalbeingInserted = new int[arbDataSize];
        public static int[] arbPoints = new int[arbDataSize];

        // Sampling rates in samples per second: the generator's top rate (ArbitraryGenerator's maxRate)
        // and the rate of the lowest frequency (0.01 Hz) spread over the whole memory.
        public static double maxSamplingRate = 8.0E+7;
        public static double minimumSamplingRate = 0.01 * (arbDataSize - 1);
        public static double editedSignalsamplingrate = maxSamplingRate;
        public static double previousEditedSignalSamplingrate = 0;

        // Window of the main plot shown by the mini plot: samples start..final, codes bottom..top.
        public static int startTime = 0;
        public static int finalTime = arbDataSize;
        public static double topVolt = amplitudeResolution;
        public static double bottomVolt = 0;

        public static bool undoIsDone = false;
        public static bool redoIsDone = false;
        public static bool dataIsSentToHardware = false;
        public static bool canUpdateTheSymolOfData = false;

        public static bool arbInsertWindowIsAdded = false;
        public static bool MathWindowIsAdded = false;
        public static bool filteringtWindowIsAdded = false;
        public static bool bringToFocusInsert = false;
        public static bool bringToFocusMath = false;
        public static bool bringToFocusFilter = false;
    }
}
