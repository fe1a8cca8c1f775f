/*
 * Keeps the Bode analyzer window's layout and axis labels in step with its size, and handles its
 * menus, control enabling and shutdown. On a size change, resize clamps the window, adds the width
 * and height change since its last successful run to mainGrid, the title bar, the resize panel and
 * the time label, and carries any amount that could not be taken below zero into the next call. It
 * then derives an even plot size in bodeScreenWidth and bodeScreenHeight, rebuilds grid lines and
 * colors, and redraws the plot when a graph is complete. Last, it places the panels, which refills
 * the gain or impedance, phase and frequency labels from the current scale fields. The two menus
 * are shown by adding them to mainGrid after hideMenus has taken both out, and closing the window
 * resets state and, unless Menu.TDR is set, sends a final device command.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for bodeAnalyzer.xaml
    /// </summary>
    public partial class bodeAnalyzer : Window
    {        
        #region BODE_Analyzer_Resizing_and_the_Files_Utility_Menu

        #region Instance_Method_for_Resizing_the_Virtual_Instrument

        /// <summary>
        /// This method will resize the Window.
        /// </summary>
        private void resize()
        {
            // Any exception in the steps below is caught and dropped. A failure partway through
            // leaves previousWindowWidth and previousWindowHeight at their older values, so the
            // next call measures its difference from that older size.
            try
            {
                // The window is held to at least 390 by 300. The clamped Width and Height are the
                // values the differences below are taken from.
                if (Width < 390)
                {
                    Width = 390;
                }
                if (Height < 300)
                {
                    Height = 300;
                }

                // screenRefreshIsTakingPlace is only set true here, and only when step is
                // positive; it is not cleared in this method.
                if (step > 0)
                {
                    screenRefreshIsTakingPlace = true;
                }
                
                // This flag is set on every resize that gets this far and is not cleared in this
                // file.
                bodeWindowResizingIstakingPlaceForTheMouse = true;
                // The differences are taken against the size stored at the end of the last
                // successful call. For example, a window that grows from 800 to 900 wide gives
                // differenceWidth = 100, so mainGrid, the title bar, the resize panel and
                // labelTime each grow by 100.
                double differenceWidth = (Width - previousWindowWidth);
                double differenceHeight = (Height - previousWindowHeight);
                // mainGridHeightShortage carries the part of a shrink that the grid could not
                // absorb. Example: the grid is 30 high and the window shrinks by 50, so
                // heightmainGrid = -20, the grid is set to 0 and the shortage becomes -20. If the
                // window then grows by 50, 0 + 50 - 20 = 30 restores the grid's earlier height.
                double heightmainGrid = mainGrid.Height + differenceHeight + mainGridHeightShortage;
                if (heightmainGrid < 0)
                {
                    mainGridHeightShortage = heightmainGrid;
                    heightmainGrid = 0;
                }
                else
                {
                    mainGridHeightShortage = 0;
                }
                mainGrid.Height = heightmainGrid;
                // The grid width is clamped at zero, and no shortage is carried for it, unlike the
                // height.
                double widthMainGrid = mainGrid.Width + differenceWidth;
                if (widthMainGrid < 0)
                {
                    widthMainGrid = 0;
                }
                mainGrid.Width = widthMainGrid;
                // The title bar and the resize panel follow the width change with no clamp.
                borderTitleBar.Width = borderTitleBar.Width + differenceWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + differenceWidth;
                // labelWidthShortage does for labelTime's width what mainGridHeightShortage does
                // for the grid height. A negative result is remembered and the label is held at 0
                // until later growth has paid the shortage back.
                double widthTime = labelTime.Width + differenceWidth + labelWidthShortage;
                if (widthTime < 0)
                {
                    labelWidthShortage = widthTime;
                    widthTime = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = widthTime;

                // The plot area is the window minus 150 px of height and 120 px of width,
                // truncated to int, at least 1, and raised to the next even number when odd.
                // Example: a 901 by 653 window gives 781, raised to 782 wide, and 503, raised to
                // 504 high.
                bodeScreenHeight = (int)Height;
                bodeScreenWidth = (int)Width;
                bodeScreenHeight = bodeScreenHeight - 150;
                bodeScreenWidth = bodeScreenWidth - 120;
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

                // Grid lines and colors are rebuilt first. The plot is redrawn only when
                // graphIscomplete is set. The panels and labels come after, and the label code
                // reads the bodeScreenWidth and bodeScreenHeight values set just above.
                getGridLines();
                getColors();

                if (graphIscomplete)
                {
                    refreshTheGainOrImpedanceAndPhasePlot();
                }

                locateThePanelsAtTheProperPlace();

                // The baseline is stored only after every layout step has succeeded, and the next
                // call measures its differences from it.
                previousWindowWidth = Width;
                previousWindowHeight = Height;
            }
            catch
            {
            }
        }

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will place the stackpanels at the proper place.
        /// </summary>
        private void locateThePanelsAtTheProperPlace()
        {
            // The plot border, the last log label, the bottom panel and the phase offset panel get
            // fixed margins on every call, whatever the window size.
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            labelLogLastLabel.Margin = new Thickness(0, 50, 0, 25);
            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackpanelPhaseOffset.Margin = new Thickness(0, 50, 50, 0);

            // The logo's right margin is Width - 1520 below 1580 and 60 from 1580 up. For example,
            // Width 1550 gives 30, 1520 gives 0, and a narrower window gives a negative margin.
            if (Width < 1580)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, (Width - 1520), 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

            // The labels are refilled on every placement, after the margins above are set.
            getTheLabels();
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will get the screen labels.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the vertical labels on screen with gain or impedance numbers.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            // Despite its name, screenWidth holds the plot height. The clamp at zero cannot
            // trigger after resize, which keeps bodeScreenHeight at 1 or more.
            double screenWidth;
            screenWidth = bodeScreenHeight;
            if (screenWidth < 0)
            {
                screenWidth = 0;
            }

            // Each of the 11 labels starts with one tenth of the plot height, and the panel gets
            // 50 px extra. Example: a plot height of 400 gives 40 px per label and a 450 px panel.
            double widthPerLabel = screenWidth / 10;
            stackPanelCh1VoltDivLabels.Height = screenWidth + 50;

            double[] gainLabelValue = new double[11];
            string[] gainUnit = new string[11];

            // The scale source is gainPlotBottom and gainRange unless impedance is being measured.
            // Label 0 is the top value, bottom + (10 - i) * range / 10. Example: a bottom of -40
            // and a range of 80 give 40 at label 0, 0 at label 5 and -40 at label 10.
            if (!ImpedanceIsBeingMeasured)
            {
                // The linear and dB branches compute the same values. Only the unit differs: empty
                // for linear, "dB" otherwise.
                if (linearVerticalScale)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (gainPlotBottom) + (10 - i) * gainRange / 10;
                        gainUnit[i] = "";
                    }
                }
                else
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (gainPlotBottom) + (10 - i) * gainRange / 10;
                        gainUnit[i] = "dB";
                    }
                }
            }
            else
            {
                // resistance, capacitance and inductance are checked in turn with no else, so when
                // more than one is true the last one's values win. When none is true, the arrays
                // keep their defaults and every label shows zero with no unit.
                if (resistance)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (resistancePlotBottomScale) + (10 - i) * resistanceRange / 10;
                        gainUnit[i] = "Ω";
                        // Resistance moves from Ω to KΩ at 1000. Example: 2500 becomes 2.5
                        // followed by "KΩ". Values below 1000 stay in Ω.
                        if (gainLabelValue[i] >= 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e3;
                            gainUnit[i] = "KΩ";
                        }
                    }
                }
                if (capacitance)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (capacitancePlotBottomScale) + (10 - i) * capacitanceRange / 10;
                        gainUnit[i] = "pF";
                        // Capacitance is kept in pF below 1000, shown in nF from 1000, and in uF
                        // from one million. Examples: 4700 pF shows as 4.7 nF, and 2,200,000 pF
                        // shows as 2.2 uF.
                        if (gainLabelValue[i] >= 1e3 * 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e6;
                            gainUnit[i] = "uF";
                        }
                        else
                        {
                            if (gainLabelValue[i] >= 1e3)
                            {
                                gainLabelValue[i] = gainLabelValue[i] / 1e3;
                                gainUnit[i] = "nF";
                            }
                        }
                    }
                }
                if (inductance)
                {
                    for (int i = 0; i < 11; i++)
                    {
                        gainLabelValue[i] = (inductancePlotBottomScale) + (10 - i) * inductanceRange / 10;
                        gainUnit[i] = "nH";
                        // Inductance moves from nH to uH at 1000. Example: 3300 nH shows as 3.3
                        // uH.
                        if (gainLabelValue[i] >= 1e3)
                        {
                            gainLabelValue[i] = gainLabelValue[i] / 1e3;
                            gainUnit[i] = "uH";
                        }

                    }
                }
            }

            // linearVerticalScale selects five decimals against one. This choice also applies to
            // the impedance modes, not just to gain.
            if (linearVerticalScale)
            {
                labelv0Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[0]) + gainUnit[0];
                labelv1Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[1]) + gainUnit[1];
                labelv2Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[2]) + gainUnit[2];
                labelv3Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[3]) + gainUnit[3];
                labelv4Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[4]) + gainUnit[4];
                labelv5Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[5]) + gainUnit[5];
                labelv6Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[6]) + gainUnit[6];
                labelv7Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[7]) + gainUnit[7];
                labelv8Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[8]) + gainUnit[8];
                labelv9Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[9]) + gainUnit[9];
                labelv10Ch1.Content = string.Format("{0:0.00000}", gainLabelValue[10]) + gainUnit[10];
            }
            else
            {
                labelv0Ch1.Content = string.Format("{0:0.0}", gainLabelValue[0]) + gainUnit[0];
                labelv1Ch1.Content = string.Format("{0:0.0}", gainLabelValue[1]) + gainUnit[1];
                labelv2Ch1.Content = string.Format("{0:0.0}", gainLabelValue[2]) + gainUnit[2];
                labelv3Ch1.Content = string.Format("{0:0.0}", gainLabelValue[3]) + gainUnit[3];
                labelv4Ch1.Content = string.Format("{0:0.0}", gainLabelValue[4]) + gainUnit[4];
                labelv5Ch1.Content = string.Format("{0:0.0}", gainLabelValue[5]) + gainUnit[5];
                labelv6Ch1.Content = string.Format("{0:0.0}", gainLabelValue[6]) + gainUnit[6];
                labelv7Ch1.Content = string.Format("{0:0.0}", gainLabelValue[7]) + gainUnit[7];
                labelv8Ch1.Content = string.Format("{0:0.0}", gainLabelValue[8]) + gainUnit[8];
                labelv9Ch1.Content = string.Format("{0:0.0}", gainLabelValue[9]) + gainUnit[9];
                labelv10Ch1.Content = string.Format("{0:0.0}", gainLabelValue[10]) + gainUnit[10];
            }

            // Every label first gets one division of height. The thinning below then overrides
            // this for small plots.
            labelv0Ch1.Height = widthPerLabel;
            labelv1Ch1.Height = widthPerLabel;
            labelv2Ch1.Height = widthPerLabel;
            labelv3Ch1.Height = widthPerLabel;
            labelv4Ch1.Height = widthPerLabel;
            labelv5Ch1.Height = widthPerLabel;
            labelv6Ch1.Height = widthPerLabel;
            labelv7Ch1.Height = widthPerLabel;
            labelv8Ch1.Height = widthPerLabel;
            labelv9Ch1.Height = widthPerLabel;
            labelv10Ch1.Height = widthPerLabel;

            // Below 14 px per division, only labels 0, 4 and 8 stay, each 4 divisions tall. Below
            // 28 px, labels 0, 3, 6 and 9 stay at 3 divisions, and below 55 px the even labels
            // stay at 2; from 55 px up, all 11 keep one division. Example: a 200 px plot gives 20
            // px divisions, so labels 0, 3, 6 and 9 are 60 px each and the rest are 0.
            if (widthPerLabel < 14)
            {
                widthPerLabel = 4.0 * widthPerLabel;
                labelv0Ch1.Height = widthPerLabel;
                labelv1Ch1.Height = 0;
                labelv2Ch1.Height = 0;
                labelv3Ch1.Height = 0;
                labelv4Ch1.Height = widthPerLabel;
                labelv5Ch1.Height = 0;
                labelv6Ch1.Height = 0;
                labelv7Ch1.Height = 0;
                labelv8Ch1.Height = widthPerLabel;
                labelv9Ch1.Height = 0;
                labelv10Ch1.Height = 0;
            }
            else
            {
                if (widthPerLabel < 28)
                {
                    widthPerLabel = 3.0 * widthPerLabel;
                    labelv0Ch1.Height = widthPerLabel;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = widthPerLabel;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = widthPerLabel;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;
                    labelv9Ch1.Height = widthPerLabel;
                    labelv10Ch1.Height = 0;
                }
                else
                {
                    if (widthPerLabel < 55)
                    {
                        widthPerLabel = 2.0 * widthPerLabel;
                        labelv0Ch1.Height = widthPerLabel;
                        labelv1Ch1.Height = 0;
                        labelv2Ch1.Height = widthPerLabel;
                        labelv3Ch1.Height = 0;
                        labelv4Ch1.Height = widthPerLabel;
                        labelv5Ch1.Height = 0;
                        labelv6Ch1.Height = widthPerLabel;
                        labelv7Ch1.Height = 0;
                        labelv8Ch1.Height = widthPerLabel;
                        labelv9Ch1.Height = 0;
                        labelv10Ch1.Height = widthPerLabel;
                    }
                }
            }
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the vertical labels on screen with phase numbers.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            // This follows the same layout as fillCh1VoltLabels, but the values always come from
            // the phase scale, are always shown in degrees, and always use one decimal.
            double screenWidth;
            screenWidth = bodeScreenHeight;
            if (screenWidth < 0)
            {
                screenWidth = 0;
            }

            double labelHeight = screenWidth / 10;
            stackPanelCh2VoltDivLabels.Height = screenWidth + 50;

            double[] phaseLabelValue = new double[11];
            string[] phaseUnit = new string[11];

            for (int i = 0; i < 11; i++)
            {
                // Example: phasePlotBottomScale -180 and phaseRange 360 give 180.0° at the top
                // label, 0.0° at label 5 and -180.0° at label 10.
                phaseLabelValue[i] = (phasePlotBottomScale) + (10 - i) * phaseRange / 10;
                phaseUnit[i] = "°";
            }

            labelv0Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[0]) + phaseUnit[0];
            labelv1Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[1]) + phaseUnit[1];
            labelv2Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[2]) + phaseUnit[2];
            labelv3Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[3]) + phaseUnit[3];
            labelv4Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[4]) + phaseUnit[4];
            labelv5Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[5]) + phaseUnit[5];
            labelv6Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[6]) + phaseUnit[6];
            labelv7Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[7]) + phaseUnit[7];
            labelv8Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[8]) + phaseUnit[8];
            labelv9Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[9]) + phaseUnit[9];
            labelv10Ch2.Content = string.Format("{0:0.0}", phaseLabelValue[10]) + phaseUnit[10];

            labelv0Ch2.Height = labelHeight;
            labelv1Ch2.Height = labelHeight;
            labelv2Ch2.Height = labelHeight;
            labelv3Ch2.Height = labelHeight;
            labelv4Ch2.Height = labelHeight;
            labelv5Ch2.Height = labelHeight;
            labelv6Ch2.Height = labelHeight;
            labelv7Ch2.Height = labelHeight;
            labelv8Ch2.Height = labelHeight;
            labelv9Ch2.Height = labelHeight;
            labelv10Ch2.Height = labelHeight;

            // These are the same 14, 28 and 55 px thresholds and the same label patterns as the
            // gain axis, so the two vertical axes thin alike for a given plot height.
            if (labelHeight < 14)
            {
                labelHeight = 4.0 * labelHeight;
                labelv0Ch2.Height = labelHeight;
                labelv1Ch2.Height = 0;
                labelv2Ch2.Height = 0;
                labelv3Ch2.Height = 0;
                labelv4Ch2.Height = labelHeight;
                labelv5Ch2.Height = 0;
                labelv6Ch2.Height = 0;
                labelv7Ch2.Height = 0;
                labelv8Ch2.Height = labelHeight;
                labelv9Ch2.Height = 0;
                labelv10Ch2.Height = 0;
            }
            else
            {
                if (labelHeight < 28)
                {
                    labelHeight = 3.0 * labelHeight;
                    labelv0Ch2.Height = labelHeight;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = labelHeight;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = labelHeight;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;
                    labelv9Ch2.Height = labelHeight;
                    labelv10Ch2.Height = 0;
                }
                else
                {
                    if (labelHeight < 55)
                    {
                        labelHeight = 2.0 * labelHeight;
                        labelv0Ch2.Height = labelHeight;
                        labelv1Ch2.Height = 0;
                        labelv2Ch2.Height = labelHeight;
                        labelv3Ch2.Height = 0;
                        labelv4Ch2.Height = labelHeight;
                        labelv5Ch2.Height = 0;
                        labelv6Ch2.Height = labelHeight;
                        labelv7Ch2.Height = 0;
                        labelv8Ch2.Height = labelHeight;
                        labelv9Ch2.Height = 0;
                        labelv10Ch2.Height = labelHeight;
                    }
                }
            }
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will fill the horizontal labels on screen with frequency numbers.
        /// </summary>
        private void fillTheFreqLabels()
        {
            // labelLogLastLabel is removed from mainGrid at the start of every refill. Below, only
            // its Content is set.
            mainGrid.Children.Remove(labelLogLastLabel);

            // The frequency panel's left margin is 45 plus positionShiftOfTheFreqStackPanel, with
            // 19 px at the bottom.
            stackPanelFreqDivlabels.Margin = new Thickness(45 + positionShiftOfTheFreqStackPanel, 0, 0, 19);

            double width;
            width = bodeScreenWidth;
            if (width < 0)
            {
                width = 0;
            }

            // Each label gets one tenth of the plot width, and the panel is 60 px wider than the
            // plot. Example: bodeScreenWidth 600 gives 60 px labels and a 660 px panel.
            double widthPerLabel = width / 10;
            stackPanelFreqDivlabels.Width = width + 60;

            labelt0.Width = widthPerLabel;
            labelt1.Width = widthPerLabel;
            labelt2.Width = widthPerLabel;
            labelt3.Width = widthPerLabel;
            labelt4.Width = widthPerLabel;
            labelt5.Width = widthPerLabel;
            labelt6.Width = widthPerLabel;
            labelt7.Width = widthPerLabel;
            labelt8.Width = widthPerLabel;
            labelt9.Width = widthPerLabel;
            labelt10.Width = widthPerLabel;

            // Below 10 px per division, only label 0 stays, spanning all 10 divisions. Below 20
            // px, labels 0, 5 and 10 get 5 divisions each, and below 40 px the even labels get 2.
            // Example: a 300 px plot gives 30 px divisions, so the even labels are 60 px each.
            if (widthPerLabel < 10.0)
            {
                widthPerLabel = 10.0 * widthPerLabel;
                labelt0.Width = widthPerLabel;
                labelt1.Width = 0;
                labelt2.Width = 0;
                labelt3.Width = 0;
                labelt4.Width = 0;
                labelt5.Width = 0;
                labelt6.Width = 0;
                labelt7.Width = 0;
                labelt8.Width = 0;
                labelt9.Width = 0;
                labelt10.Width = 0;
            }
            else
            {
                if (widthPerLabel < 20.0)
                {
                    widthPerLabel = 5.0 * widthPerLabel;
                    labelt0.Width = widthPerLabel;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = widthPerLabel;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                    labelt10.Width = widthPerLabel;
                }
                else
                {
                    if (widthPerLabel < 40.0)
                    {
                        widthPerLabel = 2.0 * widthPerLabel;
                        labelt0.Width = widthPerLabel;
                        labelt1.Width = 0;
                        labelt2.Width = widthPerLabel;
                        labelt3.Width = 0;
                        labelt4.Width = widthPerLabel;
                        labelt5.Width = 0;
                        labelt6.Width = widthPerLabel;
                        labelt7.Width = 0;
                        labelt8.Width = widthPerLabel;
                        labelt9.Width = 0;
                        labelt10.Width = widthPerLabel;
                    }
                }
            }

            // In a linear sweep, the labels are eleven equal steps from start to stop. Example:
            // 100 Hz to 1100 Hz gives a step of 100 Hz, so the labels read 100 Hz through 1.1 KHz.
            double xAxisDeltaF = (stopFrequency - startingFrequency) / 10;
            string[] unit = new string[11];
            double[] xAxiValue = new double[11];

            if (linearSweep)
            {
                for (int i = 0; i < 11; i++)
                {
                    xAxiValue[i] = (startingFrequency + (i) * (xAxisDeltaF));
                }
            }
            else
            {
                // In a log sweep, the labels are successive decades of virtualStartFrequency,
                // multiplied by 10 when startingFrequency is above it. Example: with
                // virtualStartFrequency 1 and a start of 10, the labels read 10, 100, 1000 and so
                // on. The label widths set below replace the linear thinning above.
                int numberMultiplier;
                if (startingFrequency > virtualStartFrequency)
                {
                    numberMultiplier = 10;
                }
                else
                {
                    numberMultiplier = 1;
                }
                for (int i = 0; i < 11; i++)
                {
                    xAxiValue[i] = (numberMultiplier * (Math.Pow(10.0, i))) * (virtualStartFrequency);
                }
                double pow;
                double pow10;
                // pow10 is the number of decades from start to stop, and each decade gets width /
                // pow10. Example: 10 Hz to 100 kHz on 600 px gives pow10 = 4 and 150 px per
                // decade, so labels 0 to 4 are shown and labels 5 to 10 get width 0. Label 0 gets
                // a width whatever pow10 is.
                pow = (stopFrequency) / (startingFrequency);
                pow10 = Math.Log10(pow);
                double widthPerDivision;
                widthPerDivision = width / pow10;

                labelt0.Width = widthPerDivision;
                if (pow10 >= 1.0)
                {
                    labelt1.Width = widthPerDivision;
                }
                else
                {
                    labelt1.Width = 0;
                }
                if (pow10 >= 2.0)
                {
                    labelt2.Width = widthPerDivision;
                }
                else
                {
                    labelt2.Width = 0;
                }
                if (pow10 >= 3.0)
                {
                    labelt3.Width = widthPerDivision;
                }
                else
                {
                    labelt3.Width = 0;
                }
                if (pow10 >= 4.0)
                {
                    labelt4.Width = widthPerDivision;
                }
                else
                {
                    labelt4.Width = 0;
                }
                if (pow10 >= 5.0)
                {
                    labelt5.Width = widthPerDivision;
                }
                else
                {
                    labelt5.Width = 0;
                }
                if (pow10 >= 6.0)
                {
                    labelt6.Width = widthPerDivision;
                }
                else
                {
                    labelt6.Width = 0;
                }
                if (pow10 >= 7.0)
                {
                    labelt7.Width = widthPerDivision;
                }
                else
                {
                    labelt7.Width = 0;
                }
                if (pow10 >= 8.0)
                {
                    labelt8.Width = widthPerDivision;
                }
                else
                {
                    labelt8.Width = 0;
                }
                if (pow10 >= 9.0)
                {
                    labelt9.Width = widthPerDivision;
                }
                else
                {
                    labelt9.Width = 0;
                }
                if (pow10 >= 10.0)
                {
                    labelt10.Width = widthPerDivision;
                }
                else
                {
                    labelt10.Width = 0;
                }
                // The stop-frequency label text is set when three things hold together: more than
                // 0.2 of a decade is left over, each decade is wider than 45 px, and the window is
                // over 700 wide. It is also set when stop is more than 11 decades above
                // plotStartFrequency. Example: 10 Hz to 300 kHz gives pow10 ≈ 4.477, a leftover of
                // 0.477.
                if ((((pow10 - (int)pow10) > 0.2 && widthPerDivision > 45 && Width > 700)) || (Math.Log10(stopFrequency / plotStartFrequency) > 11))
                {
                    string fhertZ = " uHz";
                    string lastLabelFormat = "{0:0.0}";
                    double unitFactor = 1e6;
                    // Each threshold overrides the one before it, so the unit comes from the
                    // largest threshold the stop frequency reaches. Example: 250000 Hz passes the
                    // 1e3 check, so the label reads 250.0 KHz. Anything below 1e-3 stays in uHz,
                    // scaled by 1e6.
                    if (stopFrequency >= 1e-3) { fhertZ = " mHz"; unitFactor = 1e3; }
                    if (stopFrequency >= 1e0) { fhertZ = " Hz"; unitFactor = 1e0; }
                    if (stopFrequency >= 1e3) { fhertZ = " KHz"; unitFactor = 1e-3; }
                    if (stopFrequency >= 1e6) { fhertZ = " MHz"; unitFactor = 1e-6; }
                    labelLogLastLabel.Content = string.Format(lastLabelFormat, stopFrequency * unitFactor) + fhertZ;
                }
            }

            // Each axis label gets its own unit from the same ladder, and the format is always one
            // decimal. Examples: 4700 Hz shows as 4.7 KHz, and 0.02 Hz shows as 20.0 mHz.
            string[] format = new string[11];
            double[] multiplier1 = new double[11];
            for (int i = 0; i < 11; i++)
            {
                unit[i] = " uHz";
                multiplier1[i] = 1e6;
                format[i] = "{0:0.0}";
                if (xAxiValue[i] >= 1e-3) { unit[i] = " mHz"; multiplier1[i] = 1e3; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e0) { unit[i] = " Hz"; multiplier1[i] = 1e0; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e3) { unit[i] = " KHz"; multiplier1[i] = 1e-3; format[i] = "{0:0.0}"; }
                if (xAxiValue[i] >= 1e6) { unit[i] = " MHz"; multiplier1[i] = 1e-6; format[i] = "{0:0.0}"; }
            }

            // A formatting exception writes the method name to the console. Labels assigned before
            // the exception keep their new text, and the ones after keep their old text.
            try
            {
                labelt0.Content = string.Format(format[0], xAxiValue[0] * multiplier1[0]) + unit[0];
                labelt1.Content = string.Format(format[1], xAxiValue[1] * multiplier1[1]) + unit[1];
                labelt2.Content = string.Format(format[2], xAxiValue[2] * multiplier1[2]) + unit[2];
                labelt3.Content = string.Format(format[3], xAxiValue[3] * multiplier1[3]) + unit[3];
                labelt4.Content = string.Format(format[4], xAxiValue[4] * multiplier1[4]) + unit[4];
                labelt5.Content = string.Format(format[5], xAxiValue[5] * multiplier1[5]) + unit[5];
                labelt6.Content = string.Format(format[6], xAxiValue[6] * multiplier1[6]) + unit[6];
                labelt7.Content = string.Format(format[7], xAxiValue[7] * multiplier1[7]) + unit[7];
                labelt8.Content = string.Format(format[8], xAxiValue[8] * multiplier1[8]) + unit[8];
                labelt9.Content = string.Format(format[9], xAxiValue[9] * multiplier1[9]) + unit[9];
                labelt10.Content = string.Format(format[10], xAxiValue[10] * multiplier1[10]) + unit[10];
            }
            catch
            {
                Console.WriteLine("fillTheFreqLabels()");
            }
        }

        /// <summary>
        /// An instance method of class Bode.
        /// This method will hide the Files Utility Menu.
        /// </summary>
        private void hideMenus()
        {
            // Both menus are taken out of mainGrid, the probe options are hidden, and both menu
            // buttons go back to the utility brush. The click handlers below rely on this removal
            // before they add a menu, because adding an element already in a panel's Children
            // throws.
            mainGrid.Children.Remove(filesUtility);
            probeOptions.Visibility = Visibility.Hidden;
            mainGrid.Children.Remove(menuResizedWindowOptions);

            displayResizedWindow.Background = paint.getUtilityBrush();
            files.Background = paint.getUtilityBrush();
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// This method will show the Files Utility Menu.
        /// </summary>
        private void files_Click(object sender, RoutedEventArgs e)
        {
            // hideMenus runs first, so only the files menu is shown and it is not added to
            // mainGrid twice; its button is then highlighted white.
            hideMenus();
            mainGrid.Children.Add(filesUtility);
            files.Background = Brushes.White;
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// This method will show the display options menu.
        /// </summary>
        private void buttonResizedWindowOptions_Click(object sender, RoutedEventArgs e)
        {
            // This works as files_Click does, for the display options menu and its button.
            hideMenus();
            mainGrid.Children.Add(menuResizedWindowOptions);
            displayResizedWindow.Background = Brushes.White;
        }

        /// <summary>
        /// The gain-side and phase-side controls are recolored on every resize. Each control gets
        /// its own new SolidColorBrush.
        /// </summary>
        private void getColors()
        {
            getGainColor();
            getPhaseColor();
        }

        private void getGainColor()
        {
            // All gain or impedance axis labels, zoom buttons, offset buttons and the overload
            // label use bodeGainC.
            buttonGain.Foreground = new SolidColorBrush(bodeGainC);
            buttonGainZoomIn.Foreground = new SolidColorBrush(bodeGainC);
            buttonGainZoomOut.Foreground = new SolidColorBrush(bodeGainC);
            labelv0Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv1Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv2Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv3Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv4Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv5Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv6Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv7Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv8Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv9Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelv10Ch1.Foreground = new SolidColorBrush(bodeGainC);
            labelOverloadUnderloadGainOrImpedance.Foreground = new SolidColorBrush(bodeGainC);
            increaseGainOffset.Foreground = new SolidColorBrush(bodeGainC);
            reduceGainOffset.Foreground = new SolidColorBrush(bodeGainC);
        }

        private void getPhaseColor()
        {
            Color phaseColor = bodePhaseC;
            // When Menu.TDR is set, the phase controls and labels take a fixed color from
            // ColorConverter.getColor instead of bodePhaseC.
            if (Menu.TDR)
            {
                phaseColor = ColorConverter.getColor("#00000000");
            }

            buttonPhase.Foreground = new SolidColorBrush(phaseColor);
            buttonPhaseZoomIn.Foreground = new SolidColorBrush(phaseColor);
            buttonPhaseZoomOut.Foreground = new SolidColorBrush(phaseColor);
            labelv0Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv1Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv2Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv3Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv4Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv5Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv6Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv7Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv8Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv9Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelv10Ch2.Foreground = new SolidColorBrush(phaseColor);
            labelOverloadUnderloadPhase.Foreground = new SolidColorBrush(phaseColor);
            increasePhaseOffset.Foreground = new SolidColorBrush(phaseColor);
            reducePhaseOffset.Foreground = new SolidColorBrush(phaseColor);
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// This method will perform the setup tasks required before exiting the virtual instrument.
        /// </summary>
        private void getClosingSetUP()
        {
            // The order is: reset, mark the menu for a new setup, remove elements from mainGrid,
            // normalize the window, and clear Menu.bode. Then, unless TDR is active, a device
            // command is sent, and last the oscilloscope timer flag is cleared.
            reset();
            Menu.menuSetUpNeedsToBeChanged = true;
            mainGrid.Children.Remove(mBode);
            mainGrid.Children.Remove(c);
            normalizeTheWindow();
            Menu.bode = false;
            if (!Menu.TDR)
            {
                // Six bytes are written into the shared USBDevice.dataOut buffer and then sent
                // with USBDevice.send. Only the buffer's contents at the moment of send matter,
                // not the order the bytes are assigned in.
                USBDevice.dataOut[1] = 0x03;
                USBDevice.dataOut[0] = 0x00;
                USBDevice.dataOut[3] = 0x00;
                USBDevice.dataOut[2] = 0x00;
                USBDevice.dataOut[4] = 0x80;
                USBDevice.dataOut[5] = 0x00;
                USBDevice.send();
            }
            Oscilloscope.stopTheTimer = false;
            GC.Collect();
        }

        /// <summary>
        /// The finalizer of the bodeAnalyzer class.
        /// A garbage collection is forced when the instance is finalized.
        /// </summary>
        ~bodeAnalyzer()
        {
            GC.Collect();
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// This method will perform the setup tasks required before exiting the virtual instrument.
        /// </summary>
        private void bodeAnalyzerWindow_Closed(object sender, EventArgs e)
        {
            // Closing the window runs the full closing setup, including the device command unless
            // TDR is active.
            getClosingSetUP();
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// </summary>
        private void bodeAnalyzerWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change hides the menus. resize runs only when loop is false and
            // numberOfPlots is 1. Changes skipped in other cases are not lost: previousWindowWidth
            // and previousWindowHeight stay unchanged, so the next resize applies the whole
            // built-up difference.
            hideMenus();
            if ((loop == false) && (numberOfPlots == 1))
            {
                resize();
            }
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// </summary>
        private void bodeAnalyzerWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left mouse press anywhere on the window closes any open menu.
            hideMenus();
        }

        /// <summary>
        /// Instance method of bodeAnalyzer Class.
        /// </summary>
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // The exit entry only closes the menus.
            hideMenus();
        }

        #endregion

        #region Disable/Enable_Methods

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will disable the controls.
        /// </summary>
        private void disableControls()
        {
            // This disables all the setup text boxes, the unit, sweep, scale, reference and probe
            // buttons, the zoom buttons, and the files, display, reset, calibrate and help
            // entries. enableControls turns the same controls back on.
            TextBoxIntegrationTime.IsEnabled = false;
            TextBoxMeasuremntResolution.IsEnabled = false;
            TextBoxStartFreq.IsEnabled = false;
            TextBoxStopFreq.IsEnabled = false;
            TextBoxSenseResistor.IsEnabled = false;
            TextBoxSweepAmplitude.IsEnabled = false;
            TextBoxSweepOffset.IsEnabled = false;
            TextBoxSweepResolution.IsEnabled = false;
            buttonStartFrequencyUnit.IsEnabled = false;
            buttonStopFrequencyUnit.IsEnabled = false;
            buttonAC.IsEnabled = false;
            buttonDC.IsEnabled = false;
            buttonLinearSweep.IsEnabled = false;
            buttonLinearScale.IsEnabled = false;
            buttonVerticalLogScale.IsEnabled = false;
            buttonSweepPercent.IsEnabled = false;
            buttonSweepSteps.IsEnabled = false;
            buttonLogSweep.IsEnabled = false;
            buttonCh1IsRef.IsEnabled = false;
            buttonCh2IsRef.IsEnabled = false;
            files.IsEnabled = false;
            buttonFreq.IsEnabled = false;
            buttonGain.IsEnabled = false;
            buttonPhase.IsEnabled = false;
            buttonGainZoomIn.IsEnabled = false;
            buttonGainZoomOut.IsEnabled = false;
            buttonPhaseZoomIn.IsEnabled = false;
            buttonPhaseZoomOut.IsEnabled = false;
            displayResizedWindow.IsEnabled = false;
            buttonDoGain.IsEnabled = false;
            buttonDoImpedance.IsEnabled = false;
            button50OhmImpedance.IsEnabled = false;
            buttonCh1Probe.IsEnabled = false;
            buttonCh2Probe.IsEnabled = false;
            buttonResetResizedWindow.IsEnabled = false;
            calibrateResizedWindow.IsEnabled = false;
            helpResizedWindow.IsEnabled = false;
        }

        /// <summary>
        /// An instance method of class bodeAnalyzer.
        /// This method will enable the controls.
        /// </summary>
        private void enableControls()
        {
            // previousGainRegister is forced to differ from gainRegister, and the three first-time
            // flags are set, so any later comparison of the gain register, offset or amplitude
            // reads as a change.
            previousGainRegister = !gainRegister;
            gainRegisterFirstSetting = true;
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

            TextBoxIntegrationTime.IsEnabled = true;
            TextBoxMeasuremntResolution.IsEnabled = true;
            TextBoxStartFreq.IsEnabled = true;
            TextBoxStopFreq.IsEnabled = true;
            TextBoxSenseResistor.IsEnabled = true;
            TextBoxSweepAmplitude.IsEnabled = true;
            TextBoxSweepOffset.IsEnabled = true;
            TextBoxSweepResolution.IsEnabled = true;
            buttonStartFrequencyUnit.IsEnabled = true;
            buttonStopFrequencyUnit.IsEnabled = true;
            buttonAC.IsEnabled = true;
            buttonDC.IsEnabled = true;
            buttonLinearSweep.IsEnabled = true;
            buttonLogSweep.IsEnabled = true;
            buttonLinearScale.IsEnabled = true;
            buttonVerticalLogScale.IsEnabled = true;
            buttonSweepPercent.IsEnabled = true;
            buttonSweepSteps.IsEnabled = true;
            buttonCh1IsRef.IsEnabled = true;
            buttonCh2IsRef.IsEnabled = true;
            files.IsEnabled = true;
            buttonFreq.IsEnabled = true;
            buttonGain.IsEnabled = true;
            buttonPhase.IsEnabled = true;
            buttonGainZoomIn.IsEnabled = true;
            buttonGainZoomOut.IsEnabled = true;
            buttonPhaseZoomIn.IsEnabled = true;
            buttonPhaseZoomOut.IsEnabled = true;
            displayResizedWindow.IsEnabled = true;
            buttonDoGain.IsEnabled = true;
            buttonDoImpedance.IsEnabled = true;
            button50OhmImpedance.IsEnabled = true;
            buttonCh1Probe.IsEnabled = true;
            buttonCh2Probe.IsEnabled = true;
            // processIsCompleted is set true together with re-enabling the controls;
            // disableControls does not clear it.
            processIsCompleted = true;
            buttonResetResizedWindow.IsEnabled = true;
            calibrateResizedWindow.IsEnabled = true;
            helpResizedWindow.IsEnabled = true;
        }
        #endregion

        #endregion
    }
}
