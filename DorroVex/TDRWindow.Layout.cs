/*
 * Switches the TDR window between an expanded layout and a compact one, and rebuilds the layout
 * whenever the window is resized. The expanded form gives the measurement labels white borders,
 * 32-unit rows and 18-point captions, and puts extra panels into mainGrid and
 * stackPanelEverything. The compact form reverses each of those settings. On a resize,
 * addTheResizingButtons clamps the window size and passes the size change to the grid, title bar
 * and time label, carrying any deficit left by a shrink. It then derives the scope drawing size,
 * which it shares through static Oscilloscope fields, and swaps the compact panels for the resized
 * ones. Finally it repositions those panels and refills the channel voltage labels from the new
 * screen height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Timers;

namespace DorroVex
{
    public partial class TDRWindow : Window
    {

        /// <summary>
        /// Builds the expanded layout. It restyles the measurement and loss rows, moves
        /// ch2_volt_div to the end of mainGrid, rebuilds the tail of stackPanelEverything in a
        /// fixed order and adds four borders to mainGrid. It then redraws the grid lines.
        /// </summary>
        private void addWindowStackPanels()
        {
            // White borders, 32-unit rows and 18-point captions are the expanded values.
            // removeWindowStackPanels sets the same controls back to transparent, 16 and 12.
            borderChannelsEveryThing.BorderBrush = Brushes.White;

            labelCableLength.BorderBrush = Brushes.White;
            labelLengthValue.BorderBrush = Brushes.White;
            labelImpedance.BorderBrush = Brushes.White;
            labelImpedanceValue.BorderBrush = Brushes.White;
            labelCapacitance.BorderBrush = Brushes.White;
            labelCapacitanceValue.BorderBrush = Brushes.White;
            labelCapacitancePerLength.BorderBrush = Brushes.White;
            labelCapacitancePerUnitLengthValue.BorderBrush = Brushes.White;
            labelInductance.BorderBrush = Brushes.White;
            labelInductanceValue.BorderBrush = Brushes.White;
            labelResistance.BorderBrush = Brushes.White;
            labelResistanceValue.BorderBrush = Brushes.White;
            labelResistancePerLength.BorderBrush = Brushes.White;
            labelResistancePerUnitLengthValue.BorderBrush = Brushes.White;
            labelConductancee.BorderBrush = Brushes.White;
            labelConductanceValue.BorderBrush = Brushes.White;
            labelLossAt1MHz.BorderBrush = Brushes.White;
            label1MHzLossValue.BorderBrush = Brushes.White;
            label1MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt2MHz.BorderBrush = Brushes.White;
            label2MHzLossValue.BorderBrush = Brushes.White;
            label2MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt3MHz.BorderBrush = Brushes.White;
            label3MHzLossValue.BorderBrush = Brushes.White;
            label3MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt6MHz.BorderBrush = Brushes.White;
            label6MHzLossValue.BorderBrush = Brushes.White;
            label6MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt12MHz.BorderBrush = Brushes.White;
            label12MHzLossValue.BorderBrush = Brushes.White;
            label12MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt24MHz.BorderBrush = Brushes.White;
            label24MHzLossValue.BorderBrush = Brushes.White;
            label24MHzValuePerLength.BorderBrush = Brushes.White;
            labelLossAt50MHz.BorderBrush = Brushes.White;
            label50MHzLossValue.BorderBrush = Brushes.White;
            label50MHzValuePerLength.BorderBrush = Brushes.White;

            labelCableLength.Height = 32;
            labelLengthValue.Height = 32;
            labelImpedance.Height = 32;
            labelImpedanceValue.Height = 32;
            labelCapacitance.Height = 32;
            labelCapacitanceValue.Height = 32;
            labelCapacitancePerLength.Height = 32;
            labelCapacitancePerUnitLengthValue.Height = 32;
            labelInductance.Height = 32;
            labelInductanceValue.Height = 32;
            labelResistance.Height = 32;
            labelResistanceValue.Height = 32;
            labelResistancePerLength.Height = 32;
            labelResistancePerUnitLengthValue.Height = 32;
            labelConductancee.Height = 32;
            labelConductanceValue.Height = 32;
            labelLossAt1MHz.Height = 32;
            label1MHzLossValue.Height = 32;
            label1MHzValuePerLength.Height = 32;
            labelLossAt2MHz.Height = 32;
            label2MHzLossValue.Height = 32;
            label2MHzValuePerLength.Height = 32;
            labelLossAt3MHz.Height = 32;
            label3MHzLossValue.Height = 32;
            label3MHzValuePerLength.Height = 32;
            labelLossAt6MHz.Height = 32;
            label6MHzLossValue.Height = 32;
            label6MHzValuePerLength.Height = 32;
            labelLossAt12MHz.Height = 32;
            label12MHzLossValue.Height = 32;
            label12MHzValuePerLength.Height = 32;
            labelLossAt24MHz.Height = 32;
            label24MHzLossValue.Height = 32;
            label24MHzValuePerLength.Height = 32;
            labelLossAt50MHz.Height = 32;
            label50MHzLossValue.Height = 32;
            label50MHzValuePerLength.Height = 32;
            // The unit buttons and the two per-length labels change only height. Their font size
            // is not touched in either layout.
            buttonCableLengthUnit.Height = 32;
            buttonImpedanceUnit.Height = 32;
            buttonCapacitanceUnit.Height = 32;
            labelCapPerLength.Height = 32;
            buttonInductanceUnit.Height = 32;
            buttonResistanceUnit.Height = 32;
            labelResPerLength.Height = 32;
            buttonConductanceUnit.Height = 32;

            labelCableLength.FontSize = 18;
            labelImpedance.FontSize = 18;
            labelCapacitance.FontSize = 18;
            labelCapacitancePerLength.FontSize = 18;
            labelInductance.FontSize = 18;
            labelResistance.FontSize = 18;
            labelResistancePerLength.FontSize = 18;
            labelConductancee.FontSize = 18;
            labelLossAt1MHz.FontSize = 18;
            labelLossAt2MHz.FontSize = 18;
            labelLossAt3MHz.FontSize = 18;
            labelLossAt6MHz.FontSize = 18;
            labelLossAt12MHz.FontSize = 18;
            labelLossAt24MHz.FontSize = 18;
            labelLossAt50MHz.FontSize = 18;


            // Remove does nothing when the element is absent, so this pair works whether or not
            // the compact layout took ch2_volt_div out. Either way it ends up as the last child,
            // and in a Grid later children draw over earlier ones that share a ZIndex.
            mainGrid.Children.Remove(ch2_volt_div);
            mainGrid.Children.Add(ch2_volt_div);

            // Removing all seven first and then adding them places them at the end of
            // stackPanelEverything in exactly this order. Adding an element that is still in the
            // collection would throw.
            stackPanelEverything.Children.Remove(labelShort);
            stackPanelEverything.Children.Remove(stackPanelVelocityFactor);
            stackPanelEverything.Children.Remove(stackPanelMeasurementsEverything);
            stackPanelEverything.Children.Remove(stackPanelTDR);
            stackPanelEverything.Children.Remove(labelAttenuation);
            stackPanelEverything.Children.Remove(stackPanelLossTextBox);
            stackPanelEverything.Children.Remove(stackPanelLoss);

            stackPanelEverything.Children.Add(labelShort);
            stackPanelEverything.Children.Add(stackPanelVelocityFactor);
            stackPanelEverything.Children.Add(stackPanelMeasurementsEverything);
            stackPanelEverything.Children.Add(stackPanelTDR);
            stackPanelEverything.Children.Add(labelAttenuation);
            stackPanelEverything.Children.Add(stackPanelLossTextBox);
            stackPanelEverything.Children.Add(stackPanelLoss);

            // These four are added without a Remove before them, so they must already be out of
            // mainGrid, which is how removeWindowStackPanels leaves them.
            mainGrid.Children.Add(borderTimingEverything);
            mainGrid.Children.Add(borderUtility);
            mainGrid.Children.Add(screenButtomRightBorder);
            mainGrid.Children.Add(screenleftTopBorder);

            // Grid lines are redrawn only after every panel is in place.
            getGridLines();
        }
        /// <summary>
        /// Builds the compact layout by undoing the styling of addWindowStackPanels and taking its
        /// extra elements back out.
        /// </summary>
        private void removeWindowStackPanels()
        {
            borderChannelsEveryThing.BorderBrush = Brushes.Transparent;

            labelCableLength.BorderBrush = Brushes.Transparent;
            labelLengthValue.BorderBrush = Brushes.Transparent;
            labelImpedance.BorderBrush = Brushes.Transparent;
            labelImpedanceValue.BorderBrush = Brushes.Transparent;
            labelCapacitance.BorderBrush = Brushes.Transparent;
            labelCapacitanceValue.BorderBrush = Brushes.Transparent;
            labelCapacitancePerLength.BorderBrush = Brushes.Transparent;
            labelCapacitancePerUnitLengthValue.BorderBrush = Brushes.Transparent;
            labelInductance.BorderBrush = Brushes.Transparent;
            labelInductanceValue.BorderBrush = Brushes.Transparent;
            labelResistance.BorderBrush = Brushes.Transparent;
            labelResistanceValue.BorderBrush = Brushes.Transparent;
            labelResistancePerLength.BorderBrush = Brushes.Transparent;
            labelResistancePerUnitLengthValue.BorderBrush = Brushes.Transparent;
            labelConductancee.BorderBrush = Brushes.Transparent;
            labelConductanceValue.BorderBrush = Brushes.Transparent;
            labelLossAt1MHz.BorderBrush = Brushes.Transparent;
            label1MHzLossValue.BorderBrush = Brushes.Transparent;
            label1MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt2MHz.BorderBrush = Brushes.Transparent;
            label2MHzLossValue.BorderBrush = Brushes.Transparent;
            label2MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt3MHz.BorderBrush = Brushes.Transparent;
            label3MHzLossValue.BorderBrush = Brushes.Transparent;
            label3MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt6MHz.BorderBrush = Brushes.Transparent;
            label6MHzLossValue.BorderBrush = Brushes.Transparent;
            label6MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt12MHz.BorderBrush = Brushes.Transparent;
            label12MHzLossValue.BorderBrush = Brushes.Transparent;
            label12MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt24MHz.BorderBrush = Brushes.Transparent;
            label24MHzLossValue.BorderBrush = Brushes.Transparent;
            label24MHzValuePerLength.BorderBrush = Brushes.Transparent;
            labelLossAt50MHz.BorderBrush = Brushes.Transparent;
            label50MHzLossValue.BorderBrush = Brushes.Transparent;
            label50MHzValuePerLength.BorderBrush = Brushes.Transparent;

            labelCableLength.Height = 16;
            labelLengthValue.Height = 16;
            labelImpedance.Height = 16;
            labelImpedanceValue.Height = 16;
            labelCapacitance.Height = 16;
            labelCapacitanceValue.Height = 16;
            labelCapacitancePerLength.Height = 16;
            labelCapacitancePerUnitLengthValue.Height = 16;
            labelInductance.Height = 16;
            labelInductanceValue.Height = 16;
            labelResistance.Height = 16;
            labelResistanceValue.Height = 16;
            labelResistancePerLength.Height = 16;
            labelResistancePerUnitLengthValue.Height = 16;
            labelConductancee.Height = 16;
            labelConductanceValue.Height = 16;
            labelLossAt1MHz.Height = 16;
            label1MHzLossValue.Height = 16;
            label1MHzValuePerLength.Height = 16;
            labelLossAt2MHz.Height = 16;
            label2MHzLossValue.Height = 16;
            label2MHzValuePerLength.Height = 16;
            labelLossAt3MHz.Height = 16;
            label3MHzLossValue.Height = 16;
            label3MHzValuePerLength.Height = 16;
            labelLossAt6MHz.Height = 16;
            label6MHzLossValue.Height = 16;
            label6MHzValuePerLength.Height = 16;
            labelLossAt12MHz.Height = 16;
            label12MHzLossValue.Height = 16;
            label12MHzValuePerLength.Height = 16;
            labelLossAt24MHz.Height = 16;
            label24MHzLossValue.Height = 16;
            label24MHzValuePerLength.Height = 16;
            labelLossAt50MHz.Height = 16;
            label50MHzLossValue.Height = 16;
            label50MHzValuePerLength.Height = 16;
            buttonCableLengthUnit.Height = 16;
            buttonImpedanceUnit.Height = 16;
            buttonCapacitanceUnit.Height = 16;
            labelCapPerLength.Height = 16;
            buttonInductanceUnit.Height = 16;
            buttonResistanceUnit.Height = 16;
            labelResPerLength.Height = 16;
            buttonConductanceUnit.Height = 16;

            labelCableLength.FontSize = 12;
            labelImpedance.FontSize = 12;
            labelCapacitance.FontSize = 12;
            labelCapacitancePerLength.FontSize = 12;
            labelInductance.FontSize = 12;
            labelResistance.FontSize = 12;
            labelResistancePerLength.FontSize = 12;
            labelConductancee.FontSize = 12;
            labelLossAt1MHz.FontSize = 12;
            labelLossAt2MHz.FontSize = 12;
            labelLossAt3MHz.FontSize = 12;
            labelLossAt6MHz.FontSize = 12;
            labelLossAt12MHz.FontSize = 12;
            labelLossAt24MHz.FontSize = 12;
            labelLossAt50MHz.FontSize = 12;


            // ch2_volt_div comes out of mainGrid and is not put back here.
            mainGrid.Children.Remove(ch2_volt_div);

            // stackPanelTDR and stackPanelLoss are not removed, so they stay in
            // stackPanelEverything in the compact layout.
            stackPanelEverything.Children.Remove(labelShort);
            stackPanelEverything.Children.Remove(stackPanelVelocityFactor);
            stackPanelEverything.Children.Remove(stackPanelMeasurementsEverything);
            stackPanelEverything.Children.Remove(labelAttenuation);
            stackPanelEverything.Children.Remove(stackPanelLossTextBox);

            // Removing these four is what lets addWindowStackPanels add them again without a
            // duplicate-child exception.
            mainGrid.Children.Remove(borderTimingEverything);
            mainGrid.Children.Remove(borderUtility);
            mainGrid.Children.Remove(screenButtomRightBorder);
            mainGrid.Children.Remove(screenleftTopBorder);
        }
        /// <summary>
        /// Called on a resize. It applies the size change since the last call to the fixed panels
        /// and derives the scope screen size. It then rebuilds the panels for the resized window
        /// and stores the current size for the next call.
        /// </summary>
        private void addTheResizingButtons()
        {

            // The window is held to at least 390 by 300 before any delta is taken, so the deltas
            // and screen sizes below come from the clamped size.
            if (this.Width < 390)
            {
                this.Width = 390;
            }
            if (this.Height < 300)
            {
                this.Height = 300;
            }
            // Positive when the window grew and negative when it shrank, measured against the size
            // stored at the end of the previous call.
            double shortageWidth = this.Width - previousWindowWidth;
            double shortageHeight = this.Height - previousWindowHeight;
            

            double shortage;

            // A shrink that would push mainGrid's height below zero sets it to 0 and keeps the
            // negative rest in mainGridHeightShoratge, so a later growth pays that back first.
            // Example: height 50 and a shrink of 80 give -30, so the height is 0 and -30 is kept.
            // A later growth of 40 gives 0 + 40 - 30 = 10, so the height becomes 10 and the stored
            // value is reset to 0.
            shortage = mainGrid.Height + shortageHeight + mainGridHeightShoratge;
            if (shortage < 0)
            {
                mainGridHeightShoratge = shortage;
                shortage = 0;
            }
            else
            {
                mainGridHeightShoratge = 0;
            }
            mainGrid.Height = shortage;


            // Width has no carried deficit. A negative result is just clamped to 0, and the
            // overshoot is lost.
            shortage = mainGrid.Width + shortageWidth;
            if (shortage < 0)
            {
                shortage = 0;
            }
            mainGrid.Width = shortage;


            // The title bar and resizing strip take the raw width delta with no clamp.
            borderTitleBar.Width = borderTitleBar.Width + shortageWidth;
            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + shortageWidth;


            // labelTime.Width uses the same carry scheme as mainGrid's height, with
            // labelWidthShortage holding the deficit.
            shortage = labelTime.Width + shortageWidth + labelWidthShortage;

            if (shortage < 0)
            {
                labelWidthShortage = shortage;
                shortage = 0;
            }
            else
            {
                labelWidthShortage = 0;
            }
            labelTime.Width = shortage;


            // The scope drawing area is the window less 120 horizontally and 150 vertically. With
            // the 390 by 300 minimum above, it is at least 270 by 150 before the checks below.
            Oscilloscope.scopeScreenHeight = (int)this.Height;
            Oscilloscope.scopeScreenWidth = (int)this.Width;
            Oscilloscope.scopeScreenHeight = Oscilloscope.scopeScreenHeight - 150;
            Oscilloscope.scopeScreenWidth = Oscilloscope.scopeScreenWidth - 120;

            if (Oscilloscope.scopeScreenHeight < 1)
            {
                Oscilloscope.scopeScreenHeight = 1;
            }

            if (Oscilloscope.scopeScreenWidth < 1)
            {
                Oscilloscope.scopeScreenWidth = 1;
            }

            // Odd sizes are rounded up to even, so 281 becomes 282. This keeps the integer halving
            // of scopeScreenHeight in the label code free of remainder.
            if (Oscilloscope.scopeScreenHeight % 2 == 1)
            {
                Oscilloscope.scopeScreenHeight = Oscilloscope.scopeScreenHeight + 1;
            }

            if (Oscilloscope.scopeScreenWidth % 2 == 1)
            {
                Oscilloscope.scopeScreenWidth = Oscilloscope.scopeScreenWidth + 1;
            }

            // Grid lines are recomputed from the new scope size before the panels are swapped.
            getGridLines();

            // Both panel sets are removed before the resized set is added.
            // addResizedWindowStackPanels adds without removing, so any of its elements still in
            // mainGrid would make Add throw.
            removeWindowStackPanels();
            removeResizedWindowStackPanels();


            addResizedWindowStackPanels();


            // Colours are applied before positioning, and positioning ends by refilling the axis
            // labels from the new scope size.
            getColors();
            locateThePanelsAtTheProperPlace();


            // The current size is stored last because the deltas at the top of the next call are
            // measured from it.
            previousWindowWidth = this.Width;
            previousWindowHeight = this.Height;
            // Scale factors from the data length to the screen size. Multiplying by 1.0 keeps the
            // division in floating point. Example: 300 screen pixels over 600 samples gives 0.5.
            Oscilloscope.amplitudeFactorDueToWindowResizing = 1.0 * Oscilloscope.scopeScreenHeight / SignalGenerator.numData;
            Oscilloscope.decimationFactorDueToWindowResizing = 1.0 * Oscilloscope.scopeScreenWidth / SignalGenerator.numData;
        }
        /// <summary>
        /// Sets fixed margins for the resized panels, places the logo panel by window width and
        /// then refills the axis labels.
        /// </summary>
        private void locateThePanelsAtTheProperPlace()
        {
            // The right margin follows the window width, so a window 800 wide gives a right margin
            // of 445.
            borderChannelsEveryThing.Margin = new Thickness(0, 50, this.Width - 355, 0);
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            bpTDR.Margin = new Thickness(50, 50, 0, 0);
            mTDR.Margin = new Thickness(50, 50, 0, 0);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            // These panels sit 25 and 48 units above the 50-unit top margin that borderScreen and
            // the TDR panels use.
            stackPanelTopResizedWindow.Margin = new Thickness(50, 50 - 25, 0, 0);
            borderUtilityResizedWindow.Margin = new Thickness(50, 50 - 48, 0, 0);

            // Under 1240 wide the logo's right margin is Width - 1180, which goes negative below
            // 1180 (1000 gives -180). At exactly 1240 it equals 60, matching the else branch, so
            // the margin has no jump at the threshold.
            if (this.Width < 1240)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1180, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }
            getTheLabels();
        }

        /// <summary>
        /// Refills the labels for both voltage axes and the time axis. Called at the end of each
        /// repositioning.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheTimeLabels();
        }


        /// <summary>
        /// Writes the nine channel 1 voltage labels from the current scale and DC offset. It then
        /// sizes them so that fewer labels show as the screen gets shorter. When channel 1 is off,
        /// it clears their text and the unit label and leaves their heights as they were.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            if (Oscilloscope.ch1On)
            {
                double channelVoltagesEveryThingHeight = Oscilloscope.scopeScreenHeight;
                if (channelVoltagesEveryThingHeight < 0)
                {
                    channelVoltagesEveryThingHeight = 0;
                }
                // The screen height spans eight vertical divisions, so one division is an eighth
                // of it. The label panel is 50 units taller than the screen.
                double labelHeight = channelVoltagesEveryThingHeight / 8;
                stackPanelCh1VoltDivLabels.Height = channelVoltagesEveryThingHeight + 50;
                // Turns the DC position, a pixel offset, into volts: pixels times 8/height gives
                // divisions, and divisions times volts per division gives volts. Example: height
                // 400, 1 V/div and position 100 give 8 * 1 * (200 - 100) / 400 = 2.
                double dcCh1 = 8 * Oscilloscope.ch1VerticalScalePerDiv * (Oscilloscope.scopeScreenHeight / 2 - OscilloscopeMouse.ch1DCPosition) / Oscilloscope.scopeScreenHeight;
                // The top gridline is four divisions above centre, less the DC offset. The example
                // above gives 4 - 2 = 2.
                double ch1TopLabelVolt = 4 * Oscilloscope.ch1VerticalScalePerDiv - dcCh1;

                // Only indexes 0 and 2 set the unit text. Any other index leaves the previous
                // content in place.
                if (Oscilloscope.acDcIndexCh1 == 0)
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "DC";
                if (Oscilloscope.acDcIndexCh1 == 2)
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "AC";
                // Labels step down one division each, formatted to one decimal place. With a top
                // of 2 and 1 V/div they run from 2.0 down to -6.0.
                labelv0Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt);
                labelv1Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - Oscilloscope.ch1VerticalScalePerDiv);
                labelv2Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 2 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv3Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 3 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv4Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 4 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv5Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 5 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv6Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 6 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv7Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 7 * Oscilloscope.ch1VerticalScalePerDiv);
                labelv8Ch1.Content = String.Format("{0:0.0}", ch1TopLabelVolt - 8 * Oscilloscope.ch1VerticalScalePerDiv);

                // In the default sizing, v0 and the unit label share one division, half each, and
                // v1 to v7 take one each. That sums to eight divisions, equal to the screen
                // height. labelv8 is never sized here.
                labelv0Ch1.Height = labelHeight / 2;
                labelUnitCh1.Height = labelHeight / 2;
                labelv1Ch1.Height = labelHeight;
                labelv2Ch1.Height = labelHeight;
                labelv3Ch1.Height = labelHeight;
                labelv4Ch1.Height = labelHeight;
                labelv5Ch1.Height = labelHeight;
                labelv6Ch1.Height = labelHeight;
                labelv7Ch1.Height = labelHeight;
                // Below 14 per division, only v0 and v4 show, at four divisions each, and the unit
                // label is hidden. Example: height 100 gives 12.5 per division, so v0 and v4 are
                // 50 each. Every branch keeps the sized heights summing to the screen height.
                if (labelHeight < 14)
                {
                    labelHeight = 4 * labelHeight;
                    labelv0Ch1.Height = labelHeight;
                    labelUnitCh1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = labelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else
                {
                    // From 14 to under 28, v0 and the unit label split the top four divisions and
                    // v4 takes the rest. Example: height 160 gives 20 per division, so v0 and the
                    // unit label are 40 each and v4 is 80.
                    if (labelHeight < 14 * 2)
                    {
                        labelHeight = 4 * labelHeight;
                        labelv0Ch1.Height = labelHeight / 2; ;
                        labelUnitCh1.Height = labelHeight / 2; ;
                        labelv1Ch1.Height = 0;
                        labelv2Ch1.Height = 0;
                        labelv3Ch1.Height = 0;
                        labelv4Ch1.Height = labelHeight;
                        labelv5Ch1.Height = 0;
                        labelv6Ch1.Height = 0;
                        labelv7Ch1.Height = 0;
                    }
                    else
                    {
                        // From 28 to under 55, every second label shows at two divisions each.
                        // Example: height 320 gives 40 per division, so v0 and the unit label are
                        // 40 each and v2, v4 and v6 are 80 each. At 55 and above, which needs a
                        // height of at least 440, the default sizing stays.
                        if (labelHeight < 55)
                        {
                            labelHeight = 2 * labelHeight;
                            labelv0Ch1.Height = labelHeight / 2;
                            labelUnitCh1.Height = labelHeight / 2;
                            labelv1Ch1.Height = 0;
                            labelv2Ch1.Height = labelHeight;
                            labelv3Ch1.Height = 0;
                            labelv4Ch1.Height = labelHeight;
                            labelv5Ch1.Height = 0;
                            labelv6Ch1.Height = labelHeight;
                            labelv7Ch1.Height = 0;
                        }
                    }
                }
            }
            else
            {
                // Clearing the text hides the values but keeps the heights, and the panel height
                // is not updated in this branch.
                labelv0Ch1.Content = "";
                labelv1Ch1.Content = "";
                labelv2Ch1.Content = "";
                labelv3Ch1.Content = "";
                labelv4Ch1.Content = "";
                labelv5Ch1.Content = "";
                labelv6Ch1.Content = "";
                labelv7Ch1.Content = "";
                labelv8Ch1.Content = "";

                labelUnitCh1.Content = "";
            }

        }
        /// <summary>
        /// Channel 2 counterpart of fillCh1VoltLabels. It uses the channel 2 scale, DC position,
        /// coupling index and labels, with the same thresholds and height rules.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            if (Oscilloscope.ch2On)
            {
                double channelVoltagesEveryThingHeight = Oscilloscope.scopeScreenHeight;
                if (channelVoltagesEveryThingHeight < 0)
                {
                    channelVoltagesEveryThingHeight = 0;
                }
                double labelHeight = channelVoltagesEveryThingHeight / 8;
                stackPanelCh2VoltDivLabels.Height = channelVoltagesEveryThingHeight + 50;
                // Same conversion as channel 1, using ch2DCPosition: pixel offset times 8/height
                // times volts per division.
                double dcCh2 = 8 * Oscilloscope.ch2VerticalScalePerDiv * (Oscilloscope.scopeScreenHeight / 2 - OscilloscopeMouse.ch2DCPosition) / Oscilloscope.scopeScreenHeight;
                double ch2TopLabelVolt = 4 * Oscilloscope.ch2VerticalScalePerDiv - dcCh2;

                if (Oscilloscope.acDcIndexCh2 == 0)
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "DC";
                if (Oscilloscope.acDcIndexCh2 == 2)
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "AC";
                labelv0Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt);
                labelv1Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - Oscilloscope.ch2VerticalScalePerDiv);
                labelv2Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 2 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv3Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 3 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv4Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 4 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv5Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 5 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv6Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 6 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv7Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 7 * Oscilloscope.ch2VerticalScalePerDiv);
                labelv8Ch2.Content = String.Format("{0:0.0}", ch2TopLabelVolt - 8 * Oscilloscope.ch2VerticalScalePerDiv);

                labelv0Ch2.Height = labelHeight / 2;
                labelUnitCh2.Height = labelHeight / 2;
                labelv1Ch2.Height = labelHeight;
                labelv2Ch2.Height = labelHeight;
                labelv3Ch2.Height = labelHeight;
                labelv4Ch2.Height = labelHeight;
                labelv5Ch2.Height = labelHeight;
                labelv6Ch2.Height = labelHeight;
                labelv7Ch2.Height = labelHeight;
                // Same thresholds as channel 1: below 14 two labels, below 28 two labels plus the
                // unit label, below 55 every second label, otherwise all.
                if (labelHeight < 14)
                {
                    labelHeight = 4 * labelHeight;
                    labelv0Ch2.Height = labelHeight;
                    labelUnitCh2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = labelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }
                else
                {
                    if (labelHeight < 14 * 2)
                    {
                        labelHeight = 4 * labelHeight;
                        labelv0Ch2.Height = labelHeight / 2; ;
                        labelUnitCh2.Height = labelHeight / 2; ;
                        labelv1Ch2.Height = 0;
                        labelv2Ch2.Height = 0;
                        labelv3Ch2.Height = 0;
                        labelv4Ch2.Height = labelHeight;
                        labelv5Ch2.Height = 0;
                        labelv6Ch2.Height = 0;
                        labelv7Ch2.Height = 0;
                    }
                    else
                    {
                        if (labelHeight < 55)
                        {
                            labelHeight = 2 * labelHeight;
                            labelv0Ch2.Height = labelHeight / 2;
                            labelUnitCh2.Height = labelHeight / 2;
                            labelv1Ch2.Height = 0;
                            labelv2Ch2.Height = labelHeight;
                            labelv3Ch2.Height = 0;
                            labelv4Ch2.Height = labelHeight;
                            labelv5Ch2.Height = 0;
                            labelv6Ch2.Height = labelHeight;
                            labelv7Ch2.Height = 0;
                        }
                    }
                }
            }
            else
            {
                // Only the text is cleared. Heights and the panel height keep their last values.
                labelv0Ch2.Content = "";
                labelv1Ch2.Content = "";
                labelv2Ch2.Content = "";
                labelv3Ch2.Content = "";
                labelv4Ch2.Content = "";
                labelv5Ch2.Content = "";
                labelv6Ch2.Content = "";
                labelv7Ch2.Content = "";
                labelv8Ch2.Content = "";

                labelUnitCh2.Content = "";
            }

        }

        /// <summary>
        /// Adds the resized-window panels and the three axis label panels to mainGrid without
        /// removing them first, so none of them can already be there. Elements added later draw
        /// over earlier ones when they overlap and share a ZIndex.
        /// </summary>
        private void addResizedWindowStackPanels()
        {
            mainGrid.Children.Add(stackPanelTopResizedWindow);
            mainGrid.Children.Add(stackPanelBottomResizedWindow);
            mainGrid.Children.Add(borderUtilityResizedWindow);
            mainGrid.Children.Add(stackPanelCompanyLogo);
            mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
            mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            mainGrid.Children.Add(stackPanelTimeDivlabels);
        }
    }
}
