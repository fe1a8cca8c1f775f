/*
 * Handles the oscilloscope window's front-panel buttons. Most click handlers first check that
 * neither the scope nor the arbitrary generator is being calibrated. They then update shared
 * fields of the partial Oscilloscope class, such as division indices, trigger source and slope,
 * coupling and display modes. Where needed they raise change flags for both this window and the
 * spectrum analyzer, and finally call getSetUp to apply the new state. The step handlers keep the
 * volt/div and time/div indices inside bounds that depend on Menu mode flags, while other handlers
 * save or print the window as an image, open a file, and write or read a 47-line settings text
 * file whose line order fixes which field each value restores.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.Printing;
using System.Diagnostics;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Steps channel 1 to the next volt/div index. The top reachable index is Length-1, or
        /// Length-4 in either AC-coupled 50 ohm mode.
        /// </summary>
        private void ch1vMore_Click(object sender, RoutedEventArgs e)
        {
            // While either calibration is running the click is ignored entirely, so no index or
            // flag moves; the same guard opens most handlers below.
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                settingHasChangedForLinePlotting = true;
                // The channel 1 change flag is raised for this window and its counterpart for the
                // spectrum analyzer, both before the index is stepped.
                if (ch1VDivIndex < voltPerDivVals.Length)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;
                }
                ch1VDivIndex++;
                // In either AC-coupled 50 ohm mode a step onto index Length-3 is undone. For
                // example, with 20 values, index 16 becomes 17 and is put back to 16, so the index
                // stays at 16.
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (ch1VDivIndex == (voltPerDivVals.Length - 3))
                    {
                        ch1VDivIndex--;
                    }
                }
                // A click at the last index steps past the end of voltPerDivVals and is pulled
                // back here, so the index never leaves the array.
                if (ch1VDivIndex == voltPerDivVals.Length)
                {
                    ch1VDivIndex--;
                }
                // getSetUp applies the new index; it runs even when the clamps left the index
                // unchanged.
                getSetUp();
            }
        }

        /// <summary>
        /// Steps channel 1 to the previous volt/div index. It never goes below index 1, and never
        /// below index 5 in either AC-coupled 50 ohm mode.
        /// </summary>
        private void ch1vLess_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                settingHasChangedForLinePlotting = true;
                if (ch1VDivIndex > 0)
                {
                    ch1SettinghasChanged = true;
                    SpectrumAnalyzer.SAch1SettinghasChanged = true;

                }
                ch1VDivIndex--;
                // Landing on index 4 in those modes is undone: from 5 the index goes to 4 and back
                // to 5.
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (ch1VDivIndex == 4)
                    {
                        ch1VDivIndex++;
                    }
                }
                // From index 1 the decrement gives 0 and this clamp restores 1, so this button
                // cannot reach index 0.
                if (ch1VDivIndex < 1)
                {
                    ch1VDivIndex = 1;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Same limits as channel 1.
        /// </summary>
        private void ch2vMore_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                settingHasChangedForLinePlotting = true;
                // Unlike the clamps below, this test runs before the increment, on the index as it
                // was when clicked.
                if (ch2VDivIndex < voltPerDivVals.Length)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                ch2VDivIndex++;
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (ch2VDivIndex == (voltPerDivVals.Length - 3))
                    {
                        ch2VDivIndex--;
                    }
                }
                if (ch2VDivIndex == voltPerDivVals.Length)
                {
                    ch2VDivIndex--;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Mirror of ch1vLess_Click for channel 2: the floor is index 1, or index 5 in either
        /// AC-coupled 50 ohm mode.
        /// </summary>
        private void ch2vLess_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                settingHasChangedForLinePlotting = true;
                if (ch2VDivIndex > 0)
                {
                    ch2SettinghasChanged = true;
                    SpectrumAnalyzer.SAch2SettinghasChanged = true;
                }
                ch2VDivIndex--;
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (ch2VDivIndex == 4)
                    {
                        ch2VDivIndex++;
                    }
                }
                if (ch2VDivIndex < 1)
                {
                    ch2VDivIndex = 1;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Steps to the previous time/div index. It also clears the zoom flag, the mouse zoom
        /// selection and time measurement, which were set against the old horizontal scale.
        /// </summary>
        private void timeLess_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Flags are raised only if a step is possible; at index 0 the click still clears
                // zoom and measurement.
                if (timeDivIndex > 0)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                }
                zoomIn = false;
                OscilloscopeMouse.zoomSectionIsSelected = false;
                measureTime = false;
                timeDivIndex--;
                if (timeDivIndex < 0)
                {
                    timeDivIndex = 0;
                }
                // n is the lowest index allowed: 3 by default, 2 in the 1 GHz AC mode, and 6 when
                // Menu.sl907 is set.
                int n = 3;
                if (Menu.ACcoupled1GHzVRange50Ohms)
                {
                    n = 2;
                }
                // The sl907 floor applies even in the 500 ps AC mode. For example, index 6 steps
                // to 5 and is put back to 6.
                if (Menu.sl907)
                {
                    n = 6;
                    if (timeDivIndex < n)
                    {
                        timeDivIndex = n;
                    }
                }
                // Only in the 500 ps AC mode without sl907 are indices below n reachable, down to
                // 0. Otherwise, for example, index 3 steps to 2 and is clamped back to 3.
                if (!Menu.ACcoupled500PS50Ohms && timeDivIndex < n)
                {
                    timeDivIndex = n;

                }
                getSetUp();
            }

        }

        /// <summary>
        /// Steps to the next time/div index. Past index 27 it forces plain sampling and turns off
        /// peak detect, envelope, history, averaging and the channel sum and difference.
        /// </summary>
        private void timeMore_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // With the spectrum analyzer on, 27 is the highest index this button reaches. The
                // click only shows a message and changes nothing.
                if ((timeDivIndex == 27) && Menu.spectrum)
                {
                    MessageBox.Show("For slower time/Div, the spectrum analyzer must be turned off.");
                }
                else
                {
                    // Flags are raised only when stepping from an index below Length-8, so steps
                    // starting among the last eight indices apply the setup without raising them.
                    if (timeDivIndex < (timeDivVals.Length - 8))
                    {
                        triggerOrTiminghasChanged = true;
                        SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                    }
                    zoomIn = false;
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    measureTime = false;
                    timeDivIndex++;
                    // A click at Length-1 is pulled back, so the last entry of timeDivVals is the
                    // maximum.
                    if (timeDivIndex > (timeDivVals.Length - 1))
                    {
                        timeDivIndex--;
                    }
                    // For example, from 27 with the spectrum analyzer off the index becomes 28, so
                    // sampling is forced and the other acquisition modes are cleared.
                    if (timeDivIndex > 27)
                    {
                        sampling = true;
                        pk_detect = false;
                        envelope = false;
                        history = false;
                        average = false;
                        ch1PlusCh2 = false;
                        ch1MinusCh2 = false;
                        // External trigger (trigIndex 0) is replaced by channel 1 if it is on,
                        // else channel 2. Those helpers call getSetUp themselves, so the setup is
                        // applied twice on this path.
                        if (trigIndex == 0)
                        {
                            if (ch1On)
                            {
                                getCh1Trigger();
                            }
                            else
                            {
                                getCh2Trigger();
                            }
                        }
                    }
                    getSetUp();
                }
            }
        }

        /// <summary>
        /// Selects channel 1 as trigger source, trigIndex 1. Flags are raised only when the source
        /// actually changes, so a repeated click just reapplies the setup.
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
        /// Selects channel 2 as trigger source, trigIndex 2, with the same change-only flag rule.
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
        /// Selects the external trigger, trigIndex 0. timeMore_Click moves away from this value
        /// once past index 27.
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
        /// External trigger is refused with a message while SignalGenerator.hardwareBasedTiming is
        /// false. The calibration guard lives inside getExternalTrigger, so the message can appear
        /// even during calibration.
        /// </summary>
        private void ExTrigger_Click(object sender, RoutedEventArgs e)
        {
            if (!SignalGenerator.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only available " +
                " for a timing of less than 200 ms/div.");
            }
            else
            {
                getExternalTrigger();
            }
        }

        /// <summary>
        /// Selects trigIndex 3 for the alt trigger button, with the same change-only flag rule.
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
        /// Switches to falling-edge triggering. Flags are raised only when risingTrig was true, so
        /// a click while already falling just reapplies the setup.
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
        /// Switches to rising-edge triggering, raising flags only on a real change from falling.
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

        /// <summary>
        /// Toggles channel 1 display and raises its change flags on every click, whether turning it
        /// on or off.
        /// </summary>
        private void ch1_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1SettinghasChanged = true;
                SpectrumAnalyzer.SAch1SettinghasChanged = true;
                ch1On = !ch1On;
                // The line-plotting flag is raised only when this click leaves channel 1 as the
                // sole active channel.
                if (!ch2On && ch1On)
                {
                    settingHasChangedForLinePlotting = true;
                }
                // Turning the channel on resets its coupling to index 0, the value the DC button
                // sets.
                if (ch1On)
                {
                    acDcIndexCh1 = 0;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Mirror of ch1_Click for channel 2: flags on every click, line-plotting flag when channel
        /// 2 becomes the only one on, and coupling reset to 0 on turning on.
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
                    settingHasChangedForLinePlotting = true;
                }
                if (ch2On)
                {
                    acDcIndexCh2 = 0;
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Coupling for channel 1 is an index: 0 from this DC button, 1 from GND and 2 from AC. DC
        /// is refused in either AC-coupled 50 ohm mode, so there this button leaves the coupling as
        /// it is.
        /// </summary>
        private void dcCh1_Click(object sender, RoutedEventArgs e)
        {
            if (!Menu.ACcoupled500PS50Ohms && !Menu.ACcoupled1GHzVRange50Ohms && !scopeIsbeingcalibrated
                && !ArbitraryGenerator.arbgenIsbeingcalibrated)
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

        /// <summary>
        /// Sets channel 1 coupling to index 1, raising flags only if it was different.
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
        /// Sets channel 1 coupling to index 2, raising flags only if it was different.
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
        /// Same DC rule as channel 1: refused in either AC-coupled 50 ohm mode or during
        /// calibration.
        /// </summary>
        private void dcCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!Menu.ACcoupled500PS50Ohms && !Menu.ACcoupled1GHzVRange50Ohms && !scopeIsbeingcalibrated &&
                !ArbitraryGenerator.arbgenIsbeingcalibrated)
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

        /// <summary>
        /// Sets channel 2 coupling to index 1, raising flags only on a real change.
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
        /// Sets channel 2 coupling to index 2, raising flags only on a real change.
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

        /// <summary>
        /// Toggles the stop flag and reapplies the setup; a second click restores the previous
        /// value.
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
        /// Delegates to reset only when no calibration is running.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }
        }
        /// <summary>
        /// Restores default trace and grid colours and the menu's screen brush. The brush is
        /// assigned to borderScreen directly, and getColors runs last so it sees the new colour
        /// fields.
        /// </summary>
        private void resetColors()
        {
            ch1C = Colors.Yellow;
            ch2C = Colors.SkyBlue;
            screenBrush = Menu.screenColorBrush;
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;
            getColors();
        }

        /// <summary>
        /// Toggles channel 1 inversion, raising its change flags on every click since the state
        /// always changes.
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
        /// Toggles the channel sum, allowed only with hardware-based timing. The refusal message is
        /// shown before the calibration check, so it can appear during calibration. No change flags
        /// are raised here.
        /// </summary>
        private void Ch1PlusCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!SignalGenerator.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only available " +
               " for a timing of less than 200 ms/div.");
            }
            else
            {
                if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    ch1PlusCh2 = !ch1PlusCh2;
                    getSetUp();
                }
            }
        }

        /// <summary>
        /// Toggles channel 2 inversion with flags raised on every click; the flags are set before
        /// the toggle, unlike invertCh1_Click, which makes no difference to the result.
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
        /// Toggles the channel difference under the same hardware-timing rule as Ch1PlusCh2_Click;
        /// the two toggles are independent of each other.
        /// </summary>
        private void Ch1MinusCh2_Click(object sender, RoutedEventArgs e)
        {
            if (!SignalGenerator.hardwareBasedTiming)
            {
                MessageBox.Show("This feature is only available " +
                " for a timing of less than 200 ms/div.");
            }
            else
            {
                if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    ch1MinusCh2 = !ch1MinusCh2;
                    getSetUp();
                }
            }
        }

        /// <summary>
        /// Toggles XY mode, which is forced back off while the scope measurement window is added.
        /// Leaving XY sets yt, while entering it clears time and channel 1 voltage measurement.
        /// </summary>
        private void XY_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                xy = !xy;
                if (scopeMeasureWindowIsAdded)
                {
                    xy = false;
                }
                if (!xy)
                {
                    yt = true;
                }
                if (xy)
                {
                    measureTime = false;
                    meausreVoltCh1 = false;
                }
                getSetUp();
                // Grid lines are redrawn after getSetUp, on every click, including when XY was
                // forced off.
                getGridLines();
            }
        }
        
        /// <summary>
        /// Saves a picture of the whole window. hideMenus runs before the calibration check, so
        /// menus close even when the save is refused.
        /// </summary>
        private void save_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)

            {
                try
                {
                    SaveFileDialog openFileDlg = new SaveFileDialog();
                    // The dialog starts in a subfolder of the user's Documents folder; the open
                    // and settings dialogs below use the same start folder.
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    openFileDlg.FileName = "ScopePlot";
                    openFileDlg.DefaultExt = ".bmp";
                    openFileDlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    Nullable<bool> result = openFileDlg.ShowDialog();
                    // ShowDialog returns false on cancel, so nothing is rendered or written then.
                    if ((bool)result)
                    {
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;
                        // The bitmap has the window's actual size at 96 DPI, so one
                        // device-independent unit becomes one pixel. Fractional sizes are
                        // truncated by the int casts.
                        RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96, 96,
                                                    PixelFormats.Pbgra32);
                        rtb.Render(this);
                        string filename = openFileDlg.FileName;
                        string fileExtension = System.IO.Path.GetExtension(openFileDlg.FileName).ToLower();
                        BitmapEncoder encoder;
                        // The encoder is chosen from the file's extension in lower case. Any other
                        // extension returns without writing a file.
                        if (fileExtension == ".bmp")
                            encoder = new BmpBitmapEncoder();
                        else if (fileExtension == ".gif")
                            encoder = new GifBitmapEncoder();
                        else if (fileExtension == ".png")
                            encoder = new PngBitmapEncoder();
                        else if (fileExtension == ".jpg")
                            encoder = new JpegBitmapEncoder();
                        else return;
                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                        // File.Create replaces an existing file, and the using block closes the
                        // stream even if encoding throws. Any exception is shown in a message box
                        // titled with the window title.
                        using (Stream stm = File.Create(filename))
                        {
                            encoder.Save(stm);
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
        /// Lets the user pick a file and hands it to the shell, which opens it in the program
        /// registered for its type. UseShellExecute must be true for that, since it defaults to
        /// false on .NET Core and later.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    openFileDlg.FileName = "ScopePlot";
                    openFileDlg.DefaultExt = ".bmp";
                    openFileDlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    Nullable<bool> result = openFileDlg.ShowDialog();
                    if ((bool)result)
                    {
                        string filename = openFileDlg.FileName;
                        Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }
       
        /// <summary>
        /// Reads a settings file written by SaveSetting_Click back into the fields. Line k of the
        /// file restores the field fed from buffer[k], so the two methods must keep the same order
        /// and count.
        /// </summary>
        private void RecallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    openFileDlg.Filter = "(*.txt)|*.txt";
                    openFileDlg.DefaultExt = ".txt";
                    Nullable<bool> result = openFileDlg.ShowDialog();
                    if ((bool)result)
                    {
                        string filename = openFileDlg.FileName;
                        // Only 47 lines fit: a longer file throws IndexOutOfRangeException in this
                        // loop, which the catch reports, before any field is touched. A shorter
                        // file leaves null entries, where Convert.ToInt16 and Convert.ToBoolean
                        // give 0 and false, while double.Parse throws after earlier fields were
                        // already assigned.
                        string[] buffer = new string[47];
                        int j = 0;
                        foreach (string line in System.IO.File.ReadAllLines(filename))
                        {
                            buffer[j] = line;
                            j = j + 1;
                        }
                        // loadSettings is raised before any value is applied and is not cleared in
                        // this method.
                        loadSettings = true;
                        ch1VDivIndex = Convert.ToInt16(buffer[0]);
                        ch2VDivIndex = Convert.ToInt16(buffer[1]);
                        timeDivIndex = Convert.ToInt16(buffer[2]);
                        trigIndex = Convert.ToInt16(buffer[3]);
                        risingTrig = Convert.ToBoolean(buffer[4]);
                        acDcIndexCh1 = Convert.ToInt16(buffer[5]);
                        acDcIndexCh2 = Convert.ToInt16(buffer[6]);
                        ch1On = Convert.ToBoolean(buffer[7]);
                        ch2On = Convert.ToBoolean(buffer[8]);
                        stop = Convert.ToBoolean(buffer[9]);
                        history = Convert.ToBoolean(buffer[10]);
                        invCh1 = Convert.ToBoolean(buffer[11]);
                        invCh2 = Convert.ToBoolean(buffer[12]);
                        ch1MinusCh2 = Convert.ToBoolean(buffer[13]);
                        ch1PlusCh2 = Convert.ToBoolean(buffer[14]);
                        xy = Convert.ToBoolean(buffer[15]);
                        // double.Parse reads with the current culture, as Convert.ToString wrote
                        // with it, so a file reads back correctly only under the same decimal
                        // separator.
                        ch1PositionAdustValue = double.Parse(buffer[16]);
                        ch2PositionAdustValue = double.Parse(buffer[17]);
                        scopeBandwidth = Convert.ToInt16(buffer[18]);
                        bandwidthLimit = Convert.ToBoolean(buffer[19]);
                        sampling = Convert.ToBoolean(buffer[20]);
                        pk_detect = Convert.ToBoolean(buffer[21]);
                        envelope = Convert.ToBoolean(buffer[22]);
                        average = Convert.ToBoolean(buffer[23]);
                        numberOfSamples = Convert.ToInt16(buffer[24]);
                        autoTrigger = Convert.ToBoolean(buffer[25]);
                        normalTrigger = Convert.ToBoolean(buffer[26]);
                        singleTrigger = Convert.ToBoolean(buffer[27]);
                        triggerPointShift = Convert.ToInt16(buffer[28]);
                        meausreVoltCh1 = Convert.ToBoolean(buffer[29]);
                        meausreVoltCh2 = Convert.ToBoolean(buffer[30]);
                        measureTime = Convert.ToBoolean(buffer[31]);
                        ch1ProbeSetting = double.Parse(buffer[32]);
                        ch2ProbeSetting = double.Parse(buffer[33]);
                        ch1Order = Convert.ToBoolean(buffer[34]);
                        fineGridIsOn = Convert.ToBoolean(buffer[35]);
                        ch1C = ColorConverter.getColor(buffer[36]);
                        ch2C = ColorConverter.getColor(buffer[37]);
                        GColor = ColorConverter.getColor(buffer[38]);
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(buffer[39]);
                        // Stored positions are size-independent and are scaled by the current
                        // resizing factors, then truncated. For example, a saved trigger position
                        // of 200 in a window whose decimation factor is 2 becomes 400.
                        OscilloscopeMouse.triggerPosition =(int)( decimationFactorDueToWindowResizing * Convert.ToDouble(buffer[40]));
                        OscilloscopeMouse.ch1DCPosition = (int)(amplitudeFactorDueToWindowResizing * Convert.ToDouble(buffer[41]));
                        OscilloscopeMouse.ch2DCPosition = (int)(amplitudeFactorDueToWindowResizing * Convert.ToDouble(buffer[42]));
                        // The saved trigger level goes to loadedTrigLevel, although
                        // SaveSetting_Click read it from OscilloscopeMouse.triggerLevelPosition.
                        loadedTrigLevel = (int)(amplitudeFactorDueToWindowResizing * Convert.ToDouble(buffer[43]));
                        yt = Convert.ToBoolean(buffer[44]);
                        ch1VoltageProbe = Convert.ToBoolean(buffer[45]);
                        ch2VoltageProbe = Convert.ToBoolean(buffer[46]);
                        
                        // The brush has to be reassigned to the border, because setting
                        // screenBrush alone does not repaint it. The grid is redrawn because xy
                        // and fineGridIsOn may have changed; the labels take the recalled channel
                        // colours, as the colour picker does.
                        borderScreen.Background = screenBrush;
                        getGridLines();
                        getColors();
                        getSetUp();

                    }
                    // This flag is raised even when the dialog is cancelled, as it sits outside
                    // the result check.
                    settingHasChangedForLinePlotting = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Writes the current settings as 47 text lines, one value per line, in the order
        /// RecallSetting_Click reads them back.
        /// </summary>
        private void SaveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.SaveFileDialog openFileDlg = new Microsoft.Win32.SaveFileDialog();
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    openFileDlg.Filter = "(*.txt)|*.txt";
                    openFileDlg.FileName = "ScopeSettings.txt";
                    openFileDlg.DefaultExt = ".txt";
                    Nullable<bool> result = openFileDlg.ShowDialog();
                    if ((bool)result)
                    {
                        string[] buffer=new string[47];
                        string filename = openFileDlg.FileName;
                        buffer[0] = Convert.ToString(ch1VDivIndex);
                        buffer[1] = Convert.ToString(ch2VDivIndex);
                        buffer[2] = Convert.ToString(timeDivIndex);
                        buffer[3] = Convert.ToString(trigIndex);
                        buffer[4] = Convert.ToString(risingTrig);
                        buffer[5] = Convert.ToString(acDcIndexCh1);
                        buffer[6] = Convert.ToString(acDcIndexCh2);
                        buffer[7] = Convert.ToString(ch1On);
                        buffer[8] = Convert.ToString(ch2On);
                        buffer[9] = Convert.ToString(stop);
                        buffer[10]= Convert.ToString(history);
                        buffer[11]= Convert.ToString(invCh1);
                        buffer[12]= Convert.ToString(invCh2);
                        buffer[13]= Convert.ToString(ch1MinusCh2);
                        buffer[14]= Convert.ToString(ch1PlusCh2);
                        buffer[15]= Convert.ToString(xy);
                        buffer[16]= Convert.ToString(ch1PositionAdustValue);
                        buffer[17]= Convert.ToString(ch2PositionAdustValue);
                        buffer[18]= Convert.ToString(scopeBandwidth);
                        buffer[19] = Convert.ToString(bandwidthLimit);
                        buffer[20]= Convert.ToString(sampling);
                        buffer[21]= Convert.ToString(pk_detect);
                        buffer[22]= Convert.ToString(envelope);
                        buffer[23]= Convert.ToString(average);
                        buffer[24]= Convert.ToString(numberOfSamples);
                        buffer[25]= Convert.ToString(autoTrigger);
                        buffer[26]= Convert.ToString(normalTrigger);
                        buffer[27]= Convert.ToString(singleTrigger);
                        buffer[28]= Convert.ToString(triggerPointShift);
                        buffer[29]= Convert.ToString(meausreVoltCh1);
                        buffer[30]= Convert.ToString(meausreVoltCh2);
                        buffer[31]= Convert.ToString(measureTime);
                        buffer[32]= Convert.ToString(ch1ProbeSetting);
                        buffer[33]= Convert.ToString(ch2ProbeSetting);
                        buffer[34]= Convert.ToString(ch1Order);
                        buffer[35]= Convert.ToString(fineGridIsOn);
                        // Colours are written by Color.ToString in hex form, for example #FFFFFF00
                        // for yellow. The brush is written as its colour string, which
                        // BrushConverter parses on recall.
                        buffer[36]= Convert.ToString(ch1C);
                        buffer[37]= Convert.ToString(ch2C);
                        buffer[38]= Convert.ToString(GColor);
                        buffer[39]= Convert.ToString(screenBrush);
                        // Positions are divided by the resizing factors so the file holds
                        // size-independent values. For example, a trigger position of 300 at a
                        // decimation factor of 1.5 is saved as 200.
                        buffer[40] = Convert.ToString(OscilloscopeMouse.triggerPosition/ decimationFactorDueToWindowResizing);
                        buffer[41] = Convert.ToString(OscilloscopeMouse.ch1DCPosition / amplitudeFactorDueToWindowResizing);
                        buffer[42] = Convert.ToString(OscilloscopeMouse.ch2DCPosition / amplitudeFactorDueToWindowResizing);
                        buffer[43] = Convert.ToString(OscilloscopeMouse.triggerLevelPosition / amplitudeFactorDueToWindowResizing);
                        buffer[44] = Convert.ToString(yt);
                        buffer[45] = Convert.ToString(ch1VoltageProbe);
                        buffer[46] = Convert.ToString(ch2VoltageProbe);
                        // WriteAllLines replaces any existing file at the chosen path.
                        System.IO.File.WriteAllLines(filename, buffer);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, this.Title);
                }
            }

        }

        /// <summary>
        /// Prints a snapshot of the window. It renders the window to a bitmap at its own size, then
        /// draws that into a rectangle as wide as the printer's imageable area and 56/99 of its
        /// height, stretching it to that box whatever the window's aspect ratio.
        /// </summary>
        protected void print_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    PrintDialog printDlg = new PrintDialog();
                    // ShowDialog returns a nullable bool; cancel gives false and skips printing.
                    if ((bool)printDlg.ShowDialog() == true)
                    {
                        PrintCapabilities capabilities =
                                  printDlg.PrintQueue.GetPrintCapabilities(printDlg.PrintTicket);
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth /
                                        this.ActualWidth, capabilities.PageImageableArea.ExtentHeight /
                                        this.ActualHeight);
                        Size size = new Size(capabilities.PageImageableArea.ExtentWidth,
                              capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                        RenderTargetBitmap rtb = new RenderTargetBitmap(
                            (int)this.ActualWidth,
                            (int)this.ActualHeight,
                            96,
                            96,
                            PixelFormats.Pbgra32);
                        rtb.Render(this);
                        DrawingVisual dv = new DrawingVisual();
                        DrawingContext dc = dv.RenderOpen();
                        dc.DrawImage(rtb, new Rect(size));
                        dc.Close();
                        printDlg.PrintVisual(dv, "ScopePlot ");
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the capability query, rendering or printing are reported in a
                    // message box titled with the window title.
                    MessageBox.Show(ex.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Opens the online manual with the shell's default handler for its address. Any failure,
        /// such as having no handler, is ignored without a message.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.scope-vendor.example/manuals/Oscilloscope%20Manual.pdf") { UseShellExecute = true });
                }
                catch { }
            }
        }


        /// <summary>
        /// Toggles time measurement, forced off in XY mode. zoomSectionIsSelected copies the
        /// result, so it is true only while measuring.
        /// </summary>
        private void measureTimeBotton_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                measureTime = !measureTime;
                if (xy)
                {
                    measureTime = false;
                }
                OscilloscopeMouse.zoomSectionIsSelected = measureTime;
                getSetUp();
            }
        }

        /// <summary>
        /// Toggles voltage measurement for channel 1. XY mode does not block it here, though
        /// XY_Click clears it when XY is entered.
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
        /// Toggles voltage measurement for channel 2. Unlike channel 1, XY_Click does not clear
        /// this one.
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
