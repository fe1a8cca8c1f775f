/*
 * Handles the analyzer window's file and window commands: it exports the last sweep as text or
 * CSV, saves a sweep with its settings as a reference file, loads that file back and draws it as
 * overlay lines, and resizes the plot area. savedFrequency, savedGain, savedPhase and
 * savedImpedance feed both the export and the reference save. Loading fills refData, which loadRef
 * turns into Line arrays on mainGrid, and removeRef later takes those lines off again. The save,
 * load and help handlers do nothing while Oscilloscope.scopeIsbeingcalibrated is set. Maximizing
 * or restoring goes through resize, which recomputes bodeScreenWidth and bodeScreenHeight before
 * the gridlines, colors, plots, panels and labels are redrawn.
 */
using CyUSB;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for bodeAnalyzer.xaml
    /// </summary>
    public partial class bodeAnalyzer : System.Windows.Window
    {
        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        private void saveData_Click(object sender, RoutedEventArgs e)
        {
            // Exporting is skipped entirely while the scope is being calibrated, and no message is
            // shown.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // Any exception from the dialog, the number formatting or the file write, such as
                // a read-only target, ends in the catch below and is shown in a message box.
                try
                {
                    SaveFileDialog savefile = new SaveFileDialog();
                    // The dialog opens in a subfolder of the user's Documents folder.
                    savefile.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    savefile.Filter = "(*.txt)|*.txt" + "|" + "(*.csv)|*.csv";
                    savefile.FileName = "FRA_data.txt";
                    savefile.DefaultExt = ".txt";
                    if (savefile.ShowDialog() == true)
                    {
                        // hideMenus runs only after the user confirms, so a cancelled dialog
                        // leaves the menus as they are.
                        hideMenus();
                        string path = savefile.FileName;
                        // The extension is lowercased, so .TXT also takes the text branch. Any
                        // other extension, not only .csv, goes to the CSV writer.
                        string fileType = System.IO.Path.GetExtension(path).ToLower();
                        // The gain header carries the dB unit only on a logarithmic vertical
                        // scale. On a linear scale the unit is dropped.
                        string lineEnding = " (dB)";
                        if (linearVerticalScale)
                        {
                            lineEnding = "";
                        }
                        // nDivisions is one less than the number of saved points and sets how many
                        // data rows are written. sizeOfArray equals savedGain.Length, which is
                        // exactly the header line plus nDivisions rows. Example: 201 saved points
                        // give rows for indices 0 to 199 plus the header, 201 lines in all.
                        // savedFrequency and savedPhase must hold at least nDivisions entries, or
                        // the indexing throws into the catch.
                        int nDivisions = savedGain.Length - 1;
                        int sizeOfArray = nDivisions + 1;
                        if (fileType == ".txt")
                        {
                            string[] dataInTab = new string[sizeOfArray];
                            // Fields are separated by semicolons. The numbers below use the
                            // current culture's decimal separator.
                            dataInTab[0] = "Frequency (Hz); Gain" + lineEnding + "; Phase"+ " (°)";
                            for (int i = 0; i < nDivisions; i++)
                            {
                                // Frequency is written with four decimals, and gain and phase with
                                // one.
                                dataInTab[i + 1] = String.Format("{0:0.0000}", savedFrequency[i]) + ";" + String.Format("{0:0.0}", savedGain[i]) + ";" + String.Format("{0:0.0}", savedPhase[i]);
                            }
                            File.WriteAllLines(path, dataInTab);
                        }
                        else
                        {
                            // The using block disposes the writer when it ends, including when a
                            // row throws.
                            using (var csvFile = new CsvFileWriter(path))
                            {
                                var headers = new String[3]{"F (HZ)", "G (dB)", "P (°)"};
                                // On a linear vertical scale the gain header loses its dB unit.
                                if (linearVerticalScale)
                                {
                                    headers[1] = "G ";
                                }
                                // k is a running cell index shared by the header and data loops.
                                // The headers take cells 0 to 2, so data starts at cell 3.
                                int k = 0;
                                // The outer loop runs once: the inner loop moves k from 0 to 3,
                                // writing a single header row of three cells.
                                for (; k < 3; )
                                {
                                    var rowOfHeaders = new CsvRow();
                                    for (int i = 0; i < 3; i++)
                                    {
                                        // The header strings contain no format placeholders, so
                                        // String.Format returns them unchanged and i has no
                                        // effect.
                                        rowOfHeaders.Add(String.Format(headers[k], i));
                                        k++;
                                    }
                                    csvFile.WriteRow(rowOfHeaders);
                                }
                                // breakNumber is 3 + 3 * nDivisions, so dataPoint has one slot per
                                // cell, counting the three header positions that stay unfilled.
                                // Example: nDivisions 200 gives 603 slots, with data in cells 3
                                // through 602.
                                int breakNumber = k + 3 * nDivisions;
                                string[] dataPoint = new String[breakNumber];
                                for (; k < breakNumber; )
                                {
                                    // Each row fills three consecutive cells, so l = k / 3 - 1
                                    // maps a row's first cell back to its point index. For
                                    // example, k = 3 gives point 0, k = 6 gives point 1, and k =
                                    // 600 gives point 199.
                                    int l = k / 3 - 1;
                                    dataPoint[k] = String.Format("{0:0.0000}", savedFrequency[l]);
                                    dataPoint[k + 1] = String.Format("{0:0.0}", savedGain[l]);
                                    dataPoint[k + 2] = String.Format("{0:0.0}", savedPhase[l]);
                                    var row = new CsvRow();
                                    for (int i = 0; i < 3; i++)
                                    {
                                        // The formatted numbers contain no braces, so
                                        // String.Format passes them through. The inner loop moves
                                        // k on by three, to the next row's first cell.
                                        row.Add(String.Format(dataPoint[k], i));
                                        k++;
                                    }
                                    csvFile.WriteRow(row);
                                }
                            }
                        }
                    }
                }
                catch (Exception h)
                {
                    System.Windows.MessageBox.Show(h.Message, "Please make sure the file name is correct");
                }
            }
        }
        //////////////////////////////////////////////////////////////////////////
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            // Saving a reference is skipped while the scope is being calibrated.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog savefile = new SaveFileDialog();
                    savefile.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    savefile.Filter = "(*.txt)|*.txt";
                    savefile.FileName = "FrequencyAnalyzerRefSignal.txt";
                    savefile.DefaultExt = ".txt";  // txt file

                    if (savefile.ShowDialog() == true) // user ok
                    {
                        // The file holds three blocks of size values (gain, then phase, then
                        // impedance), followed by a block of 18 setting lines. buttonLoadRef
                        // depends on this exact layout, taking everything except the last 18 lines
                        // as data.
                        int size = savedGain.Length;
                        // Only offsets 0 to 16 of the 18 trailing slots are assigned. The last
                        // slot stays null, and File.WriteAllLines writes it as an empty line,
                        // which keeps the trailing block at the 18 lines the loader sets aside.
                        int vthemeAdded = 18;
                        int enoughSpace = 3 * size;
                        string[] refDataWithH = new string[enoughSpace + vthemeAdded];
                        string path = savefile.FileName;
                        // savedPhase and savedImpedance are indexed up to savedGain.Length, so
                        // each must be at least that long.
                        for (int i = 0; i < size; i++)
                        {
                            refDataWithH[i] = System.Convert.ToString(savedGain[i]);
                            refDataWithH[i + size] = System.Convert.ToString(savedPhase[i]);
                            refDataWithH[i + 2 * size] = System.Convert.ToString(savedImpedance[i]);
                        }
                        // Settings sit at fixed offsets after the data, and buttonLoadRef reads
                        // them from vHold by the same offsets. Inserting a setting here shifts
                        // every later one for the loader.
                        refDataWithH[enoughSpace] = System.Convert.ToString(internalIsRefrence);
                        refDataWithH[1 + enoughSpace] = System.Convert.ToString(ch2IsReference);
                        refDataWithH[2 + enoughSpace] = System.Convert.ToString(ch1IsReference);
                        refDataWithH[3 + enoughSpace] = System.Convert.ToString(linearSweep);
                        refDataWithH[4 + enoughSpace] = System.Convert.ToString(DCCoupled);
                        refDataWithH[5 + enoughSpace] = System.Convert.ToString(dwellTime);
                        refDataWithH[6 + enoughSpace] = System.Convert.ToString(measurementResolution);
                        refDataWithH[7 + enoughSpace] = System.Convert.ToString(startingFrequency);
                        refDataWithH[8 + enoughSpace] = System.Convert.ToString(stopFrequency);
                        refDataWithH[9 + enoughSpace] = System.Convert.ToString(sweepResolution);
                        // Amplitude and offset are read straight from the text boxes and stored
                        // multiplied by 1000. For example, 2.5 is stored as 2500, and the loader
                        // divides by 1000 again before showing it in volts. A non-numeric box
                        // throws, so nothing is written.
                        double amp = 1000 * System.Convert.ToDouble(TextBoxSweepAmplitude.Text);
                        refDataWithH[10 + enoughSpace] = System.Convert.ToString(amp);
                        double offs = 1000 * System.Convert.ToDouble(TextBoxSweepOffset.Text);
                        refDataWithH[11 + enoughSpace] = System.Convert.ToString(offs);
                        refDataWithH[12 + enoughSpace] = System.Convert.ToString(ImpedanceIsBeingMeasured);
                        refDataWithH[13 + enoughSpace] = System.Convert.ToString(resistance);
                        refDataWithH[14 + enoughSpace] = System.Convert.ToString(capacitance);
                        refDataWithH[15 + enoughSpace] = System.Convert.ToString(inductance);
                        refDataWithH[16 + enoughSpace] = System.Convert.ToString(linearVerticalScale);
                        // WriteAllLines replaces any existing file at the chosen path.
                        System.IO.File.WriteAllLines(path, refDataWithH);
                    }
                }
                catch (Exception j)
                {
                    System.Windows.MessageBox.Show(j.Message, Title);
                }
            }
        }
        /////////////////////////////////////////////////////////////////////////
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            removeRef();
        }
        //////////////////////////////////////////////////////////////////////////////
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            // Start and stop frequencies are checked first, and fault, as these calls leave it,
            // stops the load. The stop frequency is checked only when the start frequency passed.
            getStartFrequency(); //Verify Start
            if (!fault)
            {
                getStopFrequency(); //Verify Start Stop
            }
            if (!fault && !Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    // getTextBoxes runs before anything is read from the file, ahead of every
                    // comparison with the current settings below.
                    getTextBoxes();
                    OpenFileDialog openfile = new OpenFileDialog();
                    openfile.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openfile.Filter = "(*.txt)|*.txt";
                    openfile.DefaultExt = ".txt";
                    if (openfile.ShowDialog() == true)  //user ok
                    {
                        // The current reference lines are removed as soon as a file is chosen. A
                        // file that then fails to parse leaves no reference drawn, with
                        // referenceIsLoaded false.
                        removeRef();
                        string path = openfile.FileName;
                        //determine number of lines
                        int nLines = 0;
                        // Lines are counted on a first read of the file, and the file is read
                        // again below to fill the arrays.
                        foreach (string line in File.ReadAllLines(path))
                        {
                            nLines += 1; //Add 1 to Line Counter
                        }
                        //one to hold param values
                        int nHold = 18;
                        // Everything before the last 18 lines is data. A reference saved with 201
                        // points has 621 lines, giving 603 data values. A file with fewer than 18
                        // lines makes sizeOfArray negative, so the array allocation throws and the
                        // catch shows the message.
                        int sizeOfArray = nLines - nHold;
                        refData = new double[sizeOfArray];
                        string[] vHold = new string[nHold];
                        int i = 0;
                        foreach (string line in File.ReadAllLines(path))
                        {
                            // The first sizeOfArray lines are parsed as numbers into refData, and
                            // the rest are kept as text in vHold by their offset within the
                            // settings block.
                            if (i < sizeOfArray)
                            {
                                refData[i] = System.Convert.ToDouble(line);
                            }
                            else
                            {
                                vHold[i - sizeOfArray] = line;
                            }
                            i++;
                        }
                        // Convert.ToBoolean accepts the "True" and "False" text that the save
                        // writes, and any other text throws into the catch. Each setting mismatch
                        // below only shows an informational message, and loading carries on.
                        bool refShows = System.Convert.ToBoolean(vHold[0]);
                        if (refShows != internalIsRefrence)
                        {
                            if (refShows)
                            {
                                System.Windows.MessageBox.Show(" The reference plot used the internal reference.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The reference plot did not use the internal reference.", Title);
                            }
                        }
                        bool thisPlot = System.Convert.ToBoolean(vHold[1]);
                        if (thisPlot != ch2IsReference)
                        {
                            if (thisPlot)
                            {
                                System.Windows.MessageBox.Show(" The reference plot used CH2 as the reference.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The reference plot did not use CH2 as the reference.", Title);
                            }
                        }
                        bool Check = System.Convert.ToBoolean(vHold[2]);
                        if (Check != ch1IsReference)
                        {
                            if (Check)
                            {
                                System.Windows.MessageBox.Show(" The reference plot used CH1 as the reference.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The reference plot did not use CH1 as the reference.", Title);
                            }
                        }
                        bool sweepLinear = System.Convert.ToBoolean(vHold[3]);
                        if (sweepLinear != linearSweep)
                        {
                            if (sweepLinear)
                            {
                                System.Windows.MessageBox.Show(" The reference plot used linear sweep.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The reference plot did not use log sweep.", Title);
                            }
                        }
                        bool dC = System.Convert.ToBoolean(vHold[4]);
                        if (dC != DCCoupled)
                        {
                            if (dC)
                            {
                                System.Windows.MessageBox.Show(" The reference plot used DC coupling.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The reference plot used AC coupling.", Title);
                            }
                        }
                        // Numeric settings are compared by exact equality with the current fields,
                        // and the stored value is shown with its unit when they differ.
                        double integrationTime = System.Convert.ToDouble(vHold[5]);
                        if (integrationTime != dwellTime)
                        {
                            System.Windows.MessageBox.Show(" The reference plot integration time was " + System.Convert.ToString(integrationTime) + "ms.", Title);
                        }
                        double refToleranceNum = System.Convert.ToDouble(vHold[6]);
                        if (refToleranceNum != measurementResolution)
                        {
                            System.Windows.MessageBox.Show(" The reference plot measurement resoultion was " + System.Convert.ToString(refToleranceNum) + "ppm.", Title);
                        }
                        double startFrequency = System.Convert.ToDouble(vHold[7]);
                        if (startFrequency != startingFrequency)
                        {
                            System.Windows.MessageBox.Show(" The reference plot sweep start frequency was " + System.Convert.ToString(startFrequency) + "Hz.", Title);
                        }
                        double stopFrq = System.Convert.ToDouble(vHold[8]);
                        if (stopFrq != stopFrequency)
                        {
                            System.Windows.MessageBox.Show(" The reference plot sweep stop frequency was " + System.Convert.ToString(stopFrq) + "Hz.", Title);
                        }
                        double sweepRes = System.Convert.ToDouble(vHold[9]);
                        if (sweepRes != sweepResolution)
                        {
                            System.Windows.MessageBox.Show(" The reference plot sweep increment was " + System.Convert.ToString(sweepRes) + "%.", Title);
                        }
                        // Stored amplitude and offset are compared directly with
                        // peakToPeakAmplitude and offset, then divided by 1000 for display. A
                        // stored 2500 is shown as 2.5V.
                        double signalAmp = System.Convert.ToDouble(vHold[10]);
                        if (signalAmp != peakToPeakAmplitude)
                        {
                            System.Windows.MessageBox.Show(" The reference plot sweep signal amplitude was " + System.Convert.ToString(signalAmp / 1000) + "V.", Title);
                        }
                        double signalOff = System.Convert.ToDouble(vHold[11]);
                        if (signalOff != offset)
                        {
                            System.Windows.MessageBox.Show(" The reference plot sweep signal offset was " + System.Convert.ToString(signalOff / 1000) + "V.", Title);
                        }
                        // The vertical scale flag sits at offset 16. vHold[17], the trailing line
                        // of the block, is never read.
                        bool refLinear = System.Convert.ToBoolean(vHold[16]);
                        if (refLinear != linearVerticalScale)
                        {
                            if (refLinear)
                            {
                                System.Windows.MessageBox.Show(" The Y axis in the reference plot was linear.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(" The Y axis in the reference plot was logarithmic.", Title);
                            }
                        }
                        // Offsets 12 to 15 hold the mode flag and the resistance, capacitance and
                        // inductance flags, in the order the save writes them.
                        bool refMeasBode = System.Convert.ToBoolean(vHold[12]); //impedance was being measured
                        bool refMeasR = System.Convert.ToBoolean(vHold[13]); //impedance (resistanceMeasured)
                        bool refMeasC = System.Convert.ToBoolean(vHold[14]); //impedance (Capacitance)
                        bool refMeasL = System.Convert.ToBoolean(vHold[15]); //impedance (inductanceMeasured)
                        // The resistance, capacitance and inductance flags are compared only in
                        // impedance mode. On any difference, one message is shown for each flag
                        // set in the reference, so a reference with none set shows nothing.
                        if (ImpedanceIsBeingMeasured)
                        {
                            if (refMeasR != resistance || refMeasL != inductance || refMeasC != capacitance)
                            {
                                if (refMeasR)
                                {
                                    System.Windows.MessageBox.Show(" The reference is a resitance plot. Please make the appropriate setting changes to reflect this.", Title);
                                }
                                if (refMeasC)
                                {
                                    System.Windows.MessageBox.Show(" The reference is a capacitance plot. Please make the appropriate setting changes to reflect this.", Title);
                                }
                                if (refMeasL)
                                {
                                    System.Windows.MessageBox.Show(" The reference is a inductance plot. Please make the appropriate setting changes to reflect this.", Title);
                                }
                            }
                        }
                        // This is the only check that blocks drawing. When the reference's mode
                        // differs from the current one, a message names the reference's mode and
                        // loadRef is not called, so the reference stays removed.
                        if (refMeasBode != ImpedanceIsBeingMeasured)
                        {
                            if (ImpedanceIsBeingMeasured)
                            {
                                System.Windows.MessageBox.Show("The reference is a gain plot. Please make the appropriate setting changes to reflect this.", Title);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("The reference is an impedance plot. Please make the appropriate setting changes to reflect this.", Title);
                            }
                        }
                        else
                        {
                            loadRef();
                        }
                    }
                }
                catch (Exception g)
                {
                    System.Windows.MessageBox.Show(g.Message, Title);
                }
            }
        }
        //////////////////////////////////////
        private void loadRef()
        {
            // refData is split into three equal blocks (gain, phase, impedance) by integer
            // division, so 603 values give 201 per block. Values past 3 * refSize are not read.
            int size = refData.Length;
            int refSize = size / 3;
            // Each Line array has refSize slots, but the loop fills only indices 0 to refSize - 2.
            // Gain or phase slots also stay null when that trace is hidden, and removeRef skips
            // null slots.
            gainLineRef = new Line[refSize];
            phaseLineRef = new Line[refSize];
            impedanceLineRef = new Line[refSize];
            double[] h = new double[refSize];
            double[] v = new double[refSize];
            double[] i = new double[refSize];
            for (int j = 0; j < refSize; j++)
            {
                h[j] = refData[j];
                v[j] = refData[j + refSize];
                i[j] = refData[j + 2 * refSize];
            }
            SolidColorBrush gColor = new SolidColorBrush(bodeGainC);
            SolidColorBrush pColor = new SolidColorBrush(bodePhaseC);
            //determine x positions
            double xOfFirstPoint = 0;
            // In a log sweep the first point is placed at the fraction log(start / plotStart) /
            // log(stop / plotStart) of the screen width, measured from the left margin. Example:
            // plotStartFrequency 10, startingFrequency 100 and stopFrequency 100000 give 1 / 4,
            // which puts the first point 200 pixels in on an 800 pixel wide screen.
            if (!linearSweep)  // log Sweep 
            {
                double normalizedFrequencyOne = stopFrequency / plotStartFrequency;
                double LNormalizedFrequencyOne = Math.Log10(normalizedFrequencyOne);
                double normalizedFrequencyZero = startingFrequency / plotStartFrequency;
                double LNormalizedFrequencyZero = Math.Log10(normalizedFrequencyZero);
                xOfFirstPoint = (bodeScreenWidth * LNormalizedFrequencyZero / LNormalizedFrequencyOne) + borderScreen.Margin.Left;
            }
            else  // lin sweep 
            {
                // In a linear sweep the first point is at the left edge of the plot area.
                xOfFirstPoint = borderScreen.Margin.Left;
            }
            double xOfLastPoint = xOfFirstPoint;
            // The points are spread evenly over the width left between the first point and the
            // right edge of the plot area.
            double screenWidthVariable = bodeScreenWidth - (xOfFirstPoint - borderScreen.Margin.Left);
            // Values map linearly to pixels: gainPlotTopScale lands at the top margin and
            // gainPlotTopScale - gainRange at the bottom, and the result is clamped to that band.
            // Example: height 400, range 80, top scale 20 and a gain of -20 give 200 pixels below
            // the top margin, and any gain above 20 is pinned to the top.
            double gainY1AtPixelScale = (-bodeScreenHeight / gainRange) * (h[0] - gainPlotTopScale) + borderScreen.Margin.Top;
            if (gainY1AtPixelScale > (bodeScreenHeight + borderScreen.Margin.Top))
            {
                gainY1AtPixelScale = bodeScreenHeight + borderScreen.Margin.Top;
            }
            if (gainY1AtPixelScale < borderScreen.Margin.Top)
            {
                gainY1AtPixelScale = borderScreen.Margin.Top;
            }
            // The impedance scale defaults to resistance, and the capacitance and then inductance
            // checks override it, so inductance wins when both flags are set.
            double impedanceY1AtPixelScale = (-bodeScreenHeight / resistanceRange) * (i[0] - resistancePlotTopScale) + borderScreen.Margin.Top;
            if (capacitance)
            {
                impedanceY1AtPixelScale = (-bodeScreenHeight / capacitanceRange) * (i[0] - capacitancePlotTopScale) + borderScreen.Margin.Top;
            }
            if (inductance)
            {
                impedanceY1AtPixelScale = (-bodeScreenHeight / inductanceRange) * (i[0] - inductancePlotTopScale) + borderScreen.Margin.Top;
            }
            if (impedanceY1AtPixelScale > (bodeScreenHeight + borderScreen.Margin.Top))
            {
                impedanceY1AtPixelScale = bodeScreenHeight + borderScreen.Margin.Top;
            }
            if (impedanceY1AtPixelScale < borderScreen.Margin.Top)
            {
                impedanceY1AtPixelScale = borderScreen.Margin.Top;
            }
            double phaseY1AtPixelScale = (-bodeScreenHeight / phaseRange) * (v[0] - phasePlotTopScale) + borderScreen.Margin.Top;
            if (phaseY1AtPixelScale > (bodeScreenHeight + borderScreen.Margin.Top))
            {
                phaseY1AtPixelScale = bodeScreenHeight + borderScreen.Margin.Top;
            }
            if (phaseY1AtPixelScale < borderScreen.Margin.Top)
            {
                phaseY1AtPixelScale = borderScreen.Margin.Top;
            }
            // Each pass draws, for each shown trace, one segment from the previous end point to
            // point j - 1. The Y1AtPixelScale variables and xOfLastPoint carry each end point into
            // the next pass.
            for (int j = 1; j < refSize; j++)
            {
                int h3 = j - 1;
                // x advances by screenWidthVariable / (refSize - 2) per index, so index 0 lands on
                // xOfFirstPoint and index refSize - 2 on the right edge. The first segment starts
                // and ends at point 0. Example: refSize 202 over 800 pixels gives steps of 4
                // pixels.
                double xPixel = ((1.0 * h3) * screenWidthVariable / (refSize - 2)) + xOfFirstPoint;
                if (!removeGainFromThePlot)
                {
                    gainLineRef[h3] = new Line();
                    gainLineRef[h3].Stroke = gColor;
                    gainLineRef[h3].StrokeThickness = 1;
                    gainLineRef[h3].X1 = xOfLastPoint; //Reset from last loop
                    gainLineRef[h3].Y1 = gainY1AtPixelScale;
                    gainLineRef[h3].X2 = xPixel;
                    gainLineRef[h3].Y2 = (-bodeScreenHeight / gainRange) * (h[j - 1] - gainPlotTopScale) + borderScreen.Margin.Top;
                    if (gainLineRef[h3].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
                    {
                        gainLineRef[h3].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
                    }
                    if (gainLineRef[h3].Y2 < borderScreen.Margin.Top)
                    {
                        gainLineRef[h3].Y2 = borderScreen.Margin.Top;
                    }
                    gainY1AtPixelScale = gainLineRef[h3].Y2; //Reset from last loop
                    //Do not Add The Gain Plot if Measuring Impedance
                    if (!ImpedanceIsBeingMeasured)
                    {
                        // Gain lines are still built in impedance mode, but only added to the grid
                        // in gain mode.
                        mainGrid.Children.Add(gainLineRef[h3]); //Does not Run If Impedance Is Being Measured
                    }
                }
                // Impedance lines are always built, in the gain color, but added to the grid only
                // in impedance mode.
                impedanceLineRef[h3] = new Line();
                impedanceLineRef[h3].Stroke = gColor;
                impedanceLineRef[h3].StrokeThickness = 1;
                impedanceLineRef[h3].X1 = xOfLastPoint; //Reset from last loop
                impedanceLineRef[h3].Y1 = impedanceY1AtPixelScale;
                impedanceLineRef[h3].X2 = xPixel;
                // The same resistance, capacitance and inductance override as for the first point
                // picks the scale here.
                impedanceLineRef[h3].Y2 = (-bodeScreenHeight / resistanceRange) * (i[j - 1] - resistancePlotTopScale) + borderScreen.Margin.Top;
                if (capacitance)
                {
                    impedanceLineRef[h3].Y2 = (-bodeScreenHeight / capacitanceRange) * (i[j - 1] - capacitancePlotTopScale) + borderScreen.Margin.Top;
                }
                if (inductance)
                {
                    impedanceLineRef[h3].Y2 = (-bodeScreenHeight / inductanceRange) * (i[j - 1] - inductancePlotTopScale) + borderScreen.Margin.Top;
                }
                if (impedanceLineRef[h3].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
                {
                    impedanceLineRef[h3].Y2 = (bodeScreenHeight + borderScreen.Margin.Top);
                }
                if (impedanceLineRef[h3].Y2 < borderScreen.Margin.Top)
                {
                    impedanceLineRef[h3].Y2 = borderScreen.Margin.Top;
                }
                impedanceY1AtPixelScale = impedanceLineRef[h3].Y2; //Reset from last loop
                if (ImpedanceIsBeingMeasured)
                {
                    mainGrid.Children.Add(impedanceLineRef[h3]);
                }
                // Phase lines use the phase color and are drawn in both modes whenever the phase
                // trace is shown.
                if (!removePhaseFromThePlot)
                {
                    phaseLineRef[h3] = new Line();
                    phaseLineRef[h3].Stroke = pColor;
                    phaseLineRef[h3].StrokeThickness = 1;
                    phaseLineRef[h3].X1 = xOfLastPoint;
                    phaseLineRef[h3].Y1 = phaseY1AtPixelScale;
                    phaseLineRef[h3].X2 = xPixel;
                    phaseLineRef[h3].Y2 = (-bodeScreenHeight / phaseRange) * (v[j - 1] - phasePlotTopScale) + borderScreen.Margin.Top;
                    if (phaseLineRef[h3].Y2 > (bodeScreenHeight + borderScreen.Margin.Top))
                    {
                        phaseLineRef[h3].Y2 = bodeScreenHeight + borderScreen.Margin.Top;
                    }
                    if (phaseLineRef[h3].Y2 < borderScreen.Margin.Top)
                    {
                        phaseLineRef[h3].Y2 = borderScreen.Margin.Top;
                    }
                    phaseY1AtPixelScale = phaseLineRef[h3].Y2; //Reset from last loop
                    mainGrid.Children.Add(phaseLineRef[h3]);
                }
                // The next segment starts at this x.
                xOfLastPoint = xPixel; //Reset from last loop
            }
            // The flag is set only after every segment has been built and added.
            referenceIsLoaded = true;
        }
        //////////////////////////////////////
        private void removeRef()
        {
            // Before any reference has been loaded, gainLineRef is null and only the flag is
            // cleared. All three arrays are indexed with gainLineRef's length, which holds because
            // loadRef allocates all three with the same size.
            if (gainLineRef != null)
            {
                int size = gainLineRef.Length;
                for (int i = 0; i < size; i++)
                {
                    // The null checks skip slots that loadRef never filled, either for a hidden
                    // trace or for the last index.
                    if (gainLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineRef[i]);
                    }
                    if (phaseLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(phaseLineRef[i]);
                    }
                    if (impedanceLineRef[i] != null)
                    {
                        mainGrid.Children.Remove(impedanceLineRef[i]);
                    }
                }
            }
            referenceIsLoaded = false;
        }
        ///////////////////////////////////////
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            // clearScreen always runs, even when calibration is not started.
            clearScreen();
            // The calibration flag is set only when it is not already set and
            // calibrationWindow.setUpIsForDemo is false. While it is set, the save, load and help
            // handlers in this class do nothing.
            if (!Oscilloscope.scopeIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                Oscilloscope.scopeIsbeingcalibrated = true;
            }
        }
        /////////////////////////////
        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // The manual is opened by passing its web address to Process.Start. Any failure,
                // such as no registered handler, is swallowed without a message.
                try
                {
                    Process.Start("http://www.fra-manuals.example/PDFs/Frequency%20Response%20Analyzer%20Manual.pdf");
                }
                catch
                {
                }
            }
        }
        /////////////////////////////////////////////////
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            // The flipped bodeCh1Order takes effect through getSetUp.
            bodeCh1Order = !bodeCh1Order;
            getSetUp();
        }
        ////////////////////////////////
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            // Both the shared ColorPicker.coloringIsDone and screenColorIsDone are cleared,
            // marking which color is pending. c is removed before it is re-added, so it ends last
            // among mainGrid's children and renders above the others. Adding an element that
            // already has a parent would throw.
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }
        /////////////////////////////
        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as screenColor_Click, with gridColorIsDone marking the pending color.
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }
        ///////////////////////////////
        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as screenColor_Click, with gainColorIsDone marking the pending color.
            ColorPicker.coloringIsDone = false;
            gainColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }
        /////////////////////////////////
        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as screenColor_Click, with phaseColorIsDone marking the pending color.
            ColorPicker.coloringIsDone = false;
            phaseColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
        }
        ////////////////////////////////
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            // getGridLines runs before getSetUp, so the redraw uses the toggled grid setting.
            getGridLines();
            getSetUp();
        }
        //////////////////////////////////////////
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        //////////////////////////////////////////
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // getClosingSetUP is called after Close has been requested on the window.
            getClosingSetUP();
        }
        //////////////////////////////////////////
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is called only while the left button is down, because WPF throws when it is
            // called otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        /////////////////////////////////////////
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // The toggle is ignored until graphIscomplete is true, and also while loop is true.
            if (graphIscomplete && !loop)
            {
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
        /////////////////////////////////////////////
        private void maximizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // The work area is the desktop minus the taskbar, anchored at its top-left corner.
            this.Width = System.Windows.SystemParameters.WorkArea.Width;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            resize();
        }
        //////////////////////////////
        private void normalizeTheWindow()
        {
            this.Top = 0;
            this.Left = 0;
            // Restoring always returns to a fixed 920 by 720 size at the top-left corner, whatever
            // the size was before maximizing.
            this.Width = 920;
            this.Height = 720;
            resize();
        }
        ////////////////////////
        private void resize()
        {
            try
            {
                // The window is held to at least 390 by 300 before any size difference is
                // measured.
                if (this.Width < 390)
                {
                    this.Width = 390;
                }
                if (this.Height < 300)
                {
                    this.Height = 300;
                }
                // Neither screenRefreshIsTakingPlace nor the mouse resizing flag is cleared in
                // this method.
                if (step > 0)
                {
                    screenRefreshIsTakingPlace = true;
                }
                bodeWindowResizingIstakingPlaceForTheMouse = true;
                // Differences are measured from the size recorded at the end of the last resize
                // that completed.
                double diff = this.Width - previousWindowWidth;
                double diffHeight = this.Height - previousWindowHeight;
                //This restricts the height of the total image from being less than 0
                double tempHeight = mainGrid.Height + diffHeight + mainGridHeightShortage;
                if (tempHeight < 0)
                {
                    mainGridHeightShortage = tempHeight;
                    tempHeight = 0;
                }
                else // tempHeight >= 0
                {
                    mainGridHeightShortage = 0;
                }
                mainGrid.Height = tempHeight;
                //This restricts the width of the total image from being less than 0
                double tempWidth = mainGrid.Width + diff;
                // Width has no shortage carry: a negative result is clamped to 0 and the deficit
                // is dropped.
                if (tempWidth < 0)
                {
                    tempWidth = 0;
                }
                mainGrid.Width = tempWidth;
                borderTitleBar.Width = borderTitleBar.Width + diff;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + diff;
                // The time label uses the same shortage carry as the grid height, through
                // labelWidthShortage.
                double tempLabelWidth = labelTime.Width + diff + labelWidthShortage;
                if (tempLabelWidth < 0)
                {
                    labelWidthShortage = tempLabelWidth;
                    tempLabelWidth = 0;
                }
                else // tempLabelWidth >= 0
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = tempLabelWidth;
                // The plot area is the window minus 150 pixels of height and 120 of width, floored
                // at 1 and rounded up to an even number. A 920 by 720 window gives 800 by 570, and
                // a 921 pixel wide window gives 801, rounded up to 802.
                bodeScreenHeight = (int)this.Height;
                bodeScreenWidth = (int)this.Width;
                bodeScreenHeight -= 150;
                bodeScreenWidth -= 120;
                if (bodeScreenHeight < 1)
                {
                    bodeScreenHeight = 1;
                }
                if (bodeScreenWidth < 1)
                {
                    bodeScreenWidth = 1;
                }
                if (bodeScreenHeight % 2 == 1)
                {
                    bodeScreenHeight++;
                }
                if (bodeScreenWidth % 2 == 1)
                {
                    bodeScreenWidth++;
                }
                // Gridlines and colors are rebuilt before the plots are redrawn, and the plots are
                // redrawn only once a graph is complete.
                getGridLines();
                getColors();
                if (graphIscomplete)
                {
                    refreshTheGainOrImpedanceAndPhasePlot();
                }
                locateThePanelsAtTheProperPlace();
                // An exception anywhere above is swallowed and skips these two lines, so the next
                // call measures from the older size.
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
            }
            catch
            {
            }
        }
        ////////////////////////////////
        private void locateThePanelsAtTheProperPlace()
        {
            // The plot border sits 50 pixels from the top-left corner, and loadRef uses
            // borderScreen.Margin as the plot origin.
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            labelLogLastLabel.Margin = new Thickness(0, 50, 0, 25);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackpanelPhaseOffset.Margin = new Thickness(0, 50, 50, 0);
            // Below 1580 pixels of width, the logo's right margin is Width - 1520, which becomes
            // negative under 1520. Example: a width of 1000 gives -520, and 1579 gives 59, which
            // is next to the fixed 60 used from 1580 on.
            if (this.Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1520, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }
            // The axis labels are refilled after the panels have moved.
            getTheLabels();
        }
        ///////////////////////////
        private void getTheLabels()
        {
            // Both vertical label sets are filled before the frequency labels.
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }
    }
}
