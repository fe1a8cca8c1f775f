/*
 * Saves reference Bode traces to text files, reloads them and draws them as chained line segments
 * over the analyzer plot. The same code handles the window's title-bar, colour, grid, calibration
 * and help buttons. buttonSaveRef_Click writes one of two layouts, each followed by a block of
 * sweep settings. The single-plot layout holds gain, phase and impedance blocks; the multi-plot
 * layout holds a boolean header, a plot count and gain/phase pairs. buttonLoadRef_Click tells the
 * layouts apart by whether the first line parses as a number, warns about each setting that
 * differs from the current one, and passes refData to loadRef or loadMultiPlots. Both loaders fill
 * gainLineRef, phaseLineRef and (single plot only) impedanceLineRef, and removeRef takes those
 * same lines back out of mainGrid.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Diagnostics;

namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {
        #region bode button clicks
        /// <summary>
        /// Writes the current traces and sweep settings to a user-chosen text file, one value per
        /// line. The file stays readable by buttonLoadRef_Click only while the line layout and
        /// parameter order below match what that method reads.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            // Saving is ignored while the oscilloscope is being calibrated.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
                    // The dialog opens in a subfolder of the user's documents folder.
                    saveFile.InitialDirectory = System.Environment.GetFolderPath(
						System.Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFile.Filter = "(*.txt)|*.txt";
                    saveFile.FileName = "FrequencyAnalyzerRefSignal.txt";
                    saveFile.DefaultExt = ".txt";
                    bool? result = saveFile.ShowDialog();

                    if (result == true)
                    {
                        // savedGain's length is taken as the common length of savedPhase and
                        // savedImpedance, and as the row length of multiplotGain and
                        // multiplotPhase.
                        int length = savedGain.Length;
                        // Only 17 parameters (offsets 0 to 16) are filled in. The last slot stays
                        // null but still becomes an empty line, so every file ends with exactly k
                        // lines after the data, which is what the loader subtracts.
                        int k = 18;   // number of extra parameters we want to save

                        if (numberOfPlots == 1)
                        {                            
                            int j = 3 * length;
                            string[] outputString = new string[j + k];
                            string file = saveFile.FileName;


                            for (int i = 0; i < length; ++i)
                            {
                                outputString[i] = Convert.ToString(savedGain[i]);
                                outputString[i + length] = Convert.ToString(savedPhase[i]);
                                outputString[i + (2 * length)] = Convert.ToString(savedImpedance[i]);
                            }

                            // The parameter order here is the strArray index order checked on
                            // load: reference flags, sweep type, coupling, timing, frequencies,
                            // amplitude, offset, impedance flags and vertical scale.
                            outputString[j] = Convert.ToString(internalIsRefrence);
                            outputString[1 + j] = Convert.ToString(ch2IsReference);
                            outputString[2 + j] = Convert.ToString(ch1IsReference);
                            outputString[3 + j] = Convert.ToString(linearSweep);
                            outputString[4 + j] = Convert.ToString(DCCoupled);
                            outputString[5 + j] = Convert.ToString(dwellTime);
                            outputString[6 + j] = Convert.ToString(measurementResolution);
														outputString[7 + j] = Convert.ToString(startingFrequency);
														outputString[8 + j] = Convert.ToString(stopFrequency);
														outputString[9 + j] = Convert.ToString(sweepResolution);
														// Amplitude and offset are stored multiplied by
														// 1000, so "0.5" is saved as 500. A text box that
														// does not parse throws before WriteAllLines, so no
														// file is written and the catch shows the error.
														double d = (1000 * Convert.ToDouble(TextBoxSweepAmplitude.Text));
														outputString[10 + j] = Convert.ToString(d);
														double d1 = (1000 * Convert.ToDouble(TextBoxSweepOffset.Text));
														outputString[11 + j] = Convert.ToString(d1);
														outputString[12 + j] = Convert.ToString(ImpedanceIsBeingMeasured);
														outputString[13 + j] = Convert.ToString(resistance);
														outputString[14 + j] = Convert.ToString(capacitance);
														outputString[15 + j] = Convert.ToString(inductance);
														outputString[16 + j] = Convert.ToString(linearVerticalScale);

                            File.WriteAllLines(file, outputString);
                        }
                        else
                        {
                            int z = 2 + (2 * numberOfPlots * length);

                            string[] outputString = new string[z + k];
                            string file = saveFile.FileName;

                            // A header of "True" cannot be parsed as a double, and the loader
                            // relies on that failure to switch to the multi-plot branch.
                            outputString[0] = Convert.ToString(true);   // just to make this file different from others
                            outputString[1] = Convert.ToString(numberOfPlots);

                            for (int i = 0; i < numberOfPlots; ++i)
                            {
                                int s = 2 + (2 * i * length);
                                for (int j = 0; j < length; ++j)
                                {
                                    int ind = j + s;
                                    outputString[ind] = Convert.ToString(multiplotGain[i, j]);
                                    outputString[ind + length] = Convert.ToString(multiplotPhase[i, j]);
                                }
                            }

                            // The parameters keep the same offsets as in the single-plot file,
                            // counted from z instead of j.
                            outputString[z] = Convert.ToString(internalIsRefrence); 
                            outputString[1 + z] = Convert.ToString(ch2IsReference);
                            outputString[2 + z] = Convert.ToString(ch1IsReference); 
                            outputString[3 + z] = Convert.ToString(linearSweep); 
                            outputString[4 + z] = Convert.ToString(DCCoupled); 
                            outputString[5 + z] = Convert.ToString(dwellTime); 
                            outputString[6 + z] = Convert.ToString(measurementResolution);
						                outputString[7 + z] = Convert.ToString(startingFrequency);
						                outputString[8 + z] = Convert.ToString(stopFrequency);
						                outputString[9 + z] = Convert.ToString(sweepResolution);
														double d = (1000 * Convert.ToDouble(TextBoxSweepAmplitude.Text));
														outputString[10 + z] = Convert.ToString(d);
														double d1 = (1000 * Convert.ToDouble(TextBoxSweepOffset.Text));
														outputString[11 + z] = Convert.ToString(d1);
														outputString[12 + z] = Convert.ToString(ImpedanceIsBeingMeasured);
														outputString[13 + z] = Convert.ToString(resistance);
														outputString[14 + z] = Convert.ToString(capacitance);
														outputString[15 + z] = Convert.ToString(inductance);
														outputString[16 + z] = Convert.ToString(linearVerticalScale);

                            File.WriteAllLines(file, outputString);
                        }

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Removes the drawn reference without changing any saved file.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            removeRef();
        }

        /// <summary>
        /// Reads a reference file, compares its saved settings with the current ones, and draws it
        /// only when the file's impedance mode matches the current mode. Any exception not caught
        /// inside is shown in a message box.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
									getGridLines();   // make sure that it uses the right ppscreenwidth for the saved case
									getTheLabels();
									Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
									openFile.InitialDirectory = System.Environment.GetFolderPath(
										System.Environment.SpecialFolder.Personal) + @"\PriveLia\";
									openFile.Filter = "(*.txt)|*.txt";
									openFile.DefaultExt = ".txt";
									bool? result = openFile.ShowDialog();                    

									if (result == true)
									{
                        // This must run before numberOfRefPlots is overwritten below, because
                        // removeRef uses the count of the reference being removed to decide
                        // whether impedance lines exist.
                        removeRef();
												string file = openFile.FileName;
												int cnt = 0;
												// This must match the k used by buttonSaveRef_Click,
												// since both layouts end with k parameter lines.
												int k = 18;    // number of extra parameters we expect to read
												string[] strArray = new string[k];

												try    // get gain and phase traces
												{
													// The single-plot format is tried first. The
													// multi-plot branch replaces this count with the one
													// stored in the file.
													numberOfRefPlots = 1;
													foreach (string str in File.ReadAllLines(file))
													{
														cnt++;
													}

													// A single-plot file of 100 points has 300 + 18 =
													// 318 lines, giving length 300: three blocks of 100.
													int length = cnt - k;
													refData = new double[length];
													int i = 0;
													foreach (string str in File.ReadAllLines(file))
													{
														if (i < length)
														{
															// For a multi-plot file, the first line ("True")
															// throws here, and control moves to the catch below;
															// refData is rebuilt there.
															refData[i] = Convert.ToDouble(str);
														}
														else
														{
															strArray[i - length] = str;    // save external parameters;
														}
														++i;
													}
												}
												catch   // case of multiplots
												{
													try
													{
														cnt = 0;
														foreach (string str in File.ReadAllLines(file))
														{
															cnt++;
														}
														// The two header lines are excluded as well. For 3
														// plots of 100 points there are 2 + 600 + 18 = 620
														// lines, so length is 600.
														int length = cnt - k - 2;
														string[] tempStr = new string[cnt];
														refData = new double[length];
														int i = 0;
														foreach (string str in File.ReadAllLines(file))
														{
															tempStr[i] = str;
															++i;
														}

														// The result is discarded. The call only throws if
														// the header is not a boolean.
														Convert.ToBoolean(tempStr[0]);
														numberOfRefPlots = Convert.ToInt16(tempStr[1]);
														int j;
														for (j = 0; j < length; ++j)
														{
															refData[j] = Convert.ToDouble(tempStr[j + 2]);
														}

														// n is the first parameter line, directly after the
														// two headers and the data.
														int n = 2 + length;
														for (i = n; i < n + k; ++i)
														{
															strArray[i - n] = tempStr[i];    // save external parameters;
														}
													}
													catch
													{ }
												}

												#region extracting external data
												// Each mismatch below opens its own message box.
												// None of them stops the reference from loading.
												bool internalRef = Convert.ToBoolean(strArray[0]);
												if (internalRef != internalIsRefrence)
												{
													if (internalRef)
													{ MessageBox.Show(" The reference plot used the internal reference.", this.Title); }
													else
													{ MessageBox.Show(" The reference plot did not use the internal reference.", this.Title); }
												}
												bool refIsCH2 = Convert.ToBoolean(strArray[1]);
												if (refIsCH2 != ch2IsReference)
												{
													if (refIsCH2)
													{ MessageBox.Show(" The reference plot used CH2 as the reference.", this.Title); }
													else
													{ MessageBox.Show(" The reference plot did not use CH2 as the reference.", this.Title); }
												}
												bool refIsCH1 = Convert.ToBoolean(strArray[2]);
												if (refIsCH1 != ch1IsReference)
												{
													if (refIsCH1)
													{ MessageBox.Show(" The reference plot used CH1 as the reference.", this.Title); }
													else
													{ MessageBox.Show(" The reference plot did not use CH1 as the reference.", this.Title); }
												}
												bool linear = Convert.ToBoolean(strArray[3]);
												if (linear != linearSweep)
												{
													if (linear)
													{ MessageBox.Show(" The reference plot used linear sweep.", this.Title); }
													else
													{ MessageBox.Show(" The reference plot did not use log sweep.", this.Title); }
												}
												bool dc = Convert.ToBoolean(strArray[4]);
												if (dc != DCCoupled)
												{
													if (dc)
													{ MessageBox.Show(" The reference plot used DC coupling.", this.Title); }
													else
													{ MessageBox.Show(" The reference plot used AC coupling.", this.Title); }
												}
												// These are plain string comparisons, so values that
												// are numerically equal but written differently,
												// such as "10" and "10.0", still show the message.
												if (strArray[5] != TextBoxIntegrationTime.Text)
												{ MessageBox.Show(" The reference plot integration time was " + strArray[5]
													+ "ms.", this.Title); }
												if (strArray[6] != TextBoxMeasuremntResolution.Text)
												{ MessageBox.Show(" The reference plot measurement resolution was " + strArray[6]
													+ "ppm.", this.Title); }

												// The saved frequency is divided by the multiplier
												// the text box uses before comparing. A value that
												// does not parse throws to the outer catch, and
												// nothing is drawn.
												double d1 = Convert.ToDouble(strArray[7]);
												if (Convert.ToString(d1/startFrequencyMultiplier) != TextBoxStartFreq.Text)
												{ MessageBox.Show(" The reference plot sweep start frequency was " + strArray[7]
													+ "Hz.", this.Title); }
												double d2 = Convert.ToDouble(strArray[8]);
												if (Convert.ToString(d2/stopFrequencyMultiplier) != TextBoxStopFreq.Text)
												{ MessageBox.Show(" The reference plot sweep stop frequency was " + strArray[8]
													+ "Hz.", this.Title); }

												double d3 = Convert.ToDouble(strArray[9]);
												if (strArray[9] != TextBoxSweepResolution.Text)
												{ MessageBox.Show(" The reference plot sweep increment was " + strArray[9]
													+ "%.", this.Title); }
												double d4 = Convert.ToDouble(strArray[10]);
												// Dividing by 1000 undoes the scaling applied when
												// saving, turning 500 back into "0.5" for comparison
												// with the text box.
												if (Convert.ToString(d4/1000) != TextBoxSweepAmplitude.Text)
												{ MessageBox.Show(" The reference plot sweep signal amplitude was " 
													+ Convert.ToString(d4/1000) + "V.", this.Title); }
												double d5 = Convert.ToDouble(strArray[11]);
												if (Convert.ToString(d5/1000) != TextBoxSweepOffset.Text)
												{ MessageBox.Show(" The reference plot sweep signal offset was " 
													+ Convert.ToString(d5/1000) + "V.", this.Title); }

												// strArray[16] is the vertical scale flag.
												// strArray[17] is never read.
												bool linearY = Convert.ToBoolean(strArray[16]);
												if (linearY != linearVerticalScale)
												{
													if (linearY)
													{ MessageBox.Show(" The Y axis in the reference plot was linear.", this.Title); }
													else
													{ MessageBox.Show(" The Y axis in the reference plot was logarithmic.", this.Title); }
												}
												#endregion

												// Offsets 12 to 15 hold the impedance mode and the
												// resistance, capacitance and inductance flags, in
												// that order.
												bool impedanceIsMeasured = Convert.ToBoolean(strArray[12]);
												bool resistanceColor;
												resistanceColor = Convert.ToBoolean(strArray[13]);
												bool inductanceColor = Convert.ToBoolean(strArray[15]);
												bool capacitanceColor = Convert.ToBoolean(strArray[14]);
												// The R, C and L checks only run while impedance is
												// being measured. One message is shown for each flag
												// set in the file.
												if (ImpedanceIsBeingMeasured)
												{
													if (resistanceColor != resistance
														|| inductanceColor != inductance || capacitanceColor != capacitance)
													{
														if (resistanceColor)
														{ MessageBox.Show(" The reference is a resistance " 
                                + " plot. Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
														if (capacitanceColor)
														{ MessageBox.Show(" The reference is a capacitance plot."
                                + " Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
														if (inductanceColor)
														{ MessageBox.Show(" The reference is an inductance"
                                + " plot. Please make the appropriate setting changes to"
                                + " reflect this.", this.Title); }
													}
												}


												////////// Load the references
												if (impedanceIsMeasured != ImpedanceIsBeingMeasured)
												{
													// When the impedance mode differs, only a message is
													// shown and no reference is drawn.
													if (ImpedanceIsBeingMeasured)
													{ MessageBox.Show("The reference is a gain plot. Please"
                            + " make the appropriate setting"
                            + " changes to reflect this.", this.Title); }

													else
													{ MessageBox.Show("The reference is an impedance plot."
                            + " Please make the appropriate setting"
                            + " changes to reflect this.", this.Title); }

												}
												else
												{
													// The loader is chosen by the plot count read from
													// the file; a single-plot file keeps the 1 set
													// above.
													if (numberOfRefPlots > 1)
													{ loadMultiPlots(); }
													else
													{ loadRef(); }
												}
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }
        #endregion

        #region loading and removing the references
        /// <summary>
        /// Draws a single reference from refData as consecutive Line segments on mainGrid. Gain is
        /// shown only in gain mode, impedance only in impedance mode, and phase whenever it is not
        /// hidden.
        /// </summary>
        private void loadRef()
        {
            int s = refData.Length;
            // refData holds three equal blocks, so 300 values give 100 points each of gain, phase
            // and impedance.
            int L = s / 3;
            gainLineRef = new Line[L];
            phaseLineRef = new Line[L];
            impedanceLineRef = new Line[L];

            double[] g1 = new double[L];
            double[] p1 = new double[L];
            double[] m1 = new double[L];

            int j;
            for (j = 0; j < L; ++j)
            {
                g1[j] = refData[j];
                p1[j] = refData[j + L];
                m1[j] = refData[j + (2 * L)];
            }

            // The impedance trace reuses the gain brush.
            SolidColorBrush b = new System.Windows.Media.SolidColorBrush(bodeGainC);
            SolidColorBrush c = new System.Windows.Media.SolidColorBrush(bodePhaseC);

            double xInit = 0;
            // On a log sweep the trace starts where startingFrequency falls on an axis that runs
            // from plotStartFrequency to stopFrequency. With 10, 100 and 10000 Hz, b1/a = 1/3, so
            // the trace starts a third of the way across.
            if (!linearSweep)
            {
                // plotStartFrequency is reset to startingFrequency when it lies above the stop
                // frequency, which gives xInit at the left border.
                if (plotStartFrequency > stopFrequency)
                {
                    plotStartFrequency = startingFrequency;
                }
                double firstFreq = stopFrequency / plotStartFrequency;
                double a = System.Math.Log10(firstFreq);

                double secondFreq = (startingFrequency / plotStartFrequency);
                double b1 = System.Math.Log10(secondFreq);

                xInit = (bodeScreenWidth * b1 / a) + borderScreen.Margin.Left;
            }
            else
            {
                // A linear sweep always starts at the left border.
                xInit = borderScreen.Margin.Left;
            }

            double x1 = xInit;
            // screenMapWidth is the width left between xInit and the right edge, which the points
            // are spread across.
            double screenMapWidth = ((double)bodeScreenWidth) - (x1 - borderScreen.Margin.Left);
            // valueTopScale maps to the top margin and valueTopScale - range maps to the bottom.
            // With height 400, range 80 and top scale 20, a value of -20 lands 200 pixels below
            // the top. Results are clamped to the screen.
            double gY = -(bodeScreenHeight / gainRange) * (g1[0] - gainPlotTopScale) + borderScreen.Margin.Top;
            if (gY > ((double)bodeScreenHeight + borderScreen.Margin.Top))
            { gY = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
            if (gY < borderScreen.Margin.Top)
            { gY = borderScreen.Margin.Top; }

            // The resistance scale is the default. The capacitance or inductance scale replaces it
            // when that flag is set, and inductance wins if both are set.
            double imY = -(bodeScreenHeight / resistanceRange) * (m1[0] - resistancePlotTopScale) 
                + borderScreen.Margin.Top;
            if (capacitance)
            {
                imY = -(bodeScreenHeight / capacitanceRange) * (m1[0] - capacitancePlotTopScale) 
                    + borderScreen.Margin.Top;
            }
            if (inductance)
            {
                imY = -(bodeScreenHeight / inductanceRange) * (m1[0] - inductancePlotTopScale) 
                    + borderScreen.Margin.Top;
            }
            if (imY > ((double)bodeScreenHeight + borderScreen.Margin.Top))
            { imY = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
            if (imY < borderScreen.Margin.Top)
            { imY = borderScreen.Margin.Top; }

            double pY = -(bodeScreenHeight / phaseRange) * (p1[0] - phasePlotTopScale) + borderScreen.Margin.Top;
            if (pY > ((double)bodeScreenHeight + borderScreen.Margin.Top))
            { pY = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
            if (pY < borderScreen.Margin.Top)
            { pY = borderScreen.Margin.Top; }

            
            // Each segment starts at the previous segment's end point (x1, gY, pY, imY), so the
            // lines form one connected trace. Segment k ends at sample count-1.
            for (int count = 1; count < L; ++count)
            {
                int k = count - 1;
                // The width is split into L-2 intervals, so sample L-2 lands on the right edge.
                // With L = 101, sample 50 sits halfway. The first segment has zero length, because
                // count - 1 = 0 puts x2 at xInit.
                double x2 = ((((double)(count - 1)) * screenMapWidth) / (L - 2)) + xInit;   // L-2 points to be plotted

                // When gain is hidden, its slots stay null; removeRef checks for null before
                // removing. In impedance mode the lines are still built but not added.
                if (!removeGainFromThePlot)
                {
                    gainLineRef[k] = new Line();
                    gainLineRef[k].Stroke = b;
                    gainLineRef[k].StrokeThickness = 1;
                    gainLineRef[k].X1 = x1;
                    gainLineRef[k].Y1 = gY;
                    gainLineRef[k].X2 = x2;
                    gainLineRef[k].Y2 = -(bodeScreenHeight / gainRange) * (g1[count - 1] - gainPlotTopScale)
                        + borderScreen.Margin.Top;
                    if (gainLineRef[k].Y2 > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                    { gainLineRef[k].Y2 = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                    if (gainLineRef[k].Y2 < borderScreen.Margin.Top)
                    { gainLineRef[k].Y2 = borderScreen.Margin.Top; }
                    gY = gainLineRef[k].Y2;
                    if (!ImpedanceIsBeingMeasured)
                    { mainGrid.Children.Add(gainLineRef[k]); }
                }

                // Impedance lines are always built, so imY keeps chaining, but they are only added
                // to the grid in impedance mode.
                impedanceLineRef[k] = new Line();
                impedanceLineRef[k].Stroke = b;
                impedanceLineRef[k].StrokeThickness = 1;
                impedanceLineRef[k].X1 = x1;
                impedanceLineRef[k].Y1 = imY;
                impedanceLineRef[k].X2 = x2;
                impedanceLineRef[k].Y2 = -(bodeScreenHeight / resistanceRange) * (m1[count - 1] - resistancePlotTopScale) 
                    + borderScreen.Margin.Top;
                if (capacitance)
                {
                    impedanceLineRef[k].Y2 = -(bodeScreenHeight / capacitanceRange) * (m1[count - 1] - capacitancePlotTopScale)
                        + borderScreen.Margin.Top;
                }
                if (inductance)
                {
                    impedanceLineRef[k].Y2 = -(bodeScreenHeight / inductanceRange) * (m1[count - 1] - inductancePlotTopScale)
                        + borderScreen.Margin.Top;
                }
                if (impedanceLineRef[k].Y2 > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                { impedanceLineRef[k].Y2 = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                if (impedanceLineRef[k].Y2 < borderScreen.Margin.Top)
                { impedanceLineRef[k].Y2 = borderScreen.Margin.Top; }
                imY = impedanceLineRef[k].Y2;
                if (ImpedanceIsBeingMeasured)
                { mainGrid.Children.Add(impedanceLineRef[k]); }
                if (!removePhaseFromThePlot)
                {
                    phaseLineRef[k] = new Line();
                    phaseLineRef[k].Stroke = c;
                    phaseLineRef[k].StrokeThickness = 1;
                    phaseLineRef[k].X1 = x1;
                    phaseLineRef[k].Y1 = pY;
                    phaseLineRef[k].X2 = x2;
                    phaseLineRef[k].Y2 = -(bodeScreenHeight / phaseRange) * (p1[count - 1] - phasePlotTopScale) 
                        + borderScreen.Margin.Top;
                    if (phaseLineRef[k].Y2 > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                    { phaseLineRef[k].Y2 = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                    if (phaseLineRef[k].Y2 < borderScreen.Margin.Top)
                    { phaseLineRef[k].Y2 = borderScreen.Margin.Top; }
                    pY = phaseLineRef[k].Y2;
                    mainGrid.Children.Add(phaseLineRef[k]);
                }
                x1 = x2;
            }
            // referenceIsLoaded is set even if some traces were hidden and not drawn.
            referenceIsLoaded = true;
        }

        /// <summary>
        /// Draws each stored plot as its own gain and phase trace, each plot in its own colour. No
        /// impedance lines are built here, which is why removeRef skips them for multi-plot
        /// references.
        /// </summary>
        private void loadMultiPlots()
        {
            int s = refData.Length;
            // refData holds a gain block and a phase block for each plot. With 3 plots and 600
            // values, L is 100.
            int L = s / (2 * numberOfRefPlots);   // number of points per plot
            // The arrays hold numberOfRefPlots * L slots. Index k = i*(L-1) + count, so with 3
            // plots of 100 points the plots use slots 1 to 99, 100 to 198 and 199 to 297; slot 0
            // stays null.
            gainLineRef = new Line[s / 2];
            phaseLineRef = new Line[s / 2];

            double[] g1 = new double[L];
            double[] p1 = new double[L];

            Color g11 = new Color();
            g11.A = 255;
            Color p11 = new Color();
            p11.A = 255;
            // inc is computed with integer division before it becomes a double. With 4 plots, inc
            // is 63.
            double inc = 255 / numberOfRefPlots;
            for (int i = 0; i < numberOfRefPlots; ++i)
            {
                int ii = 2 * i * L;
                for (int j = 0; j < L; ++j)
                {
                    int jj = j + ii;               
                    g1[j] = refData[jj];
                    p1[j] = refData[jj + L];
                }

                byte temp = (byte)(255 - (inc * (i + 1)));
                // g11 and p11 are reused across plots, so any channel not assigned below keeps its
                // earlier value. With inc 63, plot 0 gets temp 192 (light tints) and plot 1 gets
                // temp 129, which takes the else branch with temp2 = 126.
                if (temp > 150)
                {
                    g11.R = temp;    // in the case of many plots make sure that the colors are clear
                    g11.G = 255;
                    if (removePhaseFromThePlot)
                    { g11.B = temp; } // this is the case where gain is turned off and phase is turned on
                    p11.B = temp;
                    p11.G = 255;
                    if (removeGainFromThePlot)
                    { p11.R = temp; } // this is the case where phase is turned off and gain is turned on
                }
                else
                {
                    byte temp2 = (byte)((inc) * (i + 1));
                    g11.R = 255;
                    g11.G = temp2;
                    if (removePhaseFromThePlot)
                    { g11.B = temp2; }// this is the case where gain is turned off and phase is turned on
                    p11.B = 255;
                    p11.G = temp2;
                    if (removeGainFromThePlot)
                    { p11.R = temp2; }// this is the case where phase is turned off and gain is turned on
                }

                // The last plot always takes the oscilloscope's CH1 and CH2 colours instead of the
                // computed ones.
                if (i == numberOfRefPlots - 1)
                {
                    g11 = Oscilloscope.ch1C;
                    p11 = Oscilloscope.ch2C;
                }

                // New brushes are made for every plot, so changing g11 or p11 later does not
                // recolour plots already drawn.
                SolidColorBrush b = new System.Windows.Media.SolidColorBrush(g11);
                SolidColorBrush c = new System.Windows.Media.SolidColorBrush(p11);
                
                double xInit = 0;
                if (!linearSweep)
                {
                    if (plotStartFrequency > stopFrequency)
                    {
                        plotStartFrequency = startingFrequency;
                    }
                    double firstFreq = stopFrequency / plotStartFrequency;
                    double a = System.Math.Log10(firstFreq);

                    double secondFreq = (startingFrequency / plotStartFrequency);
                    double b1 = System.Math.Log10(secondFreq);

                    xInit = (bodeScreenWidth * b1 / a) + borderScreen.Margin.Left;
                }
                else
                {
                    xInit = borderScreen.Margin.Left;
                }

                double x1 = xInit;
                double screenMapWidth = ((double)bodeScreenWidth) - (x1 - borderScreen.Margin.Left);
                double gY = -(bodeScreenHeight / gainRange) * (g1[0] - gainPlotTopScale) + borderScreen.Margin.Top;
                if (gY > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                { gY = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                if (gY < borderScreen.Margin.Top)
                { gY = borderScreen.Margin.Top; }
                double pY = -(bodeScreenHeight / phaseRange) * (p1[0] - phasePlotTopScale) + borderScreen.Margin.Top;
                if (pY > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                { pY = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                if (pY < borderScreen.Margin.Top)
                { pY = borderScreen.Margin.Top; }

                // ik offsets this plot's segments so they follow the previous plot's segments in
                // the shared arrays.
                int ik = i * (L - 1);
                for (int count = 1; count < L; ++count)
                {
                    int k = ik + count;
                    double x2 = ((((double)(count - 1)) * screenMapWidth) / (L - 2)) + xInit;   // L-2 points to be plotted

                    if (!removeGainFromThePlot)
                    {
                        gainLineRef[k] = new Line();
                        gainLineRef[k].Stroke = b;
                        gainLineRef[k].StrokeThickness = 1;
                        gainLineRef[k].X1 = x1;
                        gainLineRef[k].Y1 = gY;
                        gainLineRef[k].X2 = x2;
                        gainLineRef[k].Y2 = -(bodeScreenHeight / gainRange) * (g1[count - 1] - gainPlotTopScale)
                            + borderScreen.Margin.Top;
                        if (gainLineRef[k].Y2 > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                        { gainLineRef[k].Y2 = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                        if (gainLineRef[k].Y2 < borderScreen.Margin.Top)
                        { gainLineRef[k].Y2 = borderScreen.Margin.Top; }
                        gY = gainLineRef[k].Y2;
                        if (!ImpedanceIsBeingMeasured)
                        { mainGrid.Children.Add(gainLineRef[k]); }
                    }
                    if (!removePhaseFromThePlot)
                    {
                        phaseLineRef[k] = new Line();
                        phaseLineRef[k].Stroke = c;
                        phaseLineRef[k].StrokeThickness = 1;
                        phaseLineRef[k].X1 = x1;
                        phaseLineRef[k].Y1 = pY;
                        phaseLineRef[k].X2 = x2;
                        phaseLineRef[k].Y2 = -(bodeScreenHeight / phaseRange) * (p1[count - 1] - phasePlotTopScale)
                            + borderScreen.Margin.Top;
                        if (phaseLineRef[k].Y2 > ((double)bodeScreenHeight + borderScreen.Margin.Top))
                        { phaseLineRef[k].Y2 = ((double)bodeScreenHeight + borderScreen.Margin.Top); }
                        if (phaseLineRef[k].Y2 < borderScreen.Margin.Top)
                        { phaseLineRef[k].Y2 = borderScreen.Margin.Top; }
                        pY = phaseLineRef[k].Y2;
                        mainGrid.Children.Add(phaseLineRef[k]);
                    }
                    x1 = x2;
                }
            }
            referenceIsLoaded = true;
        }


        /// <summary>
        /// Takes every stored reference line out of mainGrid and clears referenceIsLoaded. The
        /// arrays themselves are kept until a loader replaces them.
        /// </summary>
        private void removeRef()
        {
            if (gainLineRef != null)
            {
                for (int i = 0; i < gainLineRef.Length; ++i)
                {
                    if (gainLineRef[i] != null)
                    { mainGrid.Children.Remove(gainLineRef[i]); }
                    // phaseLineRef is read at the same index, which holds because both loaders
                    // size it the same as gainLineRef.
                    if (phaseLineRef[i] != null)
                    { mainGrid.Children.Remove(phaseLineRef[i]); }
                }

                // Impedance lines are only removed while numberOfRefPlots still describes the
                // reference that was drawn. Only loadRef creates them.
                if (numberOfRefPlots == 1 && impedanceLineRef != null)
                {
                    for (int i = 0; i < (impedanceLineRef.Length); ++i)
                    {
                        if (impedanceLineRef[i] != null)
                        { mainGrid.Children.Remove(impedanceLineRef[i]); }
                    }
                }
            }
            referenceIsLoaded = false;
        }
        #endregion

        #region calibrating the device
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            calibrateSetUp();
        }

        /// <summary>
        /// Starts gain and phase calibration of the whole signal path. It does nothing while the
        /// oscilloscope is calibrating or when calibrationWindow.setUpIsForDemo is set.
        /// </summary>
        private void calibrateSetUp()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                // The screen is cleared and the controls are disabled before the blocking
                // instructions dialog, so nothing can be changed while calibration runs.
                clearScreen();
                disableControls();
                labelProgressBar.Content = "Calibrating...";
                string str = " Please connect CH1 and CH2 to the output of the generator."
                    + " Note that this process calibrates evrything in the signal path."
                    + " The process takes about 4 minutes to complete.";
                MessageBox.Show(str, " FRA Connections Instructions");
                // The FFT length is set to 524288 (2^19) before calibrateGainAndPhase runs.
                fftLength = 524288;   // for calibrating
                calibrateGainAndPhase();
            }
        }
        #endregion

        #region other clicks

        /// <summary>
        /// Opens the manual through the shell. Any failure, such as having no handler for the
        /// address, is silently ignored.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    // UseShellExecute makes the shell open the address with its default handler
                    // instead of trying to run it as an executable.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.manuals.example/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Flips which channel is drawn on top, then redraws through getSetUp.
        /// </summary>
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            bodeCh1Order = !bodeCh1Order;
            getSetUp();
        }

        /// <summary>
        /// The four colour handlers differ only in the flag they clear. Each also resets
        /// ColorPicker.coloringIsDone before showing c.
        /// </summary>
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            // Removing c before adding it again keeps it from being added twice and puts it last
            // in mainGrid.Children, so it draws above the plot.
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gainColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            phaseColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10);
        }
        
        /// <summary>
        /// Grid lines are rebuilt before getSetUp, so the redraw uses the new density.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            getGridLines();
            getSetUp();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;            
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove is only called while the left button is down; calling it otherwise throws.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// The window size only toggles when a graph is complete, no loop is running and just one
        /// plot is shown; otherwise the click is ignored.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (graphIscomplete && !loop && numberOfPlots == 1)
            {
                // The flag is flipped first, and its new value picks the target size. getSetUp
                // runs after resize so the plot is redrawn at the new size.
                bodeWindowIsMaximized = !bodeWindowIsMaximized;
                if (bodeWindowIsMaximized)
                {
                    maximizeTheWindow();
                    getSetUp();
                }
                else
                {
                    normalizeTheWindow();
                    getSetUp();
                }
            }
        }

        private void maximizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // The work area leaves out the taskbar, so the maximised window does not cover it.
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            resize();
        }

        private void normalizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // The normal state is always a fixed 920 by 720 window in the top-left corner, not the
            // size it had before maximising.
            this.Width = 920;
            this.Height = 720;
            resize();
        }
        #endregion
    }
}
