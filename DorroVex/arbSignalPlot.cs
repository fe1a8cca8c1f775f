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

        // Memory of the arbitrary generator in samples; calibrate raises it for the 1M word product,
        // and the sample stores, the plot window's end and the lowest rate follow it. The edited
        // wave starts at mid-scale, the level Generator.loadWave fills it with.
        private static int dataSize;
        public static int arbDataSize
        {
            get { return dataSize; }
            set
            {
                dataSize = value;
                newSignal = new int[value];
                for (int i = 0; i < value; i++) newSignal[i] = amplitudeResolution / 2;
                signalbeingInserted = new int[value];
                arbPoints = new int[value];
                finalTime = value;
                minimumSamplingRate = 0.01 * (value - 1);
            }
        }
        public static int signalPlotMemorySize = 16384 - 1;

        public static int[] newSignal;
        public static int[] signalbeingInserted;
        public static int[] arbPoints;

        // Sampling rates in samples per second: the generator's top rate (ArbitraryGenerator's maxRate)
        // and the rate of the lowest frequency (0.01 Hz) spread over the whole memory.
        public static double maxSamplingRate = 8.0E+7;
        public static double minimumSamplingRate;
        public static double editedSignalsamplingrate = maxSamplingRate;
        public static double previousEditedSignalSamplingrate = 0;

        // Window of the main plot shown by the mini plot: samples start..final, codes bottom..top.
        public static int startTime = 0;
        public static int finalTime;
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

        static arbSignalPlot()
        {
            arbDataSize = 16384;
        }
    }
}
