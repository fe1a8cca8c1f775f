/*
 * Handles the main window's size and the scope's front-panel controls: resizing, closing and
 * dragging, the signal-editor menu, the external trigger, auto-save setup, channel coupling, volts
 * per division, probe factors and the sample clock. resize() grows or shrinks each child control
 * by the change in window size since the last call, so it depends on previousWindowWidth/Height
 * and the shortage fields kept between calls. Every scope button edits static fields on
 * Oscilloscope and then calls getScopeSetup(). That method turns those fields into labels, button
 * colours and USB register writes. getClockSetup() and getSampleRate() push a new clock rate to
 * USBDevice and SignalGenerator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
namespace DorroVex {
    public partial class MSO : Window {
        //Window menu------------------------------------------------------
        #region windowResizingResetting

        #region resize
        private void resize() {

            try {

                // The window is held to at least 390 x 300 before any deltas are taken, so a
                // smaller size is measured as if it were the minimum.
                if (this.Width < 390) {
                    this.Width = 390;
                }
                if (this.Height < 300) {
                    this.Height = 300;
                }

                //------------------------------------------------------------------------------------->
                double widthInc = (this.Width - previousWindowWidth);
                // The deltas come from the size saved at the end of the last successful call, not
                // from the controls' own sizes, so each child keeps its offset from the window
                // edge.
                double heightInc = (this.Height - previousWindowHeight);

                //Height of mainGrid and its parts
                double mainGridHeight = mainGrid.Height + heightInc + mainGridHeightShoratge;
                // A negative result is clamped to 0, and the overshoot is kept in
                // mainGridHeightShoratge so later growth pays it back first. Example: height 50,
                // heightInc -80, shortage 0 gives -30, so height becomes 0 and shortage -30. A
                // following heightInc of +50 gives 0 + 50 - 30 = 20.
                if (mainGridHeight < 0) {
                    mainGridHeightShoratge = mainGridHeight;
                    mainGridHeight = 0;
                } else {
                    mainGridHeightShoratge = 0;
                }
                mainGrid.Height = mainGridHeight;

                //Width of mainGrid and its parts
                double mainGridWidth = (mainGrid.Width + widthInc);
                // Width is clamped at 0 with no shortage kept, so an overshoot here is forgotten,
                // unlike the height and the label width.
                if (mainGridWidth < 0) {
                    mainGridWidth = 0;
                }
                mainGrid.Width = mainGridWidth;
                borderTitleBar.Width = borderTitleBar.Width + widthInc;

                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + widthInc;

                //-------------------------------------------------------------------------------------> 
                //labelWidth changes (Gets adjusted to be smaller than the screen width)
                double labelWidth = labelTime.Width + widthInc + labelWidthShortage;
                // Works the same way as the mainGrid height: labelWidthShortage stores how far the
                // width went below zero, and later increases repay it before labelTime grows
                // again.
                if (labelWidth < 0) {
                    labelWidthShortage = labelWidth;
                    labelWidth = 0;
                } else {
                    labelWidthShortage = 0;
                }
                labelTime.Width = labelWidth;

                borderLabel.Width = borderLabel.Width + widthInc;



            borderScreen.Width = borderScreen.Width + widthInc;
            borderScreen.Height = borderScreen.Height + heightInc;

            plotterGrid.Width = plotterGrid.Width + widthInc;
            plotterGrid.Height = plotterGrid.Height + heightInc;

            // The int cast truncates the window size. The value is then forced to at least 1 and
            // rounded up to an even number, so a width of 391.6 becomes 391 and then 392.
            MSOScreenHeight = (int)this.Height;
            MSOScreenWidth = (int)this.Width;

            //Resizing screen parameters

            if (MSOScreenHeight < 1){
                MSOScreenHeight = 1;
            }
            if (MSOScreenWidth < 1) {
                MSOScreenWidth = 1;
            }
            if (MSOScreenHeight % 2 == 1) {
                MSOScreenHeight += 1;
            }
            if (MSOScreenWidth % 2 == 1) {
                MSOScreenWidth += 1;
            }
 
            stackPanelListBoxes.Height = stackPanelListBoxes.Height + heightInc;
            // Every list box and the rename box copy the stack panel's new height, so the columns
            // stay level even if one had drifted.
            listBoxChannelNames.Height = stackPanelListBoxes.Height;
            textBoxRename.Height = listBoxChannelNames.Height;
            listBoxChannels.Height = listBoxChannelNames.Height;
            listBoxValueAtRef.Height = listBoxChannelNames.Height;
            listBoxValueAtT1.Height = listBoxChannelNames.Height;
            listBoxValueAtT2.Height = listBoxChannelNames.Height;
            listBoxValueAtTrigger.Height = listBoxChannelNames.Height;
            listBoxChannelStatus.Height = listBoxChannelNames.Height;
            listBoxChannelTriggerPatternA.Height = listBoxChannelNames.Height;
            listBoxChannelTriggerPatternEdgeA.Height = listBoxChannelNames.Height;
            MSOPlotter.plotterHeight += heightInc;
            borderListBoxes.Height = borderListBoxes.Height + heightInc;

           listBoxAtTheRight.Height = listBoxAtTheRight.Height + heightInc;
                //Changing the window and text parameters
                adjustDimensions();
                // These are stored only at the end, so an exception anywhere above leaves them
                // unchanged, and the next call measures its change from the older size.
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
            } catch {
            }
        }
        #endregion

        #region hideMenus
        private void hideMenus() {
        }
        #endregion
        #region Close
        private void buttonXout_Click(object sender, RoutedEventArgs e) {
            this.Close();

        }
        #endregion
        #region dragWindow
        /// <summary>
        /// DragMove throws InvalidOperationException unless the left button is down, so the move is
        /// started only while it is pressed.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        #endregion
        ~MSO() {
            GC.Collect();
            samplingClockActive = false;
        }
        #endregion
    
#region scope
#region editor channel options
private void buttomSignalEditor_Click(object sender, RoutedEventArgs e) {
// The menu is shown here and hidden again by hideEditorchOptionMenu when the mouse leaves it.
EditorchOptionMenu.Visibility = System.Windows.Visibility.Visible;

}
private void EditorchOptionMenu_MouseLeave(object sender, MouseEventArgs e) {
hideEditorchOptionMenu();
}
private void EditorchOptionMenu_MouseEnter(object sender, MouseEventArgs e) {
}
private void hideEditorchOptionMenu() {
EditorchOptionMenu.Visibility = System.Windows.Visibility.Hidden;
}
#endregion
#region trigger
private void buttonExternalTrigger_Click(object sender, RoutedEventArgs e) {
// Sets normal trigger mode with trigger index 0 and calls getSetUp before the register bits are
// written.
Oscilloscope.trigIndex = 0;
normal = true;
single = false;
auto = false;
getSetUp();
// All four flags are true. The calls below therefore write true, true, true and, because v4 is
// negated, false, and setScope is called after the last write.
bool v1 = true || true;
bool v2 = true;
bool v3 = true;
bool v4 = true;


USBDevice.getThirdWordByteLSB(2, v1);
USBDevice.getFirstWordByteLSB(3, v2);
USBDevice.getFirstWordByteLSB(4, v3);
USBDevice.getThirdWordByteLSB(3, !v4);
USBDevice.setScope();
}
#endregion
#region MSOAutoSave
private void buttonAutoSave_Click(object sender, RoutedEventArgs e) {

// Any exception from the dialog, the folder creation or the length parsing is swallowed, and no
// error is shown.
try {
getAutoSaveInfo();
} catch {
}
}
/// <summary>
/// Asks for a target file in Documents\PriveLia, which is created if it is missing. The chosen
/// extension selects text, binary or MATLAB output.
/// </summary>
private void getAutoSaveInfo() {

// The notice appears only while letTheUserKnowAboutSave is set, and it is cleared right after the
// first showing.
if (letTheUserKnowAboutSave) {
MessageBox.Show("Please note that the data must be saved in the PriveLia folder(Documents). Be aware that there is a timing gap between data sets. Therefore, a host-PC time stamp will be included in the file name.");
letTheUserKnowAboutSave = false;
}
SaveFileDialog saveAutoSaveFileDialog = new SaveFileDialog();
// SpecialFolder.Personal is the user's Documents folder, so directoryPath is a fixed subfolder of
// it, ending in a backslash.
string documentsDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
directoryPath = documentsDir + "\\PriveLia\\";

if (!System.IO.Directory.Exists(directoryPath)) {
System.IO.Directory.CreateDirectory(directoryPath);
}



saveAutoSaveFileDialog.InitialDirectory = directoryPath;
string header = "PriveLia_MSO_Data";
// The three filter entries match the three extensions tested after the dialog closes.
saveAutoSaveFileDialog.Filter = " .txt|*.txt|.bin|*.bin|.m|*.m";

// The proposed name looks like [yyyy_MMdd_hhmmss_fff]_PriveLia_MSO_Data. Note that "hh" is the
// 12-hour clock, so morning and evening times share hour digits.
string dataTime = System.DateTime.Now.ToString("yyyy") + "_" + System.DateTime.Now.ToString("MM")
+ System.DateTime.Now.ToString("dd") + "_"
+ System.DateTime.Now.ToString("hh")
+ System.DateTime.Now.ToString("mm")
+ System.DateTime.Now.ToString("ss") + "_"
+ System.DateTime.Now.ToString("fff");

// The brackets are part of the stamp, and that exact string is stripped from the chosen name
// later.
dataTime =  "[" + dataTime + "]";

string fileName = dataTime + "_" + header;
saveAutoSaveFileDialog.FileName = fileName;
saveAutoSaveFileDialog.DefaultExt = ".txt";
// All three format flags are cleared before the dialog opens, so a cancelled dialog leaves none of
// them set.
saveBinary = false;
saveText = false;
saveMatlab = false;
bool? result = saveAutoSaveFileDialog.ShowDialog();
if (result == true) {
string fileExtension = System.IO.Path.GetExtension(saveAutoSaveFileDialog.FileName);
// The folder prefix and the time stamp are removed to leave the name's tail. For example, a file
// named stamp + "_" + header + ".txt" in that folder leaves "_" + header + ".txt". If the user
// picked another folder or edited the stamp, Replace finds nothing and that part stays.
autoSaveFilePostfix = saveAutoSaveFileDialog.FileName.Replace(directoryPath, "");

autoSaveFilePostfix = autoSaveFilePostfix.Replace(dataTime, "");


// The comparison is case-sensitive, so an extension typed as ".TXT" sets none of the three flags.
if (fileExtension == ".txt") {
saveText = true;
}
if (fileExtension == ".bin") {
saveBinary = true;
}
if (fileExtension == ".m") {
saveMatlab = true;
}
// The data-set count is read only after a file was chosen.
getTheLengthOfTheDataSetsTobeSaved();
}
}
private void getTheLengthOfTheDataSetsTobeSaved(){
try{
// Convert.ToInt32 throws on an empty or non-numeric entry or on overflow. The catch then shows the
// same message as the range check and restores the previous count.
int AutoSaveNumberOfDataSetsToBeSaved = Convert.ToInt32(textBoxDataLengthAutoSave.Text);
// Only a count of 1 or more arms the saving flags. Zero or a negative number leaves them unchanged
// and puts the old count back in the text box.
if (AutoSaveNumberOfDataSetsToBeSaved >= 1) {
autoSaveNumberOfDataSetsToBeSaved = AutoSaveNumberOfDataSetsToBeSaved;
autoSavingMSOInProgress = true;
startSavingMSOData = true;
dataMSOSavingCanBeDoneNow = false;

} else{
MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved);
}
}catch{
MessageBox.Show(textBoxDataLengthAutoSave.Text + " is not a valid entry. Data Length is kept at " + Convert.ToString(autoSaveNumberOfDataSetsToBeSaved));
textBoxDataLengthAutoSave.Text = Convert.ToString(autoSaveNumberOfDataSetsToBeSaved); }
}

private void buttonAutoSaveCancel_Click(object sender, RoutedEventArgs e){
resetSavingConditions();
}
#endregion
#region ScopeControl
#region AC/DC
private void buttonCh1AC_Click(object sender, RoutedEventArgs e) {
// Every coupling, range and probe-menu button does nothing while either the scope or the arbitrary
// generator is being calibrated.
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
// The change flags are raised only when the coupling really changes. getScopeSetup still runs on a
// repeated click, so the registers are rewritten anyway.
if (Oscilloscope.acDcIndexCh1 != 2) {
Oscilloscope.ch1SettinghasChanged = true;
SpectrumAnalyzer.SAch1SettinghasChanged = true;
}
Oscilloscope.acDcIndexCh1 = 2;
getScopeSetup();
}
}
private void buttonCh1DC_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
if (Oscilloscope.acDcIndexCh1 != 0) {
Oscilloscope.ch1SettinghasChanged = true;
SpectrumAnalyzer.SAch1SettinghasChanged = true;
}
Oscilloscope.acDcIndexCh1 = 0;
getScopeSetup();
}
}
private void buttonCh1Probe_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && Oscilloscope.ch1On) {
// The popup is removed before it is added again. This avoids adding an element that is already a
// child, and it puts the popup last so it draws on top.
mainGrid.Children.Remove(probeOptions);
mainGrid.Children.Add(probeOptions);
probeOptions.Visibility = System.Windows.Visibility.Visible;
probeOptions.Margin = new Thickness(148, 28, 0, 0);
// Tells the probe-factor handlers below which channel the next choice applies to.
ch1ProbeIsSelected = true;


}
}
private void buttonCh1VoltageLess_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
// The flag is raised when the index is above 0, but the floor is 1. From index 1 the flag is still
// set, the index drops to 0 and is then put back to 1.
if (Oscilloscope.ch1VDivIndex > 0) {
Oscilloscope.ch1SettinghasChanged = true;
SpectrumAnalyzer.SAch1SettinghasChanged = true;
}
Oscilloscope.ch1VDivIndex--;
if (Oscilloscope.ch1VDivIndex < 1) {
Oscilloscope.ch1VDivIndex = 1;
}
getScopeSetup();

}
}
private void buttonCh1VoltageMore_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {

// For any valid index this test is true, so the flag is always set. The index is capped at Length
// - 1: with 12 entries, 11 goes to 12 and back to 11.
if (Oscilloscope.ch1VDivIndex < Oscilloscope.voltPerDivVals.Length) {
Oscilloscope.ch1SettinghasChanged = true;
SpectrumAnalyzer.SAch1SettinghasChanged = true;
}
Oscilloscope.ch1VDivIndex++;
if (Oscilloscope.ch1VDivIndex == Oscilloscope.voltPerDivVals.Length) {
Oscilloscope.ch1VDivIndex--;
}
getScopeSetup();

}
}
private void buttonCh2_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
Oscilloscope.ch2SettinghasChanged = true;
SpectrumAnalyzer.SAch2SettinghasChanged = true;
// Turning channel 2 on always resets it to DC coupling. Turning it off keeps its coupling.
Oscilloscope.ch2On = !Oscilloscope.ch2On;
if (Oscilloscope.ch2On) {
Oscilloscope.acDcIndexCh2 = 0;
}
getScopeSetup();
}
}
private void buttonCh2AC_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
if (Oscilloscope.acDcIndexCh2 != 2) {
Oscilloscope.ch2SettinghasChanged = true;
SpectrumAnalyzer.SAch2SettinghasChanged = true;
}
Oscilloscope.acDcIndexCh2 = 2;
getScopeSetup();
}
}
private void buttonCh2DC_Click(object sender, RoutedEventArgs e) {
// In either of the two Menu AC-coupled 50-ohm modes, channel 2 cannot be set to DC.
if (!Menu.ACcoupled500PS50Ohms && !Menu.ACcoupled1GHzVRange50Ohms && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
if (Oscilloscope.acDcIndexCh2 != 0) {
Oscilloscope.ch2SettinghasChanged = true;
SpectrumAnalyzer.SAch2SettinghasChanged = true;
}
Oscilloscope.acDcIndexCh2 = 0;
getScopeSetup();
}
}
#endregion
#region voltageMangement
private void buttonCh2Probe_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && Oscilloscope.ch2On) {
mainGrid.Children.Remove(probeOptions);
mainGrid.Children.Add(probeOptions);
probeOptions.Visibility = System.Windows.Visibility.Visible;
probeOptions.Margin = new Thickness(182, 50, 0, 0);
ch1ProbeIsSelected = false;
}
}
private void buttonCh2VoltageLess_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
if (Oscilloscope.ch2VDivIndex > 0) {
Oscilloscope.ch2SettinghasChanged = true;
SpectrumAnalyzer.SAch2SettinghasChanged = true;
}
Oscilloscope.ch2VDivIndex--;
// In those AC-coupled modes index 4 is skipped going down, so the real floor is 5: from 5 the
// index drops to 4 and is bumped back to 5.
if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms) {
if (Oscilloscope.ch2VDivIndex == 4) {
Oscilloscope.ch2VDivIndex += 1;
}
}
if (Oscilloscope.ch2VDivIndex < 1) {
Oscilloscope.ch2VDivIndex = 1;
}
getScopeSetup();
}
}
private void buttonCh2VoltageMore_Click(object sender, RoutedEventArgs e) {
if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
if (Oscilloscope.ch2VDivIndex < Oscilloscope.voltPerDivVals.Length) {
Oscilloscope.ch2SettinghasChanged = true;
SpectrumAnalyzer.SAch2SettinghasChanged = true;
}
Oscilloscope.ch2VDivIndex++;
if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms) {
// In those modes the ceiling becomes Length - 4. With 12 entries, 8 goes to 9, which equals Length
// - 3, and is stepped back to 8.
if (Oscilloscope.ch2VDivIndex == (Oscilloscope.voltPerDivVals.Length - 3)) {
Oscilloscope.ch2VDivIndex = Oscilloscope.ch2VDivIndex - 1;
}
}
if (Oscilloscope.ch2VDivIndex == Oscilloscope.voltPerDivVals.Length) {
Oscilloscope.ch2VDivIndex--;
}
getScopeSetup();
}
}
#endregion
//Probe settings////////////////////////////
private void probeOption_MouseLeave(object sender, MouseEventArgs e) {
// The popup is taken off the grid entirely, and a probe button adds it again.
mainGrid.Children.Remove(probeOptions);
}
/// <summary>
/// Each probe-factor handler writes its value to channel 1 or channel 2, whichever opened the menu
/// last, and then refreshes the setup so the "X" labels and gains follow.
/// </summary>
private void pp01_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .01;
} else {
Oscilloscope.ch2ProbeSetting = .01;
}
getScopeSetup();
}
private void pp02_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .02;
} else {
Oscilloscope.ch2ProbeSetting = .02;
}
getScopeSetup();
}
private void pp05_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .05;
} else {
Oscilloscope.ch2ProbeSetting = .05;
}
getScopeSetup();
}
private void pp1_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .1;
} else {
Oscilloscope.ch2ProbeSetting = .1;
}
getScopeSetup();
}
private void pp2_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .2;
} else {
Oscilloscope.ch2ProbeSetting = .2;
}
getScopeSetup();
}
private void pp5_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = .5;
} else {
Oscilloscope.ch2ProbeSetting = .5;
}
getScopeSetup();
}

private void p1_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 1;
} else {
Oscilloscope.ch2ProbeSetting = 1;
}
getScopeSetup();
}
private void p2_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 2;
} else {
Oscilloscope.ch2ProbeSetting = 2;
}
getScopeSetup();
}
private void p5_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 5;
} else {
Oscilloscope.ch2ProbeSetting = 5;
}
getScopeSetup();
}
private void p10_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 10;
} else {
Oscilloscope.ch2ProbeSetting = 10;
}
getScopeSetup();
}
private void p20_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 20;
} else {
Oscilloscope.ch2ProbeSetting = 20;
}
getScopeSetup();
}
private void p50_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 50;
} else {
Oscilloscope.ch2ProbeSetting = 50;
}
getScopeSetup();
}
private void p100_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 100;
} else {
Oscilloscope.ch2ProbeSetting = 100;
}
getScopeSetup();
}
private void p200_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 200;
} else {
Oscilloscope.ch2ProbeSetting = 200;
}
getScopeSetup();
}
private void p500_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 500;
} else {
Oscilloscope.ch2ProbeSetting = 500;
}
getScopeSetup();
}
private void p1000_Click(object sender, RoutedEventArgs e) {
if (ch1ProbeIsSelected) {
Oscilloscope.ch1ProbeSetting = 1000;
} else {
Oscilloscope.ch2ProbeSetting = 1000;
}
getScopeSetup();
}
#endregion
private void getScopeSetup() {
// The time base is 10000, or 2000 when the clock runs above 30,000,000 Hz.
Oscilloscope.timeDiv = (10000);
if (clockRate > 30000000) {
Oscilloscope.timeDiv = 2000;
}


// The labels are built after getScaling, so they show the scale and unit fields as it leaves them.
Oscilloscope.getScaling();
labelCh1Probe.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
labelCh2Probe.Content = Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
ch1_volt_div.Content = Convert.ToString(Oscilloscope.ch1VerticalScalePerDiv) + Oscilloscope.ch1DivUnit + "/Div";
ch2_volt_div.Content = Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv) + Oscilloscope.ch2DivUnit + "/Div";
bool ch1AcDc = false;
bool ch2AcDc = false;
// Only index 0 means DC. Any other value is treated as AC, both for the button colours and for the
// gain register bit.
if (Oscilloscope.acDcIndexCh1 == 0) {
ch1AcDc = false; // DC
buttonCh1AC.Background = paint.getOffBrush();
buttonCh1DC.Background = paint.getOnBrush();
} else {
ch1AcDc = true; // AC
buttonCh1AC.Background = paint.getOnBrush();
buttonCh1DC.Background = paint.getOffBrush();
}
if (Oscilloscope.acDcIndexCh2 == 0) {
ch2AcDc = false; // DC
buttonCh2AC.Background = paint.getOffBrush();
buttonCh2DC.Background = paint.getOnBrush();
} else {
ch2AcDc = true;  // AC
buttonCh2AC.Background = paint.getOnBrush();
buttonCh2DC.Background = paint.getOffBrush();
}
// The AC flags go to registers 4 and 5 and are then applied with setDCGains before the gain data
// is recalculated and calibrated.
USBDevice.getDCGainregister(4, ch1AcDc);
USBDevice.getDCGainregister(5, ch2AcDc);
USBDevice.setDCGains();
Oscilloscope.getCh1USBdataForTheGainSettings();
Oscilloscope.getCh2USBdataForTheGainSettings();
Oscilloscope.changeGainsAndCalibrate();
// When a channel's volts-per-division index differs from the last one seen, its offset-reset flag
// is raised once and the new index is remembered.
if (previousCh1VoltIndex != Oscilloscope.ch1VDivIndex) {
previousCh1VoltIndex = Oscilloscope.ch1VDivIndex;
ch1OffsetResetMouse = true;
}
if (previousCh2VoltIndex != Oscilloscope.ch2VDivIndex) {
previousCh2VoltIndex = Oscilloscope.ch2VDivIndex;
ch2OffsetResetMouse = true;
}
}


private void getClockSetup() {

// Nothing is sent unless the rate has changed, so calling this repeatedly with the same clockRate
// is free.
if (clockRate != previousClockrate) {
labelSampleRate.Content = " Clock Rate = " + Convert.ToString(clockRate) + " Hz";
getSampleRate( clockRate );
previousClockrate = clockRate;
USBDevice.setScope();
// The period is in nanoseconds: 50,000,000 Hz gives 20.
clockPeriod = 1000000000.0 / clockRate;
SignalGenerator.samplingRate = clockRate;
SignalGenerator.Nyquist = SignalGenerator.samplingRate / 2.0;


}
}
private void getSampleRate(double rate) {

USBDevice.timeOutTime = 2000;
bool extclockenableVar = false;
// At 10,000,000 Hz and above the defaults hold: code 16, no multiplier, external enable off and a
// 2000 timeout.
int rateCode = 16;
double RepeatedRate = rate;
// Below 10,000,000 Hz the tests run in ascending order, so the last one that matches decides. For
// example, 3,000,000 passes the 625,000, 1,250,000 and 2,500,000 tests but not 5,000,000, which
// ends with code 18, external enable off and 4 x 3,000,000 = 12,000,000. At 500,000 none pass,
// giving code 18, ×32 = 16,000,000 and a 6000 timeout.
if (RepeatedRate < 10000000) {
USBDevice.timeOutTime = 6000;
extclockenableVar = true;
rateCode = 18;
RepeatedRate = 32 * rate;
if (rate > 625000) {
USBDevice.timeOutTime = 2000;
extclockenableVar = true;
rateCode = 17;
RepeatedRate = 16 * rate;
}
// This branch leaves rateCode at the 17 set just above, so rates from 1,250,001 to 2,500,000 use
// code 17, ×8 and external enable on.
if (rate > 1250000) {
USBDevice.timeOutTime = 2000;
extclockenableVar = false;
extclockenableVar = true;
RepeatedRate = 8 * rate;
}
if (rate > 2500000) {
USBDevice.timeOutTime = 2000;
extclockenableVar = false;
rateCode = 18;
RepeatedRate = 4 * rate;
}
if (rate > 5000000) {
USBDevice.timeOutTime = 2000;
extclockenableVar = false;
rateCode = 17;
RepeatedRate = 2 * rate;
}
}
// The enable bit is written and setScope called before bytes 0, 1 and 3 of dataOut are set and
// sent. The multiplied rate, not the requested one, then goes to the signal generator.
USBDevice.setEndpoints(2, 134);
USBDevice.getFirstWordByteLSB(2, extclockenableVar);
USBDevice.setScope();
USBDevice.dataOut[1] = 1;
USBDevice.dataOut[0] = 0x06;
USBDevice.dataOut[3] = (byte)rateCode;
USBDevice.send();
SignalGenerator.sendSampleRate(RepeatedRate);
}
#endregion
}
}
