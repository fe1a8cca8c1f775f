/*
 * Estimates a signal-to-noise ratio in dB from a spectrum array. The largest bin in the lower half
 * is taken as the signal; its index and value go into the public static fields. Bins within delta
 * of that peak count as signal power. Bins between the start and stop frequencies, outside that
 * band, count as noise power.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorviVan
{
    class signalToNoiseRatio
    {
        public static int delta = 10;
        public static double peakAmplitude;
        public static int peakIndex;
        public static double getSNR(double[] signal, double startFreq, double stopFreq)
        {
            // delta grows with the length; a 2048-point array gives 8 bins on each side of the
            // peak.
            delta = signal.Length /256;
            double signalPower = 0;
            double noisePower = 0;
            double snrDB = 0;

            double peakValue = signal[1];
            int peakIndex0 = 1;

            peakAmplitude = 0;
            
            // The search skips bins below 10, so a DC or low-frequency component is not taken as
            // the peak.
            for (int i = 10; i < signal.Length / 2; i++)
            {
                if (signal[i] > peakValue)
                {
                    peakValue = signal[i];
                    peakIndex0 = i;
                }
            }

            peakIndex = peakIndex0;
            peakAmplitude = peakValue;
            int signalStartIndex = peakIndex0 - delta;
            if (signalStartIndex<0) signalStartIndex=0;

            int signalStopIndex=peakIndex0+delta;
            if (signalStopIndex > signal.Length / 2-1) signalStopIndex = signal.Length / 2 - 2;


            for (int i = signalStartIndex; i < signalStopIndex + 1; i++)
            {
                signalPower += signal[i] * signal[i] / (2 * delta + 1) * (2 * delta + 1);
            }

            int NL = signal.Length / 2;
            // Frequencies map linearly to bins, with Nyquist at bin NL; for NL 1024, Nyquist 50000
            // and startFreq 1000, this gives bin 20.
            int signalFreqStartIndex = (int)(startFreq * NL / SignalGenerator.Nyquist);
            int signalFreqStopIndex = (int)(stopFreq * NL / SignalGenerator.Nyquist);
            

            if(signalFreqStartIndex < 10) signalFreqStartIndex = 10;
            if(signalFreqStopIndex> NL-10) signalFreqStopIndex = NL-10;
            // Noise sums stop delta bins short of the peak on each side, so the signal band is
            // left out.
            for (int i = signalFreqStartIndex; i < peakIndex0 - delta; i++)
            {
                noisePower += signal[i] * signal[i] / signal.Length * signal.Length / 4;
            }
            for (int i = peakIndex0 + delta; i < signalFreqStopIndex; i++)
            {
                noisePower += signal[i] * signal[i] / signal.Length * signal.Length / 4;
            }

            snrDB = 10 * Math.Log10(signalPower / noisePower);

            return snrDB;        
        }


    }
}
