/*
 * Handles the oscilloscope window's front-panel buttons: it steps volts/div and time/div, picks
 * the trigger source and edge, switches channels, coupling and math modes, toggles measurements,
 * freeze and reset, and can save or print a picture of the window and save or recall settings as a
 * text file. Most handlers first check that neither the scope nor the arbitrary generator is being
 * calibrated, then change shared fields of this partial class and call getSetUp to apply them.
 * When a setting really changes, a handler also raises change flags here and in SpectrumAnalyzer,
 * and some set dataRecorder.timingIsChanged, so other parts know to react. A settings file is 47
 * lines in a fixed order: SaveSetting_Click writes it and RecallSetting_Click reads it back by
 * position, so the two must stay in step.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace DorviVan
{
    public partial class Oscilloscope : Window
    {
        #region Voltage change
        /// <summary>
        /// Steps channel 1 one entry up voltPerDivVals. It then keeps the index in range, with a
        /// lower ceiling in the 500PS/50-ohm AC mode, and redraws through getSetUp.
        /// </summary>
        private void ch1vMore_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Every click inside the guard marks the timing as changed, even when the index is
                // already at its limit and is clamped back.
                dataRecorder.timingIsChanged = true;
                if (ch1VDivIndex < voltPerDivVals.Length)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;
                }
                ch1VDivIndex++;
                // In this mode the index may not reach Length-3, so the highest value a click can
                // reach is Length-4. For example, with 12 entries a click from 8 to 9 is undone
                // and the index stays at 8.
                if (Menu.ACcoupled500PS50Ohms && ch1VDivIndex == voltPerDivVals.Length -3)
                {
                    ch1VDivIndex--;
                }
                // Clamps to the last valid entry so voltPerDivVals is never indexed past its end.
                if (ch1VDivIndex == voltPerDivVals.Length)
                {
                    ch1VDivIndex--;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Steps channel 1 one entry down voltPerDivVals, with a floor of 1, and a floor of 5 in
        /// the 500PS/50-ohm AC mode when coming down from above.
        /// </summary>
        private void ch1vLess_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                dataRecorder.timingIsChanged = true;
                if (ch1VDivIndex > 0)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;
                }
                ch1VDivIndex--;
                // Landing on 4 in this mode is pushed back to 5. For example, a click from 5 gives
                // 4, which becomes 5 again.
                if (Menu.ACcoupled500PS50Ohms && ch1VDivIndex == 4)
                {
                    ch1VDivIndex++;
                }
                // Index 0 is never reached by this button; the lowest value a click can leave is
                // 1.
                if (ch1VDivIndex < 1)
                {
                    ch1VDivIndex = 1;
                }
                getSetUp();
            }          
        }

        /// <summary>
        /// Same stepping and ceilings as ch1vMore_Click but for channel 2. Unlike the channel-1
        /// handler, it does not set dataRecorder.timingIsChanged.
        /// </summary>
        private void ch2vMore_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (ch2VDivIndex < voltPerDivVals.Length)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                ch2VDivIndex++;
                if (Menu.ACcoupled500PS50Ohms && ch2VDivIndex == voltPerDivVals.Length - 3)
                {
                    ch2VDivIndex--;
                }
                if (ch2VDivIndex == voltPerDivVals.Length)
                {
                    ch2VDivIndex--;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Same stepping and floors as ch1vLess_Click but for channel 2, again without touching
        /// dataRecorder.timingIsChanged.
        /// </summary>
        private void ch2vLess_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (ch2VDivIndex > 0)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                ch2VDivIndex--;
                if (Menu.ACcoupled500PS50Ohms && ch2VDivIndex == 4)
                {
                    ch2VDivIndex++;
                }
                if (ch2VDivIndex < 1)
                {
                    ch2VDivIndex = 1;
                }
                getSetUp();
            }
        }
        #endregion
        #region Time change
        /// <summary>
        /// Moves the timebase one step faster (lower index), dropping any zoom selection and time
        /// measurement, then applies a floor that depends on the menu options.
        /// </summary>
        private void timeLess_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                if (timeDivIndex > 0)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                // Each time/div click clears the zoom state and the time measurement, whether or
                // not the index actually moves.
                zoomIn = false;
                OscilloscopeMouse.zoomSectionIsSelected = false;
                measureTime = false;
                timeDivIndex--;
                if (timeDivIndex < 0)
                {
                    timeDivIndex = 0;
                }
                //CONSTRAINTS
                int a = 3;
                if (Menu.sl907)
                {
                    a = 6;
                    if (timeDivIndex < a)
                    {
                        timeDivIndex = a;
                    }
                }
                if(!Menu.ACcoupled500PS50Ohms && timeDivIndex < a)
                {
                        timeDivIndex = a;
                }

                getSetUp();
            }
            
        }


        /// <summary>
        /// Moves the timebase one step slower (higher index). Above index 28 it forces the display
        /// back to plain sampling with channel-1 trigger.
        /// </summary>
        private void timeMore_Click(object sender, RoutedEventArgs e)
        {
            

            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // While the spectrum analyzer is on, a click at index 27 only shows a message and
                // returns, so clicks cannot go past 27 while it is running.
                if(timeDivIndex == 27 && Menu.spectrum)
                {
                    MessageBox.Show("For slower time/Div, the spectrum analyzer must be turned off.");
                    return;
                }
                // Change flags are raised only while the index is below Length-8. Steps among the
                // last eight entries redraw without them.
                if (timeDivIndex < (timeDivVals.Length - 8))
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }

                zoomIn = false;
                OscilloscopeMouse.zoomSectionIsSelected = false;
                measureTime = false;
                timeDivIndex++;
                // Clamps to the last entry of timeDivVals.
                if (timeDivIndex > timeDivVals.Length - 1)
                {
                    timeDivIndex--;
                }
                // From index 29 up, peak detect, envelope, history, averaging, XY and both math
                // modes are switched off and the trigger is set to channel 1. This happens on
                // every click in that range, so it also undoes options restored from a settings
                // file.
                if(timeDivIndex>28)
                {
                    sampling = true;
                    
                    pk_detect = false;
                    envelope = false;
                    history = false;

                    average = false;
                    xy = false;
                    ch1PlusCh2 = false;
                    ch1MinusCh2 = false;
                    trigIndex = 1;

                }
               
                getSetUp();
                
            }
        }
        #endregion
        #region Trigger change
        /// <summary>
        /// Selects channel 1 as trigger source (trigIndex 1). The change flags are raised only if
        /// the source was something else.
        /// </summary>
        private void getCh1Trigger()
        {
                     
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (trigIndex != 1)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                trigIndex = 1;
                getSetUp();
            }
        }

        private void ch1Trigger_Click(object sender, RoutedEventArgs e)
        {
            getCh1Trigger();
        }

        /// <summary>
        /// Selects channel 2 as trigger source (trigIndex 2), flagging a change only when it
        /// differs from the current source.
        /// </summary>
        private void getCh2Trigger()
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                if (trigIndex != 2)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                trigIndex = 2;
                getSetUp();
            }
        }


        private void ch2Trigger_Click(object sender, RoutedEventArgs e)
        {
            getCh2Trigger();
        }

        /// <summary>
        /// Sets trigIndex to 0, the value the external-trigger button uses, flagging a change only
        /// when it differs.
        /// </summary>
        private void getExternalTrigger()
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (trigIndex != 0)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                trigIndex = 0;
                getSetUp();
            }
        }

        /// <summary>
        /// The external trigger is refused with a message unless dataRecorder.hardwareBasedTiming
        /// is set. This check runs before the calibration guard inside getExternalTrigger, so the
        /// message can appear during calibration too.
        /// </summary>
        private void ExTrigger_Click(object sender, RoutedEventArgs e)
        {
           
            if (!dataRecorder.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only avialable for a timing of less than " +
                    "200 ms/div.");
                return;
            }
            getExternalTrigger();
        }

        /// <summary>
        /// Sets trigIndex to 3, the value the alt-trigger button uses, with the same change-only
        /// flagging as the other sources.
        /// </summary>
        private void getAltTrigger()
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (trigIndex != 3)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                trigIndex = 3;
                getSetUp();
            }
        }

        private void altTrigger_Click(object sender, RoutedEventArgs e)
        {
            getAltTrigger();
        }

        /// <summary>
        /// Selects the falling edge. The flags are raised only when the edge was rising, so repeat
        /// clicks just redraw.
        /// </summary>
        private void trigFalling_Click(object sender, RoutedEventArgs e)
        {   
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (risingTrig)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                risingTrig = false;
                getSetUp();
            }
        }

        /// <summary>
        /// Selects the rising edge, flagging a change only when it was falling.
        /// </summary>
        private void trigRising_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!risingTrig)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                risingTrig = true;
                getSetUp();
            }
        }
        #endregion
        #region Channel change
        /// <summary>
        /// Toggles channel 1 and always flags its setting as changed. Turning it on also resets its
        /// coupling index to 0, the value the DC button sets.
        /// </summary>
        private void ch1_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1SettinghasChanged = true;
                SpectrumAnalyzer.SAch1SettinghasChanged = true;
                ch1On = !ch1On;
            
                // The timing is marked as changed only when channel 1 turns on while channel 2 is
                // off, so channel 1 becomes the only active channel.
                if (!ch2On && ch1On)
                {
                    dataRecorder.timingIsChanged = true;
                }
                if (ch1On)
                {
                    acDcIndexCh1 = 0;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles channel 2. It mirrors ch1_Click: the timing is flagged only when channel 2
        /// becomes the only active channel, and turning it on resets its coupling index to 0.
        /// </summary>
        private void ch2_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch2SettinghasChanged = true;
                SpectrumAnalyzer.SAch2SettinghasChanged = true;
                ch2On = !ch2On;
            
                if (ch2On && !ch1On)
                {
                    dataRecorder.timingIsChanged = true;
                }
                if (ch2On)
                {
                    acDcIndexCh2 = 0;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Sets channel 1 coupling index 0, the DC button. The whole click is ignored in the
        /// 500PS/50-ohm AC mode.
        /// </summary>
        private void dcCh1_Click(object sender, RoutedEventArgs e)
        {
            if(!Menu.ACcoupled500PS50Ohms)
            {
                if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (acDcIndexCh1 != 0)
                    {
                        ch1SettinghasChanged = true;
                        SpectrumAnalyzer.SAch1SettinghasChanged = true;
                    }
                    acDcIndexCh1 = 0;
                    getSetUp();
                }
            }
            
        }

        /// <summary>
        /// Sets channel 1 coupling index 1, the GND button, flagging a change only when it differs.
        /// </summary>
        private void gndCh1_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (acDcIndexCh1 != 1)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;
                }
                acDcIndexCh1 = 1;
                getSetUp();
            }
        }

        /// <summary>
        /// Sets channel 1 coupling index 2, the AC button, flagging a change only when it differs.
        /// </summary>
        private void acCh1_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (acDcIndexCh1 != 2)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;
                }
                acDcIndexCh1 = 2;
                getSetUp();
            }
        }

         /// <summary>
         /// Channel 2 counterpart of dcCh1_Click, also ignored in the 500PS/50-ohm AC mode.
         /// </summary>
         private void dcCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!Menu.ACcoupled500PS50Ohms)
            {
                if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (acDcIndexCh2 != 0)
                    {
                        ch2SettinghasChanged = true;
                        SpectrumAnalyzer.SAch2SettinghasChanged = true;
                    }
                    acDcIndexCh2 = 0;
                    getSetUp();
                }
            }
        }

        /// <summary>
        /// Sets channel 2 coupling index 1, the GND button, flagging a change only when it differs.
        /// </summary>
        private void gndCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (acDcIndexCh2 != 1)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                acDcIndexCh2 = 1;
                getSetUp();
            }
        }

        /// <summary>
        /// Sets channel 2 coupling index 2, the AC button, flagging a change only when it differs.
        /// </summary>
        private void acCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (acDcIndexCh2 != 2)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                acDcIndexCh2 = 2;
                getSetUp();
            }
        }

        #endregion

        /// <summary>
        /// Toggles the stop state and redraws. No change flags are raised.
        /// </summary>
        private void freeze_Click(object sender, RoutedEventArgs e)
        {
            
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                stop = !stop;
                getSetUp();
            }
        }

        /// <summary>
        /// Hands the work to reset only when no calibration is running.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }
        }

        /// <summary>
        /// Restores the default trace, grid and screen colors. It has no calibration guard. The
        /// background brush goes straight onto borderScreen, and getColors then applies the rest.
        /// </summary>
        private void resetColors()
        {
            ch1C = Colors.Yellow;
            ch2C = Colors.SkyBlue;
            screenBrush = new SolidColorBrush(Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;
            getColors();
        }
        /// <summary>
        /// Toggles channel 1 inversion and always flags channel 1 as changed, for this view and the
        /// spectrum analyzer.
        /// </summary>
        private void invertCh1_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                invCh1 = !invCh1;
                ch1SettinghasChanged = true;
                SpectrumAnalyzer.SAch1SettinghasChanged = true;
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles the sum display. It needs hardware-based timing, checked before the calibration
        /// guard, and it raises no change flags.
        /// </summary>
        private void Ch1PlusCh2_Click(object sender, RoutedEventArgs e)
        {          
            if (!dataRecorder.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only avialable for a timing of less than " +"200 ms/div.");
                return;
            }
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1PlusCh2 = !ch1PlusCh2;             
                getSetUp();
            }
        }
        
        /// <summary>
        /// Toggles channel 2 inversion and always flags channel 2 as changed.
        /// </summary>
        private void invertCh2_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch2SettinghasChanged = true;
                SpectrumAnalyzer.SAch2SettinghasChanged = true;
                invCh2 = !invCh2;
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles the difference display under the same hardware-timing requirement as
        /// Ch1PlusCh2_Click, again with no change flags.
        /// </summary>
        private void Ch1MinusCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!dataRecorder.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only avialable for a timing of less than " + "200 ms/div.");
                return;
            }
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                
                ch1MinusCh2 = !ch1MinusCh2;                
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles XY mode under the hardware-timing requirement. XY is forced back off whenever
        /// the scope measure window is added.
        /// </summary>
        private void XY_Click(object sender, RoutedEventArgs e)
        {
            if (!dataRecorder.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only avialable for a timing of less than " + "200 ms/div.");
                return;
            }
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                xy = !xy;
                if (scopeMeasureWindowIsAdded)
                {
                    xy = false;
                }
                // Leaving XY turns Y-T on. Entering XY does not clear yt here.
                if(!xy)
                {
                    yt = true;
                }
                // In XY mode the time measurement and the channel-1 voltage measurement are turned
                // off. The channel-2 voltage measurement is left as is.
                if (xy)
                {
                    measureTime= false;
                    meausreVoltCh1 = false;
                }
                getSetUp();
            }
        }
        
        /// <summary>
        /// Saves a picture of the whole window as an image file whose format comes from the chosen
        /// extension. The menus are hidden before the calibration guard, so they close even when
        /// nothing is saved.
        /// </summary>
        private void save_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    // The dialog opens in a subfolder of the user's documents folder and proposes
                    // a .bmp name.
                    dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "ScopePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        // The bitmap is sized to the window's actual size with fractions dropped,
                        // at 96 dpi. At 96 dpi one pixel matches one device-independent unit, so
                        // the window renders at 1:1.
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;
                        RenderTargetBitmap bmp = new
                        RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                        bmp.Render(this);
                        string filename = dlg.FileName;
                        string extension = Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder encoder;

                        // The lower-cased extension picks the encoder. For example, "Plot.PNG"
                        // becomes ".png" and is written as PNG.
                        if (extension == ".bmp")
                        {
                            encoder = new BmpBitmapEncoder();
                        }
                        else if (extension == ".gif")
                        {
                            encoder = new GifBitmapEncoder();
                        }
                        else if (extension == ".png")
                        {
                            encoder = new PngBitmapEncoder();
                        }
                        else if (extension == ".jpg")
                        {
                            encoder = new JpegBitmapEncoder();
                        }
                        else
                        {
                            // Any other extension returns without writing a file and without any
                            // message.
                            return;
                        }
                        encoder.Frames.Add(BitmapFrame.Create(bmp));
                        // File.Create replaces an existing file of the same name. The using block
                        // closes the stream once the encoder has written the single frame.
                        using (Stream stm = File.Create(filename))
                        {
                            encoder.Save(stm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a saved image and passes its path to Process.Start. Nothing is loaded
        /// back into the scope.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog openFileDialog1 = new OpenFileDialog();
                    openFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog1.FileName = "ScopePlot";
                    openFileDialog1.DefaultExt = ".bmp";
                    openFileDialog1.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                    Nullable<bool> result = openFileDialog1.ShowDialog();
                    if (result == true)
                    {
                        string fName = openFileDialog1.FileName;
                        Process.Start(fName);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Restores every field from a 47-line settings file, then reapplies the screen background,
        /// grid and setup.
        /// </summary>
        private void RecallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog openFileDialog1 = new OpenFileDialog();
                    openFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog1.Filter = "(*.txt)|*.txt";
                    openFileDialog1.DefaultExt = ".txt";
                    Nullable<bool> result = openFileDialog1.ShowDialog();
                    if (result == true)
                    {
                        string fileName = openFileDialog1.FileName;
                        // The array holds exactly 47 entries. A longer file throws inside this
                        // loop before any field is assigned, and the catch below shows the
                        // message.
                        string[] lines = new string[47];

                        int index = 0;
                        foreach (string line in File.ReadAllLines(fileName))
                        {
                            lines[index] = line;
                            index++;

                        }
                        // From here each line is parsed by position, in the same order
                        // SaveSetting_Click writes them. If a line fails to parse, the fields
                        // before it keep their new values and getSetUp is not called.
                        loadSettings = true;
                        // A shorter file leaves the last entries null. Convert.ToInt16 and
                        // Convert.ToBoolean turn null into 0 and false, but Double.Parse throws on
                        // null.
                        ch1VDivIndex = Convert.ToInt16(lines[0]);
                        ch2VDivIndex = Convert.ToInt16(lines[1]);
                        timeDivIndex = Convert.ToInt16(lines[2]);
                        trigIndex = Convert.ToInt16(lines[3]);
                        risingTrig = Convert.ToBoolean(lines[4]);
                        acDcIndexCh1 = Convert.ToInt16(lines[5]);
                        acDcIndexCh2 = Convert.ToInt16(lines[6]);
                        ch1On = Convert.ToBoolean(lines[7]);
                        ch2On = Convert.ToBoolean(lines[8]);
                        stop = Convert.ToBoolean(lines[9]);
                        history = Convert.ToBoolean(lines[10]);
                        invCh1 = Convert.ToBoolean(lines[11]);
                        invCh2 = Convert.ToBoolean(lines[12]);
                        ch1MinusCh2 = Convert.ToBoolean(lines[13]);
                        ch1PlusCh2 = Convert.ToBoolean(lines[14]);
                        xy = Convert.ToBoolean(lines[15]);
                        // Numbers are parsed with the current culture, as they were written, so a
                        // file reads back correctly only under a culture with the same decimal
                        // separator.
                        ch1PositionAdustValue = Double.Parse(lines[16]);
                        ch2PositionAdustValue = Double.Parse(lines[17]);
                        scopeBandwidth= Convert.ToInt16(lines[18]);
                        bandwidthLimit = Convert.ToBoolean(lines[19]);
                        sampling = Convert.ToBoolean(lines[20]);
                        pk_detect = Convert.ToBoolean(lines[21]);
                        envelope = Convert.ToBoolean(lines[22]);
                        average = Convert.ToBoolean(lines[23]);
                        numberOfSamples = Convert.ToInt16(lines[24]);
                        autoTrigger = Convert.ToBoolean(lines[25]);
                        normalTrigger = Convert.ToBoolean(lines[26]);
                        singleTrigger = Convert.ToBoolean(lines[27]);
                        triggerPointShift = Convert.ToInt16(lines[28]);
                        meausreVoltCh1 = Convert.ToBoolean(lines[29]);
                        meausreVoltCh2 = Convert.ToBoolean(lines[30]);
                        measureTime = Convert.ToBoolean(lines[31]);
                        ch1ProbeSetting= Double.Parse(lines[32]);
                        ch2ProbeSetting = Double.Parse(lines[33]);
                        ch1Order = Convert.ToBoolean(lines[34]);
                        fineGridIsOn = Convert.ToBoolean(lines[35]);
                        ch1C = ColorConverter.getColor(lines[36]);
                        ch2C = ColorConverter.getColor(lines[37]);
                        GColor = ColorConverter.getColor(lines[38]);
                        screenBrush = (SolidColorBrush)(new BrushConverter().ConvertFromString(lines[39]));
                        OscilloscopeMouse.triggerPosition = Convert.ToInt16(lines[40]);
                        OscilloscopeMouse.ch1DCPosition = Convert.ToInt16(lines[41]);
                        OscilloscopeMouse.ch2DCPosition= Convert.ToInt16(lines[42]);
                        OscilloscopeMouse.triggerLevelPosition = Convert.ToInt16(lines[43]);
                        yt = Convert.ToBoolean(lines[44]);
                        ch1VoltageProbe = Convert.ToBoolean(lines[45]);
                        ch2VoltageProbe = Convert.ToBoolean(lines[46]);
                       
                        // After loading, the screen brush has to be put on borderScreen here,
                        // since getGridLines and getSetUp then redraw with the restored state.
                        borderScreen.Background = screenBrush;
                        getGridLines();
                        getSetUp();
                    }
                    // The timing is marked as changed even when the dialog is cancelled.
                    dataRecorder.timingIsChanged = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }         
        }

        /// <summary>
        /// Writes the current settings as 47 lines, one value per line, in the fixed order
        /// RecallSetting_Click reads them.
        /// </summary>
        private void SaveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog openFileDialog1 = new SaveFileDialog();
                    openFileDialog1.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog1.Filter = "(*.txt)|*.txt";
                    // The dialog proposes "ScopeSettings.txt" in the same documents subfolder used
                    // for images.
                    openFileDialog1.FileName = "ScopeSettings.txt";
                    openFileDialog1.DefaultExt = ".txt";
                    Nullable<bool> result = openFileDialog1.ShowDialog();
                    if (result == true)
                    {
                        string[] lines = new string[47];
                        string fileName = openFileDialog1.FileName;

                        // Each value is written with Convert.ToString: booleans as "True" or
                        // "False", and numbers in the current culture's format.
                        lines[0] = Convert.ToString(ch1VDivIndex);
                        lines[1] = Convert.ToString(ch2VDivIndex);
                        lines[2] = Convert.ToString(timeDivIndex);
                        lines[3] = Convert.ToString(trigIndex);
                        lines[4] = Convert.ToString(risingTrig);
                        lines[5] = Convert.ToString(acDcIndexCh1);
                        lines[6] = Convert.ToString(acDcIndexCh2);
                        lines[7] = Convert.ToString(ch1On);
                        lines[8] = Convert.ToString(ch2On);
                        lines[9] = Convert.ToString(stop);
                        lines[10] = Convert.ToString(history);
                        lines[11] = Convert.ToString(invCh1);
                        lines[12] = Convert.ToString(invCh2);
                        lines[13] = Convert.ToString(ch1MinusCh2);
                        lines[14] = Convert.ToString(ch1PlusCh2);
                        lines[15] = Convert.ToString(xy);
                        lines[16] = Convert.ToString(ch1PositionAdustValue);
                        lines[17] = Convert.ToString(ch2PositionAdustValue);
                        lines[18] = Convert.ToString(scopeBandwidth);
                        lines[19] = Convert.ToString(bandwidthLimit);
                        lines[20] = Convert.ToString(sampling);
                        lines[21] = Convert.ToString(pk_detect);
                        lines[22] = Convert.ToString(envelope);
                        lines[23] = Convert.ToString(average);
                        lines[24] = Convert.ToString(numberOfSamples);
                        lines[25] = Convert.ToString(autoTrigger);
                        lines[26] = Convert.ToString(normalTrigger);
                        lines[27] = Convert.ToString(singleTrigger);
                        lines[28] = Convert.ToString(triggerPointShift);
                        lines[29] = Convert.ToString(meausreVoltCh1);
                        lines[30] = Convert.ToString(meausreVoltCh2);
                        lines[31] = Convert.ToString(measureTime);
                        lines[32] = Convert.ToString(ch1ProbeSetting);
                        lines[33] = Convert.ToString(ch2ProbeSetting);
                        lines[34] = Convert.ToString(ch1Order);
                        lines[35] = Convert.ToString(fineGridIsOn);
                        // Colors are stored as their #AARRGGBB text and the screen brush as its
                        // brush text. RecallSetting_Click turns these back into a color and a
                        // brush.
                        lines[36] = Convert.ToString(ch1C);
                        lines[37] = Convert.ToString(ch2C);
                        lines[38] = Convert.ToString(GColor);
                        lines[39] = Convert.ToString(screenBrush);
                        lines[40] = Convert.ToString(OscilloscopeMouse.triggerPosition);
                        lines[41] = Convert.ToString(OscilloscopeMouse.ch1DCPosition);
                        lines[42] = Convert.ToString(OscilloscopeMouse.ch2DCPosition);
                        lines[43] = Convert.ToString(OscilloscopeMouse.triggerLevelPosition);
                        lines[44] = Convert.ToString(yt);
                        lines[45] = Convert.ToString(ch1VoltageProbe);
                        lines[46] = Convert.ToString(ch2VoltageProbe);
                        // WriteAllLines creates or replaces the file.
                        File.WriteAllLines(fileName, lines);

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Prints a picture of the window, stretched over the printable width and a fixed share of
        /// the printable height.
        /// </summary>
        protected void print_Click(object sender, RoutedEventArgs e)
        {            
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    PrintDialog dialog = new PrintDialog();
                    if (dialog.ShowDialog() == true)
                    {
                        // The printable area comes from the capabilities of the chosen printer and
                        // print ticket.
                        PrintCapabilities capabilities = dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / (double)ActualWidth,
                                                capabilities.PageImageableArea.ExtentHeight / (double)ActualHeight);
                        // The target rectangle is the full printable width and 56/99 of the
                        // printable height. For example, an area of 800 by 990 gives 800 by 560.
                        // The bitmap is stretched to fill it whatever the window's aspect ratio.
                        Size size = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56.0 / 99);
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;
                        RenderTargetBitmap bmp = new
                        RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);

                        // The window is rendered at 96 dpi, the same way save_Click does it, then
                        // drawn into a DrawingVisual that goes to the printer.
                        bmp.Render(this);
                        DrawingVisual drawingVisual = new DrawingVisual();
                        DrawingContext drawingContext = drawingVisual.RenderOpen();

                        drawingContext.DrawImage(bmp, new Rect(size));
                        drawingContext.Close();
                        // The string is the job description the print queue shows.
                        dialog.PrintVisual(drawingVisual, "ScopePlot ");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        #region Help
        /// <summary>
        /// Opens the online oscilloscope manual through Process.Start. Any failure, such as no
        /// program registered for web addresses, is ignored.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    System.Diagnostics.Process.Start("http://www.privelia.example/images/PriveLia/PDFs/Oscilloscope%20Manual.pdf");
                }
                catch
                {
                }
            }
        }
        #endregion
        /// <summary>
        /// Toggles the time measurement, which XY mode forces off. zoomSectionIsSelected is kept
        /// equal to it, so turning the measurement off also clears a zoom selection.
        /// </summary>
        private void measureTimeBotton_Click(object sender, RoutedEventArgs e)
        {
          
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                measureTime = !measureTime;
                if(xy)
                {
                    measureTime = false;
                }
                OscilloscopeMouse.zoomSectionIsSelected = measureTime;               
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles the channel-1 voltage measurement. Unlike the time measurement, it is not
        /// blocked in XY mode here.
        /// </summary>
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                meausreVoltCh1 = !meausreVoltCh1;
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles the channel-2 voltage measurement. XY mode does not touch this flag.
        /// </summary>
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
           
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                meausreVoltCh2 = !meausreVoltCh2;
                getSetUp();
            }
        }
    }
}
