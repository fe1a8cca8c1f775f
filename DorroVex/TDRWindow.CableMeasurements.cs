/*
 * Runs the cable-measurement controls of the TDR window: unit toggles that reformat the resistance
 * and conductance readouts, the velocity factor entry, and the capacitance, frequency-analysis and
 * resistance measurements. These methods share state with the rest of the window through mode
 * flags (measureCap, analyzeTDR, analyzeFreq, bode) and through static settings on Oscilloscope,
 * SignalGenerator and ArbitraryGenerator. Each measurement method writes its scope indices before
 * it calls getSetUp. The resistance result is stored in cableResistance, and
 * resistanceHasBeenMeasured is set once it has been computed.
 */
namespace DorroVex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

	public partial class TDRWindow : Window
	{
		// prepareForTDR, finishTDR, getAbsoluteMaxAndMin, getTDRInfo, getTiming, getTDRSignal and the
		// length/impedance/capacitance/inductance unit buttons stand in 001 TDRWindow.TDRAnalysis.cs.

		private void buttonResistanceUnit_Click(object sender, RoutedEventArgs e) 
		{	Ohms = !Ohms;
			// Ohms shows one decimal, while KOhms divides by 1000 and shows two, so 1234.5 reads
			// "1234.5" or "1.23".
			if (Ohms)
			{	buttonResistanceUnit.Content = "Ohms";
				labelResistanceValue.Content = string.Format("{0:0.0}", resistanceOfTheCable);
			}
			else
			{	buttonResistanceUnit.Content = "KOhms";
				labelResistanceValue.Content = string.Format("{0:0.00}", resistanceOfTheCable/1000.0 *1.0);
			}
		}

		private void buttonConductanceUnit_Click(object sender, RoutedEventArgs e) 
		{	mMhos = !mMhos;
			if (mMhos)
			{	buttonConductanceUnit.Content = "mMhos";
				// The mMhos value is 1000 times the Mhos value, so a resistance of 500 shows 2.00
				// mMhos but 0.00 Mhos at two decimals.
				labelConductanceValue.Content = string.Format("{0:0.00}", 1000 / resistanceOfTheCable); 
			}
			else
			{	buttonConductanceUnit.Content = "Mhos";
				labelConductanceValue.Content = string.Format("{0:0.00}", 1 / resistanceOfTheCable); 
			}
		}


		//  Method for responding upon entry in velocity factor text box
		private void textBoxvelocityFactor_KeyDown(object sender, KeyEventArgs e)
		{	if ( (textBoxvelocityFactor.Text != "") && (textBoxvelocityFactor.Text != ".") )
			{	String badEntry = textBoxvelocityFactor.Text + @"""is not a valid entry.";
				// Text that fails to parse ends up in the catch, which, like an out-of-range
				// value, shows the message and restores the last accepted factor.
				try
				{	double entry = Convert.ToDouble(textBoxvelocityFactor.Text);
					// Only factors from 0 to 1 inclusive are kept, and each accepted value is
					// copied into the resized window's box.
					if(0 <= entry && entry <= 1.0)
					{	cableVelocityFactor = entry;
						textBoxvelocityFactorResizedWindow.Text = Convert.ToString(cableVelocityFactor);
					}
					else
					{	MessageBox.Show (badEntry, Title );
						textBoxvelocityFactor.Text = Convert.ToString(cableVelocityFactor);
					}
				}
				catch
				{	MessageBox.Show (badEntry, Title );
					textBoxvelocityFactor.Text = Convert.ToString(cableVelocityFactor);
				}
			}
		}


		// Method to measure the capacitance of the cable, a product of methods that measures necessary
		//  parameters for subsequent calculation
		private void buttonMeausreCapacitance_Click(object sender, RoutedEventArgs e)
		{	if (bodePlot != null)
			{	bodePlot.Close();
			}

            // Each click flips the capacitance mode and always clears the other analysis modes,
            // and getSetUp runs whether the mode was turned on or off.
            measureCap = !measureCap;

			analyzeTDR = false;
			analyzeFreq = false;
			bode = false;

			if (measureCap)
			{	removeLines();
				finishTDR();

				Oscilloscope.ch1On = false;
				Oscilloscope.ch2On = true;
				Oscilloscope.acDcIndexCh1 = 2;
				Oscilloscope.acDcIndexCh2 = 2;
				Oscilloscope.timeDivIndex = 10;
				Oscilloscope.trigIndex = 2;
				Oscilloscope.ch1VDivIndex = 7;
				Oscilloscope.ch2VDivIndex = 7;
				// This time base does not last, because getAutoTiming below replaces it with one
				// derived from capDDSFrequency.
				Oscilloscope.timeDivIndex = 16;
				SignalGenerator.trigValue = 128;


				//  Zeroing the ARB output so that the first signal sent is not a step signal.
				zeroTheOutputOfTheArbDac();

				// The frequency and amplitude are sent only after the ARB output has been zeroed.
				ArbitraryGenerator.updateTheDDSFrequency(capDDSFrequency);
				ArbitraryGenerator.sendAmplitude(3600);
				getAutoTiming(capDDSFrequency);

			}
			getSetUp();
		}


		//  Method for automatically settings timeDiv for Capacitance
		private void getAutoTiming(double freq)
		{	double timePeriod;
			// The period is in nanoseconds: 1 MHz gives 1000 ns, which is not below 1000 but is
			// below 2000, so index 11 is chosen.
			timePeriod = 1 / freq * 1E9;

			// The thresholds rise in a 1, 2, 5 pattern. A zero frequency gives an infinite period,
			// which falls through to index 22.
			if (timePeriod < 5)
			{	Oscilloscope.timeDivIndex = 3;
			}
			else if (timePeriod < 10)
			{	Oscilloscope.timeDivIndex = 4;
			}
			else if (timePeriod < 20)
			{	Oscilloscope.timeDivIndex = 5;
			}
			else if (timePeriod < 50)
			{	Oscilloscope.timeDivIndex = 6;
			}
			else if (timePeriod < 100)
			{	Oscilloscope.timeDivIndex = 7;
			}
			else if (timePeriod < 200)
			{	Oscilloscope.timeDivIndex = 8;
			}
			else if (timePeriod < 500)
			{	Oscilloscope.timeDivIndex = 9;
			}
			else if (timePeriod < 1000)
			{	Oscilloscope.timeDivIndex = 10;
			}
			else if (timePeriod < 2000)
			{	Oscilloscope.timeDivIndex = 11;
			}
			else if (timePeriod < 5000)
			{	Oscilloscope.timeDivIndex = 12;
			}
			else if (timePeriod < 10000)
			{	Oscilloscope.timeDivIndex = 13;
			}
			else if (timePeriod < 20000)
			{	Oscilloscope.timeDivIndex = 14;
			}
			else if (timePeriod < 50000)
			{	Oscilloscope.timeDivIndex = 15;
			}
			else if (timePeriod < 100000)
			{	Oscilloscope.timeDivIndex = 16;
			}
			else if (timePeriod < 200000)
			{	Oscilloscope.timeDivIndex = 17;
			}
			else if (timePeriod < 500000)
			{	Oscilloscope.timeDivIndex = 18;
			}
			else if (timePeriod < 1000000)
			{	Oscilloscope.timeDivIndex = 19;
			}
			else if (timePeriod < 2000000)
			{	Oscilloscope.timeDivIndex = 20;
			}
			else if (timePeriod < 5000000)
			{	Oscilloscope.timeDivIndex = 21;
			}
			else 
			{	Oscilloscope.timeDivIndex = 22;
			}

			// getSetUp runs here only when the index changes, although the capacitance click calls
			// it again afterwards anyway.
			if (Oscilloscope.timeDivIndex != previousTimedivIndex)
			{	this.previousTimedivIndex = Oscilloscope.timeDivIndex;
				getSetUp();
			}		
		}	
		

		//  Method for Preparing For AnalysisFrequency
		private void prepareForFrequencyAnalysis()
		{	labelResistanceValue.Content = "";
			labelConductanceValue.Content = "";
			labelResistancePerUnitLengthValue.Content = "";
			label1MHzLossValue.Content = "";
			label2MHzLossValue.Content = "";
			label3MHzLossValue.Content = "";
			label6MHzLossValue.Content = "";
			label12MHzLossValue.Content = "";
			label24MHzLossValue.Content = "";
			label50MHzLossValue.Content = "";
			label1MHzValuePerLength.Content = "";
			label2MHzValuePerLength.Content = "";
			label3MHzValuePerLength.Content = "";
			label6MHzValuePerLength.Content = "";
			label12MHzValuePerLength.Content = "";
			label24MHzValuePerLength.Content = "";
			label50MHzValuePerLength.Content = "";

			// The two counters start out unequal so that the first comparison between them sees a
			// difference.
			signalForLossNumber = 0;
			previousSignalForLossNumber = 1000;
			Oscilloscope.ch1VDivIndex = 8;
			Oscilloscope.ch2VDivIndex = 8;
			Oscilloscope.timeDivIndex = 9;
			Oscilloscope.acDcIndexCh1 = 0;
			Oscilloscope.acDcIndexCh2 = 0;
			Oscilloscope.ch2On = true;
			Oscilloscope.ch1On = true;
			Oscilloscope.trigIndex = 2;
			getSetUp();
			// analyzeFreq is raised only after the new scope settings have gone through getSetUp.
			analyzeFreq = true;
		}  

		//  Method for calculating the maximum amplitude signal of a periodic series
		private void calculateMaxAmplitudeSignal(double[] signal)
		{	double[] tmp = new double[fftLength];
			// The input is packed as interleaved complex pairs, with the real part at even slots
			// and a zero imaginary part at odd slots.
			double[] tmp1 = new double[2*fftLength];
			for (int i = 0; i < 2*fftLength; i = i + 2)
			{	tmp1[i] = signal[i/2];
				tmp1[i+1] = 0;
			}
			fourierTransform.FFT(tmp1, true);
			// The caller's array is overwritten at index 0 with the magnitude of bin 0.
			signal[0] = Math.Sqrt(tmp1[0]*tmp1[0] + tmp1[1]*tmp1[1]);
			fftMaxAmplitude = Math.Sqrt(tmp1[2]*tmp1[2] + tmp1[3]*tmp1[3]);
			// The loop scans bins 1 to fftLength/2 minus 1; for example, fftLength 1024 scans bins
			// 1 to 511. fftMaxAmplitude keeps the largest magnitude among them.
			for (int i = 2; i < fftLength; i = i + 2)
			{	int count = i/2;
				int count1 = i + 1;
				tmp[count] = Math.Sqrt(tmp1[i]*tmp1[i] + tmp1[count1]*tmp1[count1]);
				if (tmp[count] > fftMaxAmplitude)
				{	fftMaxAmplitude = tmp[count];
				}
			}
		}


		//  Method for measuring the resistance of cable
		private void measureResistanceOfTheCable()
		{	double maxReceivingValue = 0;
			double maxSourceValue = 0;
			// A zero DDS frequency with an offset of 2000 drives a steady level for the
			// measurement.
			ArbitraryGenerator.updateTheDDSFrequency(0);
			ArbitraryGenerator.sendOffset(2000);

			// Eight acquire-and-generate pairs run before the channel data is read.
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();
			SignalGenerator.getData();
			SignalGenerator.generateData();

			double[] data1 = new double[fftLength];
			double[] data2 = new double[fftLength];
			data1 = SignalGenerator.getFFTDataPointsCh1(fftLength);
			data2 = SignalGenerator.getFFTDataPointsCh2(fftLength);
			// Both channels are scanned at once, so data2 must be at least as long as data1.
			for (int i = 0; i<data1.Length; i++)
			{	if (data1[i] > maxSourceValue)
				{	maxSourceValue = data1[i];
				}
				if (data2[i] > maxReceivingValue)
				{	maxReceivingValue = data2[i];
				}
			}
			maxReceivingValue = maxReceivingValue*3*1.000124; 

			// A zero source peak is replaced by 1 so that the division below cannot divide by
			// zero.
			if (maxSourceValue == 0)
			{	maxSourceValue = 1;
			}
			double ratio = maxReceivingValue/ maxSourceValue;
			// A ratio of 2 means zero resistance. Negative results are clamped to 0. Z in ohms:
			// the KOhms unit keeps impedanceOfTheCable in kOhm.
			cableResistance = (impedanceOhms ? impedanceOfTheCable : 1000 * impedanceOfTheCable) * ( ratio - 2);
			// For example, with Z at 50 ohms, a ratio of 2.1 gives 5 ohms, while a ratio of 1.9
			// gives -5, which is clamped to 0.
			if (cableResistance < 0)
			{	cableResistance = 0;
			}
			resistanceHasBeenMeasured = true;
			// The offset is returned to 0 after the measurement.
			ArbitraryGenerator.sendOffset(0);
		} 
	}
}
