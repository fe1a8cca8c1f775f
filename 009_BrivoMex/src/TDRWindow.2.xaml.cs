namespace BrivoMex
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
	{	//  Method for preparing the oscilloscope to measure the TDR signal
		/// <summary>
		/// Runs before every TDR capture. It resets the averaging pass counter so getTDRInfo starts
		/// its warm-up passes again, and it shows channel 2 alone.
		/// </summary>
		private void prepareForTDR()	
		{	numberOfPassesThroughTDRAnalysis = 0;
			Oscilloscope.ch1On = false;
			Oscilloscope.ch2On = true;

			Oscilloscope.ch1VDivIndex = 7;
			Oscilloscope.ch2VDivIndex = 7;
			Oscilloscope.trigIndex = 0;
			Oscilloscope.acDcIndexCh1 = 0;
			Oscilloscope.acDcIndexCh2 = 0;
			// The step pattern is loaded here, before the time base is chosen. getTiming below
			// then sends the sample rate that matches index 18, but only when it differs from the
			// last rate sent.
			getTDRSignal();
			Oscilloscope.timeDivIndex = 18;
			getTiming();
		}  

		//  Method for turning off the TDR analysis and the waveform from the
		//  generator.
		private void finishTDR()
		{	analyzeTDR = false;
			// Returns to the channel 1 view and takes the four cursor lines off the grid, so they
			// do not stay drawn after TDR ends.
			Oscilloscope.ch1On = true;
			Oscilloscope.ch2On = false;
			getSetUp();
			mainGrid.Children.Remove(vertical1);
			mainGrid.Children.Remove(vertical2);
			mainGrid.Children.Remove(horizontalTop);
			mainGrid.Children.Remove(horizontalBottom);
		}


		/// <summary>
		/// Takes the max and min of channel 2 over numData samples. Starting at 0 and 1000 assumes
		/// the samples lie in 0..1000. TDRTopRef keeps the lowest level seen, and later steps use
		/// it as the bottom of the step.
		/// </summary>
		private void getAbsoluteMaxAndMin() // Method for measuring the absolute maximum and minimum
		{	Oscilloscope.triggerPointShift = propsedTriggerPosition;
			TDRMax = 0;
			TDRMin = 1000;
			for (int i = 0; i < SignalGenerator.numData; i++)
			{	if (bitmapPlotter.ch2SignalRef[i] > TDRMax)
				{	TDRMax = bitmapPlotter.ch2SignalRef[i];
				}
				if (bitmapPlotter.ch2SignalRef[i] < TDRMin)
				{	TDRMin = bitmapPlotter.ch2SignalRef[i];
				}
			}
			TDRTopRef = TDRMin;
		}


		//  Method determining the initial and final vertical reference
		//  point on the TDR curve.
		//
		private void getTDRInfo()
		{	
			int differentialHeight;
			int differentialLag;
			int differentialSmallLag;
			int x;
			Oscilloscope.triggerPointShift = propsedTriggerPosition;
			removeLines();
			// The first seven calls only collect extremes and change the time base. Pass 3 jumps
			// to index 22 and pass 7 to index 5, so the real analysis starts from the shortest
			// base on the eighth call.
			if (numberOfPassesThroughTDRAnalysis < 7)		//  Call to compute averages
			{	numberOfPassesThroughTDRAnalysis++;
				getAbsoluteMaxAndMin();

				if (numberOfPassesThroughTDRAnalysis == 3)
				{	Oscilloscope.timeDivIndex = 22;
					getTiming();
				}

				if (numberOfPassesThroughTDRAnalysis == 7)
				{	Oscilloscope.timeDivIndex = 5;
					getTiming();
				}
			}
			else		//  Else do TDR analysis using the averaged curve
			{	TDRMax = 0;
				TDRMin = 1000;
				for (int i = 0; i < SignalGenerator.numData; i++)
				{	if (bitmapPlotter.ch2SignalRef[i] > TDRMax)
					{	TDRMax = bitmapPlotter.ch2SignalRef[i];
					}
					if (bitmapPlotter.ch2SignalRef[i] < TDRMin)
					{	TDRMin = bitmapPlotter.ch2SignalRef[i];
					}
				}
				Oscilloscope.ch2Peak = TDRMax;
				Oscilloscope.ch2Min = TDRMin;
				getHorizontalLines();


				//  Loop that determines the initial vertical reference point
				//  on the TDR curve.
				int jump = 10;
				// The start of the step is the first sample that has dropped more than jump counts
				// from 5 samples earlier and drops again over the next 5. Above index 13 the first
				// drop is enough. If no such sample is found, the value from the previous run
				// stays.
				for (int k = 5; k < SignalGenerator.numData - 5; k++)
				{	if (bitmapPlotter.ch2SignalRef[k - 5] - bitmapPlotter.ch2SignalRef[k] > jump)
					{	if (bitmapPlotter.ch2SignalRef[k] - bitmapPlotter.ch2SignalRef[k+5] > jump 
                            || Oscilloscope.timeDivIndex >13) 
						{	TDRInitialVerticalPOint = k;
							break;
						}
					}
				}
				// The value is capped at 150 because later reads reach TDRInitialVerticalPOint - 4
				// and + 1, and the windows that follow depend on it.
				if (TDRInitialVerticalPOint > 150)	//  Crude prevention from array out of bounds
				{	
                    TDRInitialVerticalPOint = 150;
				}


				//  Loop that determines the final vertical reference point on the TDR curve
				//  by first checking whether the end of the cable is terminated into an open.
				//  The detection of a termination and a short is done in an strictly empirical fashion
				differentialHeight = 20;
				differentialLag = 40;
				differentialSmallLag = 10;
				// Above index 6 the detector uses a shorter window of 10 and 20 samples with a
				// threshold of 60, instead of 20 and 40 samples with a threshold of 30.
				if (Oscilloscope.timeDivIndex > 6)
				{	differentialHeight = 10;
					differentialLag = 20;
					differentialSmallLag = 20;
				}

				//  Case of unknown termination status
				cableIsTerminated = false;
				bool notTerminated = false;
				aShortHasbeenFound = false;
				cableIsShortedLengthIsNotKnown = false;
				// The default end point sits two samples past the start. If no end is found, the
				// length comes out as 1 sample after the decrement below.
				TDRFinalVerticalPOint = TDRInitialVerticalPOint + 2;
				int tdrMin = 1000;
				int locationOftdrmin = 0;
				// The last 50 samples are left out of the minimum search. Reads at
				// locationOftdrmin ± 30 below also need the minimum to be at least 30 samples from
				// index 0.
				for (int i = 0; i < SignalGenerator.numData - 50; i++)
				{	if (bitmapPlotter.ch2SignalRef[i] < tdrMin)
					{	tdrMin = bitmapPlotter.ch2SignalRef[i];
						locationOftdrmin = i;
					}
				}


				//  Check if the termination can be determined
				//  Essentially if locationOftdrmin > SignalGenerator.halfNumData Then it is assumed that 
				//  when the signal's half way there is no termination. This is good for cables whose length 
				//  is between 300 and 500 m or 1000 and 1500 feet.
				if (locationOftdrmin > SignalGenerator.halfNumData && Math.Abs(bitmapPlotter.ch2SignalRef[SignalGenerator.numData - 1])<185 && 
                        Math.Abs(bitmapPlotter.ch2SignalRef[SignalGenerator.numData - 1] - bitmapPlotter.ch2SignalRef[0])>10 &&
                        Math.Abs(bitmapPlotter.ch2SignalRef[SignalGenerator.numData - 1] - bitmapPlotter.ch2SignalRef[SignalGenerator.halfNumData])<10)
				{	if (Math.Abs(bitmapPlotter.ch2SignalRef[locationOftdrmin] - bitmapPlotter.ch2SignalRef[locationOftdrmin - 30])>2 &&
                            Math.Abs(bitmapPlotter.ch2SignalRef[locationOftdrmin + 30] - bitmapPlotter.ch2SignalRef[locationOftdrmin])>2)
					{	notTerminated = true;
						cableIsTerminated = true;		//  termination was found
						TDRFinalVerticalPOint = locationOftdrmin - 10;
					}
					// If the dip is too flat, the time base widens one step. Index 20 is the upper
					// limit.
					if (!notTerminated)
					{	Oscilloscope.timeDivIndex++;
						if (Oscilloscope.timeDivIndex > 20)
						{	Oscilloscope.timeDivIndex--;
						}
						getTiming();
					}
				}
				else
				{	for (x = TDRInitialVerticalPOint + differentialLag; x < SignalGenerator.numData - 2 * differentialHeight; x++)
				
					{	
						// A rise of more than 3 × differentialSmallLag over one window, and again
						// over the wider window, is reported as a short at x.
						if ((bitmapPlotter.ch2SignalRef[x + differentialHeight] - bitmapPlotter.ch2SignalRef[x] > 3 * differentialSmallLag) && 
                            (bitmapPlotter.ch2SignalRef[x + 2 * differentialHeight] - bitmapPlotter.ch2SignalRef[x - differentialHeight] > 3 * differentialSmallLag))
						{	TDRFinalVerticalPOint = x;
							aShortHasbeenFound = true;
							break;
						}
						// Otherwise a drop of more than jump over 5 samples, followed by further
						// drops, marks the far end. Above index 13 the first drop is enough.
						if (bitmapPlotter.ch2SignalRef[x - 5] - bitmapPlotter.ch2SignalRef[x] > jump)
						{	if ((bitmapPlotter.ch2SignalRef[x] - bitmapPlotter.ch2SignalRef[x + differentialHeight] > differentialSmallLag) &&
                                    (bitmapPlotter.ch2SignalRef[x - differentialHeight] - bitmapPlotter.ch2SignalRef[x + 2 * differentialHeight] > differentialSmallLag)
                                    || Oscilloscope.timeDivIndex > 13)
							{	TDRFinalVerticalPOint = x;
								break;
							}
						}
					}
				}


				//  Cable can still not be an open since  bitmapPlotter.ch2SignalRef[x + differentialHeight] - bitmapPlotter.ch2SignalRef[x] < threshold
				//  Begin by checking if   bitmapPlotter.ch2SignalRef[0] < 100   This can be if generator is turned off
				//  or the cable is shorted .
				//  
				if (!aShortHasbeenFound && !cableIsTerminated && bitmapPlotter.ch2SignalRef[0]<100)
				{	cableIsShortedLengthIsNotKnown = true;
				}



				//  Calculation of impedance and capacitance of cable
				TDRFinalVerticalPOint--;
				int differenceBetweenVerticalReferences = TDRFinalVerticalPOint - TDRInitialVerticalPOint;
				// Example: timeDiv 100 over 10 divisions and numData 1000 gives 1 per point. A
				// span of 200 points gives a one-way delay of 100, because the reflection covers
				// the cable twice. 0.299792458 is light speed in metres per nanosecond, which is
				// then scaled by the velocity factor.
				double timeperDataPoint = Oscilloscope.timeDiv * 10.0 / SignalGenerator.numData;
				double cableLength = differenceBetweenVerticalReferences * timeperDataPoint / 2;
				double cableLengthInMeter = cableLength * 0.299792458 * cableVelocityFactor;
				totalLength = totalLength + cableLengthInMeter;
				totalDelay = totalDelay + cableLength;
					
				//  Incorporating the resistance of cable
				int cableResistanceArrayInitializationPoint = TDRFinalVerticalPOint - 20;
				if (cableResistanceArrayInitializationPoint < 0)
				{	cableResistanceArrayInitializationPoint = 1;
				}
				double[] cableResistanceForTDRBeyondCable = new double[SignalGenerator.numData];
				double cableResistanceForTDR;
				for (int i = cableResistanceArrayInitializationPoint; i < TDRFinalVerticalPOint; i++)
				{	cableResistanceForTDR = (i - TDRInitialVerticalPOint) * timeperDataPoint;
                     
					cableResistanceForTDRBeyondCable[i] = 1 + Math.Pow(2.718281828459045, - cableResistanceForTDR / sourceRiseTime);
				}
					
				//  Correction cable impedance calculation to reflect the interplay with the resistance of cable
				int approximateTDRFinalValueBeforeReflection = 0;
				int numerOfPoints = 0;
				// When points are more than 5 apart, the level is read just after the step start.
				// Otherwise it is read 10 samples before the end point, which is clamped to at
				// least 10 so the index stays at or above 0.
				if (timeperDataPoint>5)		
				{	approximateTDRFinalValueBeforeReflection = bitmapPlotter.ch2SignalRef[TDRInitialVerticalPOint + 1];
					numerOfPoints = 1;
				}
				else
				{	if (TDRFinalVerticalPOint < 10)
					{	TDRFinalVerticalPOint = 10;
					}
					approximateTDRFinalValueBeforeReflection = bitmapPlotter.ch2SignalRef[TDRFinalVerticalPOint - 10];
					numerOfPoints = 1;				
				}
				double tdrOnCable = bitmapPlotter.ch2SignalRef[0] - ((double) approximateTDRFinalValueBeforeReflection)/numerOfPoints;
                tdrOnCable = tdrOnCable - 2;
                // The step height has a floor of 390, which keeps gamma from getting small on weak
                // captures.
                peakTopeakValue = bitmapPlotter.ch2SignalRef[0]-TDRTopRef;
                if (peakTopeakValue < 390)
                {   peakTopeakValue = 390;
                }
				// Example: height 400 and cable level 200 give gamma 2, so the impedance equals
				// sourceOutputResistance. A gamma of 1 or less gives an infinite or negative
				// result.
				double gamma = ((double)peakTopeakValue)/tdrOnCable;
					
				//  The resistance of cable is only added in the last step, namely,when properly determining 
				//  the impedance of cable. This is for simplicity because resistance is computed from
				//  impedance, and this would necessitate ways to average values resulting from the interaction
				//  between resistance and impedance.
				double impedane = sourceOutputResistance / (gamma - 1);
				// When kilohms are selected the value is stored in kilohms, so totalImpedance must
				// not mix units between passes.
				if (!impedanceOhms)
				{	impedane = impedane / 1000;
				}
				totalImpedance = totalImpedance + impedane;


				//  Go to the reporting section of the program if the number of samples has been reached
				int samp = numberOfSamples;
				numberOftries = numberOftries + 1;
				// Results are shown only once every numberOfSamples passes, using the mean of the
				// accumulated sums. The sums are then cleared for the next batch.
				if (numberOftries == samp)
				{	labelShort.Content = "Cable is open. ";
					labelShort.Foreground = System.Windows.Media.Brushes.Lime;
					labelShortResizedWindow.Content = "Cable is open. ";
					labelShortResizedWindow.Foreground = System.Windows.Media.Brushes.Lime;
                
                    impedanceOfTheCable = totalImpedance / samp;
                    //  Mismatch between DAC and ADC impedances.
                    impedanceOfTheCable = .98*impedanceOfTheCable;
					LengthOfTheCableInMeter = totalLength / samp;
					delayThroughTheCable = totalDelay / samp;
					cableLengthInMeter = LengthOfTheCableInMeter - 0.01;
					if (!Meter)
					{	cableLengthInMeter = cableLengthInMeter * footPerMeter;
					}
					labelImpedanceValue.Content = string.Format("{0:0}", impedanceOfTheCable);
					labelLengthValue.Content = string.Format("{0:0.00}", cableLengthInMeter);

					totalDelay = 0;
					totalLength = 0;
					totalImpedance = 0;
					numberOftries = 0;				
					labelImpedanceValue.Foreground = System.Windows.Media.Brushes.Lime;
					labelLengthValue.Foreground = System.Windows.Media.Brushes.Lime;

					// If the mean moved by more than 4 from the last batch, both readings show
					// "Measuring" in red instead of a value.
					if (Math.Abs(previousImpedanceOfTheCable - impedanceOfTheCable) > 4)
					{	labelImpedanceValue.Foreground = System.Windows.Media.Brushes.Red;
						labelImpedanceValue.Content = "Measuring";
						labelLengthValue.Foreground = System.Windows.Media.Brushes.Red;
						labelLengthValue.Content = "Measuring";
					}


					//  Update info on cable shorted location
					if (aShortHasbeenFound || cableIsShortedLengthIsNotKnown)
					{	clear();
						string length;
						length = "m .";
						if (!Meter)
						{	length = "ft .";
						}
						if (cableIsShortedLengthIsNotKnown)
						{	labelShortResizedWindow.Content = "Cable is shorted/terminated.";
							labelShort.Content = "Cable is shorted/terminated.";
						}
						else
						{	labelShortResizedWindow.Content = "Cable is shorted at " + string.Format("{0:0.00}",cableLengthInMeter) + length;
							labelShort.Content = "Cable is shorted at " + string.Format("{0:0.00}",cableLengthInMeter) + length;
						}
						labelShortResizedWindow.Foreground = System.Windows.Media.Brushes.Red;
						labelShort.Foreground = System.Windows.Media.Brushes.Red;
					}


					//  Update termination impedance info
					if (cableIsTerminated)
					{	double numerator = bitmapPlotter.ch2SignalRef[TDRInitialVerticalPOint - 4]-bitmapPlotter.ch2SignalRef[SignalGenerator.numData-1] ;
						// This uses 124 × n / (height − n), where n is the drop from just before
						// the step to the last sample. Example: n 100 and height 400 give 124 ×
						// 100 / 300 = 41 Ω.
						int terminatingImpedance = (int) (124 * numerator/ (peakTopeakValue - numerator));
						labelShortResizedWindow.Content = "Cable is terminated with " + Convert.ToString(terminatingImpedance) + " Ω.";
						labelShort.Content = "Cable is terminated with " + Convert.ToString(terminatingImpedance) + " Ω.";
						labelShortResizedWindow.Foreground = System.Windows.Media.Brushes.Yellow;
						labelShort.Foreground = System.Windows.Media.Brushes.Yellow;
						// The end point is in the first half, so the time base narrows. Index 5 is
						// the lower limit.
						if (TDRFinalVerticalPOint < SignalGenerator.halfNumData)
						{	Oscilloscope.timeDivIndex--;
							if (Oscilloscope.timeDivIndex < 5)
							{	Oscilloscope.timeDivIndex++;
							}
							getTiming();
						}
					}
				}
				
				//  Update previousImpedanceOfTheCable
				previousImpedanceOfTheCable = impedanceOfTheCable;


				//  Automatic window sizing
				numberOfpassesForWait++;
				
                Boolean mismatch = false;
                // Both ends sit within 20 counts of zero and of TDRTopRef. The step is treated as
                // missing, and the time base widens.
                if(Math.Abs(bitmapPlotter.ch2SignalRef[0]) < 20 && Math.Abs(bitmapPlotter.ch2SignalRef[SignalGenerator.numData - 1] - TDRTopRef) < 20)
                {   mismatch = true;
                }

				// The time base is adjusted automatically only after 4 + numberOfAverages passes,
				// so the averaged trace can settle after each change.
				if (automatic && numberOfpassesForWait > 4 + Oscilloscope.numberOfAverages)
				{	if (!cableIsTerminated)
					{	if (cableIsShortedLengthIsNotKnown)
						{	Oscilloscope.timeDivIndex--;
							if (Oscilloscope.timeDivIndex < 5)
							{	Oscilloscope.timeDivIndex++;
							}
							getTiming();
						}
						else
						{	if (TDRFinalVerticalPOint > 450 || ((differenceBetweenVerticalReferences < 20)&&(TDRMin - TDRTopRef > 10) || mismatch))
							{	Oscilloscope.timeDivIndex = Oscilloscope.timeDivIndex + 1;
								if (Oscilloscope.timeDivIndex > 20)
								{	Oscilloscope.timeDivIndex--;
								}
								getTiming();
							}
							else
							{	if ((differenceBetweenVerticalReferences < 100)&&(TDRMin - TDRTopRef < 10) || TDRFinalVerticalPOint < SignalGenerator.halfNumData)
								{	Oscilloscope.timeDivIndex--;
									if (Oscilloscope.timeDivIndex < 5)
									{	Oscilloscope.timeDivIndex++;
									}
									getTiming();
								}
							}
						}
					}
					numberOfpassesForWait = 0;
				}
				getVerticalLines();
			}
		}  

		//  Method for setting the triggerPosition for capturing the TDR.



		private void getTiming()
		{	if (Oscilloscope.timeDivIndex == 3)
			{	propsedTriggerPosition = -3300;
			}
			if (Oscilloscope.timeDivIndex == 4)
			{	propsedTriggerPosition = -1600;
			}
			if (Oscilloscope.timeDivIndex == 5)
			{	propsedTriggerPosition = -480;
			}
			if (Oscilloscope.timeDivIndex == 6)
			{	propsedTriggerPosition = -150;
			}

			if (Oscilloscope.timeDivIndex < 7)
			{	TDRArbSamplingFrequency = 1e7;	
			}
			if (Oscilloscope.timeDivIndex == 7)
			{	TDRArbSamplingFrequency = 5e6;	
				propsedTriggerPosition = -100;
			}
			if (Oscilloscope.timeDivIndex == 8)
			{	TDRArbSamplingFrequency = 2500.0/1e3 * 1e6;
				propsedTriggerPosition = -15;
			}
			if (Oscilloscope.timeDivIndex == 9)
			{	TDRArbSamplingFrequency = 1e6;
				propsedTriggerPosition =-65;
			}
			if (Oscilloscope.timeDivIndex == 10)
			{	TDRArbSamplingFrequency = 5e5;
			}
			if (Oscilloscope.timeDivIndex >= 10)
			{	propsedTriggerPosition = 200;
			}
			if (Oscilloscope.timeDivIndex == 11)
			{	TDRArbSamplingFrequency = 2.5e5;	
			}
			if (Oscilloscope.timeDivIndex == 12)
			{	TDRArbSamplingFrequency = 1e5;	
			}
			if (Oscilloscope.timeDivIndex == 13)
			{	TDRArbSamplingFrequency = 5e4;
			}
			if (Oscilloscope.timeDivIndex == 14)
			{	TDRArbSamplingFrequency = 2.5e4;
			}
			if (Oscilloscope.timeDivIndex == 15)
			{	TDRArbSamplingFrequency = 1e4;
			}
			if (Oscilloscope.timeDivIndex == 16)
			{	TDRArbSamplingFrequency = 5e3;
			}
			if (Oscilloscope.timeDivIndex == 17)
			{	TDRArbSamplingFrequency = 2.5e3;
			}
			if (Oscilloscope.timeDivIndex == 18)
			{	TDRArbSamplingFrequency = 1000;
			}
			if (Oscilloscope.timeDivIndex == 19)
			{	TDRArbSamplingFrequency = 500;
			}
			if (Oscilloscope.timeDivIndex == 20)
			{	TDRArbSamplingFrequency = 250;
			}

			// The generator is sent a rate only when it changes, which avoids a USB write on every
			// pass.
			if (PreviousTDRArbSamplingFrequency != TDRArbSamplingFrequency)
			{	sendfreq(TDRArbSamplingFrequency);
				PreviousTDRArbSamplingFrequency = TDRArbSamplingFrequency;
			}
			getSetUp();
		}


		//  Method for sending the step signal to the ADC ARB
		private void getTDRSignal()
		{	bool TDR = true;
			int i;

			//  Unsetting the disconnect of SDP from ARB turning off the scope generator
			USBDevice.getSecondWordByteMSB(7, !(TDR)); 			// 0,			If = 1 : SDP and ARB are connected
			USBDevice.getSecondWordByteMSB(6, !(TDR));
			USBDevice.getSecondWordByteMSB(5, !(TDR)); 			// 0, 0,		If = 1, the ARB is disconnected, and is made to act like a dac
			USBDevice.getSecondWordByteMSB(4, !(TDR));
			USBDevice.setScope();


			//  Getting and sending data to the ARB
			int[] data = new int[arbSignalPlot.arbDataSize];
			sendfreq(TDRArbSamplingFrequency);

			// Only 8 samples are used. The first half is high and the second half is low, so the
			// output is one square step per cycle.
			ArbitraryGenerator.hardwareMemorySize = 8;		// Minimum power of 2 value allowed by the hardware.
			int j;										
			int halfMemory = ArbitraryGenerator.hardwareMemorySize/2 ;
			int peakValue = ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale;
			int lowValue = - ArbitraryGenerator.digitalPeak + ArbitraryGenerator.digitalHalfScale;
			for (j = 0; j < ArbitraryGenerator.hardwareMemorySize ; j++)	
			{	if (j >= halfMemory)
				{	data[j] = lowValue;
				}
				else
				{	data[j] = peakValue;
				}
			}


			//  Sending the ARB data
			bool signalOn = true;
			peakToPeakAmplitude = 3600;
			sendAmplitude(peakToPeakAmplitude);
			if(signalOn)
			{	int maxNumber = (int) Math.Pow(2.0, 14.0);
				for (int k = 0; k<ArbitraryGenerator.hardwareMemorySize; k++)
				{	data[k] = maxNumber - data[k];		//  reflecting the data downward  if the signalOn is true
				}
			}
				

			//  Setting up protocols for writing to the ARB
			USBDevice.getFirstWordByteLSB(7, signalOn);
			USBDevice.setScope();


			//  Breaking down the DAC data as two bytes for the USBDevice's dataOut format
			for (i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++) 
			{	USBDevice.dataOut[2 * i + 3] = (byte) (data[i] >> 6);
				USBDevice.dataOut[2 * i + 2] = (byte) ((((int) (data[i] / 4)) % 64) << 4);

				//  Branch for making necessary changes on previous point for optimal step generation
				int indexPointBefore = (i + ArbitraryGenerator.hardwareMemorySize - 2) % ArbitraryGenerator.hardwareMemorySize;
				if (data[i] > ArbitraryGenerator.digitalHalfScale)
				{	if (USBDevice.dataOut[2 * indexPointBefore + 2] % 2 == 0)
					{	USBDevice.dataOut[2 * indexPointBefore + 2] = (byte)(USBDevice.dataOut[2 * indexPointBefore + 2] + 1);
					}
				}
				else
				{	if (USBDevice.dataOut[2 * indexPointBefore + 2] % 2 == 1)
					{	USBDevice.dataOut[2 * indexPointBefore + 2] = (byte)(USBDevice.dataOut[2 * indexPointBefore + 2] - 1);
					}
				}
				if ((USBDevice.dataOut[2 * i + 2] / 4) % 2 != 0)
				{	USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4);
				}
			} 
			// Bit 2 of every low byte was cleared above. It is set again only on sample
			// hardwareMemorySize − 2.
			for (i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++) 
			{	if (i == ArbitraryGenerator.hardwareMemorySize - 2)
				{	USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 4);
				}
			}

			USBDevice.dataOut[1] = 6;
			USBDevice.send();
		}

		//  Events for buttons that are tied to different units 
		private void buttonCableLengthUnit_Click(object sender, RoutedEventArgs e) 
		{	Meter = !Meter;
			double unitFactor = 1;
			if (Meter)
			{	buttonCableLengthUnit.Content = "Meters";
				labelCapacitancePerLength.Content = "Capacitance/m";
				labelResistancePerLength.Content = "Resistance/m";
				labelCapPerLength.Content = "pF/m" ;
				labelResPerLength.Content = "   Ohm/m";
			}
			else
			{	buttonCableLengthUnit.Content = "Feet";
				labelCapacitancePerLength.Content = "Capacitance/ft";
				labelResistancePerLength.Content = "Resistance/ft";
				labelCapPerLength.Content = "pF/ft" ;
				unitFactor = footPerMeter;
				labelResPerLength.Content = "   Ohm/ft";
			}

			// Lengths are stored in metres and converted only for display.
			labelLengthValue.Content = string.Format("{0:0.00}", unitFactor * LengthOfTheCableInMeter);

			double capacitanceNumber;
			capacitanceNumber = capacitanceOfTheCableInPicoF / unitFactor * LengthOfTheCableInMeter;
			if (!picoF)
			{	capacitanceNumber = capacitanceNumber / 1000.0;
			}
			// Per-length values are rewritten only if a measurement has already filled them in.
			if(labelCapacitancePerUnitLengthValue.Content != "")
			{	labelCapacitancePerUnitLengthValue.Content =  string.Format("{0:0.00}", capacitanceNumber);
			}
			if(labelResistancePerUnitLengthValue.Content != "")
			{	labelResistancePerUnitLengthValue.Content = string.Format("{0:0.00}", resistanceOfTheCable/(LengthOfTheCableInMeter*unitFactor));
			}
		}

		private void buttonImpedanceUnit_Click(object sender, RoutedEventArgs e) 
		{	impedanceOhms = !impedanceOhms;

			if (impedanceOhms)
			{	buttonImpedanceUnit.Content = "Ohms";
				// This converts the stored value in place, so the impedance unit must stay in step
				// with impedanceOhms.
				impedanceOfTheCable = 1000 * impedanceOfTheCable;
				labelImpedanceValue.Content = string.Format("{0:0}", impedanceOfTheCable);
			}
			else
			{	impedanceOfTheCable = impedanceOfTheCable / 1000.0;
				buttonImpedanceUnit.Content = "KOhms";
				labelImpedanceValue.Content = string.Format("{0:0.000}", impedanceOfTheCable);
			}
		}

		private void buttonCapacitanceUnit_Click(object sender, RoutedEventArgs e) 
		{	picoF = !picoF;
			if (picoF)
			{	buttonCapacitanceUnit.Content = "pF";
				labelCapacitanceValue.Content = string.Format("{0:0}", capacitanceOfTheCableInPicoF);
			}
			else
			{	labelCapacitanceValue.Content = string.Format("{0:0.00}", capacitanceOfTheCableInPicoF / 1000.0);
				buttonCapacitanceUnit.Content = "nF";
			}
		}

		private void buttonInductanceUnit_Click(object sender, RoutedEventArgs e) 
		{	nanoHenry = !nanoHenry;

			if (!nanoHenry)
			{	buttonInductanceUnit.Content = "uH";
				labelInductanceValue.Content = string.Format("{0:0.00}", this.inductanceOfTheCableInMicroH);
			}
			else
			{	buttonInductanceUnit.Content = "nH";
				labelInductanceValue.Content = string.Format("{0:0}", this.inductanceOfTheCable);
			}
		}

		private void buttonResistanceUnit_Click(object sender, RoutedEventArgs e) 
		{	Ohms = !Ohms;
			if (Ohms)
			{	buttonResistanceUnit.Content = "Ohms";
				labelResistanceValue.Content = string.Format("{0:0.0}", this.resistanceOfTheCable);
			}
			else
			{	buttonResistanceUnit.Content = "KOhms";
				labelResistanceValue.Content = string.Format("{0:0.00}", this.resistanceOfTheCable/1000.0 *1.0);
			}
		}

		private void buttonConductanceUnit_Click(object sender, RoutedEventArgs e) 
		{	mMhos = !mMhos;
			if (mMhos)
			{	buttonConductanceUnit.Content = "mMhos";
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
				try
				{	double entry = Convert.ToDouble(textBoxvelocityFactor.Text);
					// Factors from 0 to 1 inclusive are accepted. A bad number restores the
					// previous text without changing the factor.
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

            measureCap = !measureCap;

			// Only one analysis mode can run, so TDR, frequency and Bode are all stopped before
			// the toggle takes effect.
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
				// timeDivIndex is set twice, and only 16 takes effect. getAutoTiming below may
				// replace it anyway.
				Oscilloscope.timeDivIndex = 10;
				Oscilloscope.trigIndex = 2;
				Oscilloscope.ch1VDivIndex = 7;
				Oscilloscope.ch2VDivIndex = 7;
				Oscilloscope.timeDivIndex = 16;
				SignalGenerator.trigValue = 128;


				//  Zeroing the ARB output so that the first signal sent is not a step signal.
				zeroTheOutputOfTheArbDac();

				updateTheDDSFrequency(capDDSFrequency);
				sendAmplitude(3600);
				getAutoTiming(capDDSFrequency);

			}
			getSetUp();
		}


		//  Method for automatically settings timeDiv for Capacitance
		private void getAutoTiming(double freq)
		{	double timePeriod;
			// With freq in Hz, this gives the period in nanoseconds. Example: 1 MHz gives 1000 ns,
			// which selects index 11. Smaller periods choose faster time bases.
			timePeriod = 1 / freq * 1E9;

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

			// The scope is set up again only when the index actually changes.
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

			// previousSignalForLossNumber starts at 1000 so the first comparison always sees a
			// change.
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
			analyzeFreq = true;
		}  

		//  Method for calculating the maximum amplitude signal of a periodic series
		private void calculateMaxAmplitudeSignal(double[] signal)
		{	double[] tmp = new double[fftLength];
			double[] tmp1 = new double[2*fftLength];
			// This packs the real samples as interleaved real and imaginary pairs with zero
			// imaginary parts. signal must hold at least fftLength values.
			for (int i = 0; i < 2*fftLength; i = i + 2)
			{	tmp1[i] = signal[i/2];
				tmp1[i+1] = 0;
			}
			fourierTransform.FFT(tmp1, true);
			// signal[0] is overwritten with the DC magnitude. The maximum covers bins 1 to
			// fftLength/2 − 1, so the DC bin is left out.
			signal[0] = Math.Sqrt(tmp1[0]*tmp1[0] + tmp1[1]*tmp1[1]);
			fftMaxAmplitude = Math.Sqrt(tmp1[2]*tmp1[2] + tmp1[3]*tmp1[3]);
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
			// A DC offset of 2000 with frequency 0 gives a steady level. The offset goes back to 0
			// at the end.
			updateTheDDSFrequency(0);
			sendOffset(2000);

			// Eight acquire and generate cycles let the DC level settle before the samples are
			// read.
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
			for (int i = 0; i<data1.Length; i++)
			{	if (data1[i] > maxSourceValue)
				{	maxSourceValue = data1[i];
				}
				if (data2[i] > maxReceivingValue)
				{	maxReceivingValue = data2[i];
				}
			}
			// The received peak is scaled by 3 and a small correction factor before the
			// comparison.
			maxReceivingValue = maxReceivingValue*3*1.000124; 

			// A zero source peak would divide by zero, so it is taken as 1.
			if (maxSourceValue == 0)
			{	maxSourceValue = 1;
			}
			double ratio = maxReceivingValue/ maxSourceValue;
			// A ratio of 2 means zero resistance. Negative results are clamped to 0.
			cableResistance = impedanceOfTheCable * ( ratio - 2);
			if (cableResistance < 0)
			{	cableResistance = 0;
			}
			resistanceHasBeenMeasured = true;
			sendOffset(0);
		} 
	}
}
