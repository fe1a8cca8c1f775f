/*
 * Writes the spectrum analyzer's reference trace to a text file and clears a loaded reference.
 * Saving is skipped while the oscilloscope or arbitrary generator is being calibrated, and the
 * saved channel depends on which oscilloscope channels are on. Removing a reference resets the
 * show and loaded flags and relabels the load button.
 */
using System;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Automation;
using System.Diagnostics;
using System.Collections.Generic;
using System.Media;
using System.Linq;
using System.Printing;
using System.Net.Sockets;
using CyUSB;

namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {
        #region other buttons

       



        #endregion other buttons
        #region SAfuncs
        #endregion SAfuncs
        #region calibration


        #endregion calibration

        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {

            // If either calibration is running, the click is ignored without any message.
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFileDialog1.Filter = "(*.txt)|*.txt";
                    saveFileDialog1.FileName = "SpectrumRefSignal.txt";
                    saveFileDialog1.DefaultExt = ".txt";
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        // Sized to SignalGenerator.numData, giving one line per point; if neither
                        // channel is on, every entry stays null.
                        string[] stuffToSave = new string[SignalGenerator.numData];
                        var filename = saveFileDialog1.FileName;
                        // With both channels on, the channel 2 reference is the one that gets
                        // saved.
                        if (Oscilloscope.ch1On && Oscilloscope.ch2On)
                        {
                            for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch2SignalRef[i]);
                        }
                        else
                        {
                            // Inside this branch at most one channel is on, so at most one loop
                            // fills the array.
                            if (Oscilloscope.ch1On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch1SignalRef[i]);
                            }
                            if (Oscilloscope.ch2On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch2SignalRef[i]);
                            }

                        }

                        // Overwrites the chosen file with one value per line, in the order of the
                        // reference array.
                        System.IO.File.WriteAllLines(filename, stuffToSave);
                    }
                }
                catch (Exception exc)
                {
                    // Any failure from the dialog, the reference arrays or the write is shown in a
                    // box titled with the window's title.
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            // Clears both flags so the reference is no longer shown or treated as loaded.
            SAshowRefSignal = false;
            refSignalIsLoaded = false;
            buttonLoadRef.Content = "Recall Ref";
        }
    }
}
