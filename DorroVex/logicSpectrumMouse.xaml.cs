/*
 * Turns pointer activity over a spectrum plot into live readouts and measurement markers. Each
 * move converts the pointer position into a frequency and a level, shown in labels that follow the
 * pointer. A left press picks the nearest enabled marker, and later moves drag it until the button
 * is released or the pointer leaves. There are two vertical frequency markers and two horizontal
 * level markers. A shared timer's refresh event calls update, which adds or removes each marker
 * pair to match the measurement switches in LogicAnalyzerSpectrumAnalyzer and reloads the channel
 * colour. Marker positions feed the delta labels and the static logicStartPoint and
 * logicStopPoint.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DorroVex;


namespace DorroVex
{
    public partial class logicSpectrumMouse : UserControl
    {
        /// <summary>
        /// The four marker lines are created once here and reused for the control's lifetime; later
        /// code only moves them and adds them to or removes them from mouseGrid.
        /// </summary>
        public logicSpectrumMouse()
        {
            InitializeComponent();
            this.vertical1 = new Line();
            this.vertical2 = new Line();
            this.ch1Horizontal1 = new Line();
            this.ch1Horizontal2 = new Line();

            this.MouseMove += new MouseEventHandler(Mouse_MouseMove);
            this.MouseLeave += new MouseEventHandler(Mouse_MouseLeave);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(Mouse_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(Mouse_MouseLeftButtonUp);
            // update runs on every timer tick from here on; it is what first puts the marker pairs
            // on the grid.
            timer.refresh += new EventHandler(update);
            // The parent window is only reachable once the control is loaded, so the unsubscribe
            // is wired up here. If the control never gets a window, it stays subscribed.
            this.Loaded += (sender, e) =>
            {
                Window parent = Window.GetWindow(this);
                if (parent != null)
                {
                    parent.Closed += (sender2, e2) =>
                    {
                        // A new delegate for the same instance and method compares equal, so this
                        // removes the handler added above.
                        timer.refresh -= new EventHandler(update);
                    };

                }
            };


        }

        SolidColorBrush ch1Color;
        /// <summary>
        /// Drag-target flags. Only the button-down handler sets them, and it sets at most one to
        /// true.
        /// </summary>
        bool vLine1;
        bool vLine2;
        bool ch1Line1;
        bool ch1Line2;

        bool mouseDrag = false;

        /// <summary>
        /// Record whether each marker pair is on the grid, so update adds or removes a pair only
        /// when its switch changes.
        /// </summary>
        bool verticalAdded = false;
        bool ch1HorizontalAdded = false;

        /// <summary>
        /// Last pointer position, stored by the move handler. The button-down handler and the
        /// marker redraws read it rather than the current event position.
        /// </summary>
        double mousePositionX = 0f;
        double mousePositionY = 0f;

        /// <summary>
        /// Frequencies under the two vertical markers, public and static so other code can read the
        /// selected band.
        /// </summary>
        public static double logicStartPoint;
        public static double logicStopPoint;

        Line vertical1, vertical2, ch1Horizontal1, ch1Horizontal2;

        /// <summary>
        /// Picks the marker closest to the last stored pointer position. Vertical markers are
        /// compared by X and horizontal ones by Y, and every later move drags the chosen marker.
        /// </summary>
        void Mouse_MouseLeftButtonDown(Object sender, MouseEventArgs e)
        {
            mouseDrag = true;
            int count = 4;
            double[] values = new double[count];

            double tmp1 = Math.Abs(mousePositionX - vertical1.X1);
            double tmp2 = Math.Abs(mousePositionX - vertical2.X1);
            double tmp3 = Math.Abs(mousePositionY - ch1Horizontal1.Y1);
            double tmp4 = Math.Abs(mousePositionY - ch1Horizontal2.Y1);

            // A disabled pair gets SignalGenerator.numData as its distance, so it loses to any
            // enabled marker that is closer than that.
            if (LogicAnalyzerSpectrumAnalyzer.logicMeasureFreq)
            {
                values[0] = tmp1;
                values[1] = tmp2;

            }
            else
            {
                values[0] = SignalGenerator.numData;
                values[1] = SignalGenerator.numData;

            }
            if (LogicAnalyzerSpectrumAnalyzer.logicCh1MeausreVolt)
            {
                values[2] = tmp3;
                values[3] = tmp4;
            }
            else
            {
                values[2] = SignalGenerator.numData;
                values[3] = SignalGenerator.numData;

            }
            // Linear minimum search. On a tie the lower index wins, so vertical marker 1 beats
            // marker 2 at equal distance.
            int minIndex = 0;
            double minValue = values[minIndex];
            for (int i = 1; i < count; i++)
            {
                if (values[i] < minValue)
                {
                    minValue = values[i];
                    minIndex = i;
                }
            }


            // All flags are cleared first so only the marker chosen below is dragged.
            ch1Line1 = false;
            ch1Line2 = false;
            vLine1 = false;
            vLine2 = false;

            switch (minIndex)
            {
                case 0:
                    if (LogicAnalyzerSpectrumAnalyzer.logicMeasureFreq)
                    {
                        vLine1 = true;
                        verticalLine1();
                    }
                    else
                        vLine1 = false;
                    break;
                case 1:
                    if (LogicAnalyzerSpectrumAnalyzer.logicMeasureFreq)
                    {
                        vLine2 = true;
                        verticalLine2();
                    }
                    else
                        vLine2 = false;
                    break;
                case 2:
                    {
                        ch1Line1 = true;
                        ch1HorizontalLine1();
                        break;
                    }
                case 3:
                    {
                        ch1Line2 = true;
                        ch1HorizontalLine2();
                        break;
                    }
                default:
                    break;

            }



        }

        /// <summary>
        /// Drag redraws run before the new position is read below, so a dragged marker moves to the
        /// position stored by the previous move event.
        /// </summary>
        void Mouse_MouseMove(Object sender, MouseEventArgs e)
        {
            if (mouseDrag)
            {
                if (vLine1)
                {
                    verticalLine1();
                }
                if (vLine2)
                {
                    verticalLine2();
                }
                else if (ch1Line1)
                {
                    ch1HorizontalLine1();
                }
                else if (ch1Line2)
                {
                    ch1HorizontalLine2();
                }
            }




            // The offsets convert window coordinates to plot coordinates, with X measured from the
            // plot's left and Y counted upward from its bottom.
            mousePositionX = e.GetPosition(null).X - 50;
            mousePositionY = 591 - e.GetPosition(null).Y;


            // X and Y above 511 are capped at 511; values below zero become 10.
            if (mousePositionX > 511)
                mousePositionX = 511;
            if (mousePositionX < 0)
                mousePositionX = 10;
            if (mousePositionY > 511)
                mousePositionY = 511;
            if (mousePositionY < 0)
                mousePositionY = 10;

            ch1V.Foreground = ch1Color;

            LabelFreq.Foreground = System.Windows.Media.Brushes.Orange;
            dot.Foreground = System.Windows.Media.Brushes.Orange; ;

            // Flips the labels to the other side of the pointer past half the plot. Past halfway
            // in X they shift 70 left, otherwise 10 right; past halfway in Y they sit 25 below,
            // otherwise 25 above.
            int sign0 = (mousePositionX > SignalGenerator.halfNumData) ? 70 : -10;
            int sign1 = (mousePositionY > SignalGenerator.halfNumData) ? -25 : 25;
            LabelFreq.Margin = new Thickness(mousePositionX - sign0, 0, 0, (mousePositionY + sign1) - 15);
            ch1V.Margin = new Thickness(mousePositionX - sign0, 0, 0, mousePositionY + sign1);
            dot.Margin = new Thickness(mousePositionX - 10, 0, 0, mousePositionY - 42);

            // Linear map from pixel to frequency. For example, with start 0, span 10000 and
            // numData 512, X = 257 gives 256 * 10000 / 512 = 5000 Hz.
            double freqValue = LogicAnalyzerSpectrumAnalyzer.logicStartFrequency + (mousePositionX - 1) * LogicAnalyzerSpectrumAnalyzer.span / SignalGenerator.numData;

            // Each numData/10 pixels is one logicCh1dBDiv, and the level equals logicCh1dBVRange
            // at Y = numData - 3 - numData/10. The reading is in dBV before any unit conversion
            // below.
            double ch1VoltValue = LogicAnalyzerSpectrumAnalyzer.logicCh1dBVRange - ((((SignalGenerator.numData - 3) - mousePositionY) - SignalGenerator.numData / 10) *
              (LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv / (SignalGenerator.numData / 10)));
            string ch1VoltString = " dBV";
            // The unit checks are independent. Each set flag applies its change in turn to the
            // running value, and the last set flag picks the suffix.
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuTrue == true)
            {
                ch1VoltString = " dBu";
                ch1VoltValue += 2.21;
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuVTrue == true)
            {
                ch1VoltString = " dBuV";
                ch1VoltValue += 120;
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuWTrue == true)
            {
                ch1VoltString = " dBuW";
                ch1VoltValue += 43.01;
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicVRMSTrue == true)
            {
                ch1VoltString = " VRMS";
                // Converts dBV to RMS volts: 0 dBV gives 1 V and -20 dBV gives 0.1 V.
                ch1VoltValue = Math.Pow(10, ch1VoltValue / 20);

            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm50True == true)
            {
                // Adds 30 - 10*log10(50), about 13.01, so 0 dBV reads as 13.01 dBm(50). The
                // 600-ohm case below adds about 2.22.
                ch1VoltValue = ch1VoltValue + 30 - 10 * Math.Log10(50.0);
                ch1VoltString = " dBm(50)";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm600True == true)
            {
                ch1VoltValue = ch1VoltValue + 30 - 10 * Math.Log10(600.0);
                ch1VoltString = " dBm(600)";
            }

            LabelFreq.Content = string.Format("{0:0.00}", freqValue) + " Hz";
            // Scale steps: 1500 Hz shows as "1.50 KHz" and 2500000 Hz as "2.50 MHz".
            if (freqValue > 1000)
                LabelFreq.Content = string.Format("{0:0.00}", freqValue / 1000) + " KHz";
            if (freqValue > 1000000)
                LabelFreq.Content = string.Format("{0:0.00}", freqValue / 1000000) + " MHz";

            ch1V.Content = string.Format("{0:0.00}", ch1VoltValue) + ch1VoltString;

            // Small RMS values are rescaled: 0.05 V shows as "50.00mV" and 0.0002 V as "200.00uV".
            if (LogicAnalyzerSpectrumAnalyzer.logicVRMSTrue == true && ch1VoltValue < 1)
            {
                ch1VoltString = "mV"; ;
                ch1V.Content = string.Format("{0:0.00}", ch1VoltValue * 1000) + ch1VoltString;
                if (ch1VoltValue < 0.001)
                {
                    ch1VoltString = "uV"; ;
                    ch1V.Content = string.Format("{0:0.00}", ch1VoltValue * 1000000) + ch1VoltString;
                }

            }


            // Leaves mousePositionY as a top-down coordinate, the form the horizontal markers use.
            // This is the value the next button press and drag read for them, unlike the bottom-up
            // value used for the readout above.
            mousePositionY = e.GetPosition(null).Y - 80;


        }

        /// <summary>
        /// Leaving the control ends any drag and hides the pointer labels by making them
        /// transparent; the labels stay in the layout.
        /// </summary>
        void Mouse_MouseLeave(Object sender, MouseEventArgs e)
        {
            mouseDrag = false;

            LabelFreq.Foreground = System.Windows.Media.Brushes.Transparent;
            ch1V.Foreground = System.Windows.Media.Brushes.Transparent;
            dot.Foreground = System.Windows.Media.Brushes.Transparent;

        }
        void Mouse_MouseLeftButtonUp(Object sender, MouseEventArgs e)
        {
            mouseDrag = false;

        }

        /// <summary>
        /// Level in dBV at a level marker's Y position, using the same scale as the pointer
        /// readout. Marker Y counts down from the top, so the plot height is 511 - y.
        /// </summary>
        private double levelAtMarker(double y)
        {
            // Example: a marker at y = 125 is read as plot height 386, the same Y the pointer
            // readout would use at that spot.
            double plotY = 511 - y;
            return LogicAnalyzerSpectrumAnalyzer.logicCh1dBVRange - ((((SignalGenerator.numData - 3) - plotY) - SignalGenerator.numData / 10) *
              (LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv / (SignalGenerator.numData / 10)));
        }

        /// <summary>
        /// Moves vertical marker 1 to the stored pointer X. The line is removed before it is
        /// re-added because a WPF element cannot be added to a panel's children twice.
        /// </summary>
        void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = mousePositionX;
            vertical1.Y1 = 0;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = SignalGenerator.numData;
            mouseGrid.Children.Add(vertical1);
            // Uses a fixed 512-pixel width. For example, X = 75 with start 0 and span 1000 gives
            // 1000 * 75 / 512 ≈ 146.48 Hz.
            logicStartPoint = LogicAnalyzerSpectrumAnalyzer.logicStartFrequency + (LogicAnalyzerSpectrumAnalyzer.span * (vertical1.X1 / 512));
            double deltaFreq = Math.Abs(vertical2.X1 - vertical1.X1);
            // Pixel gap to frequency. With markers at 75 and 426, span 10000 and numData 512: 351
            // * 10000 / 512 ≈ 6855.47 Hz, shown as "6.86 KHz".
            deltaFreq = deltaFreq * LogicAnalyzerSpectrumAnalyzer.span / SignalGenerator.numData;
            LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq) + " Hz";
            if (deltaFreq > 1000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000) + " KHz";
            if (deltaFreq > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000000) + " MHz";
        }


        /// <summary>
        /// Same as verticalLine1 but for marker 2, which sets logicStopPoint instead.
        /// </summary>
        void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = mousePositionX;
            vertical2.Y1 = 0;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = SignalGenerator.numData;
            mouseGrid.Children.Add(vertical2);
            logicStopPoint = LogicAnalyzerSpectrumAnalyzer.logicStartFrequency + (LogicAnalyzerSpectrumAnalyzer.span * (vertical2.X1 / 512));
            double deltaFreq = Math.Abs(vertical2.X1 - vertical1.X1);
            deltaFreq = deltaFreq * LogicAnalyzerSpectrumAnalyzer.span / SignalGenerator.numData;
            LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq) + " Hz";
            if (deltaFreq > 1000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000) + " KHz";
            if (deltaFreq > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000000) + " MHz";
        }

        /// <summary>
        /// Moves level marker 1 to the stored top-down pointer Y and recomputes the level gap to
        /// marker 2.
        /// </summary>
        void ch1HorizontalLine1()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = (double)1;
            ch1Horizontal1.Y1 = mousePositionY;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Horizontal1.Y1;
            ch1Horizontal1.X2 = (double)SignalGenerator.numData;
            mouseGrid.Children.Add(ch1Horizontal1);
            deltaVoltCh1Label.Foreground = this.ch1Color;
            double volt = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            // Every numData/10 pixels is one division. For example, markers at 125 and 386 with
            // logicCh1dBDiv 10 and numData 512: 261 * 10 * 10 / 512 ≈ 50.98.
            volt = Math.Abs(volt) * 10 * LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv / SignalGenerator.numData;
            // A difference of two levels is the same in every dB unit, so only the label changes.
            string voltString = " dBV";
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuTrue == true)
            {
                voltString = " dBu";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuVTrue == true)
            {
                voltString = " dBuV";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuWTrue == true)
            {
                voltString = " dBuW";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicVRMSTrue == true)
            {
                voltString = " VRMS";
                // In RMS mode the gap is taken between the two levels converted to volts, not from
                // the pixel difference.
                volt = Math.Abs(Math.Pow(10, levelAtMarker(ch1Horizontal2.Y1) / 20) - Math.Pow(10, levelAtMarker(ch1Horizontal1.Y1) / 20));

            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm50True == true)
            {
                voltString = " dBm(50)";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm600True == true)
            {
                voltString = " dBm(600)";
            }
            deltaVoltCh1Label.Content = "Delta V = " + string.Format("{0:0.00}", volt) + voltString;

        }
        /// <summary>
        /// Mirror of ch1HorizontalLine1 for marker 2; both compute the same gap because it uses the
        /// absolute difference.
        /// </summary>
        void ch1HorizontalLine2()
        {
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = (double)1;
            ch1Horizontal2.Y1 = mousePositionY;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Horizontal2.Y1;
            ch1Horizontal2.X2 = (double)SignalGenerator.numData;
            mouseGrid.Children.Add(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = this.ch1Color;

            double volt = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            volt = Math.Abs(volt) * 10 * LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv / SignalGenerator.numData;
            string voltString = " dBV";
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuTrue == true)
            {
                voltString = " dBu";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuVTrue == true)
            {
                voltString = " dBuV";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuWTrue == true)
            {
                voltString = " dBuW";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicVRMSTrue == true)
            {
                voltString = " VRMS";
                volt = Math.Abs(Math.Pow(10, levelAtMarker(ch1Horizontal2.Y1) / 20) - Math.Pow(10, levelAtMarker(ch1Horizontal1.Y1) / 20));

            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm50True == true)
            {
                voltString = " dBm(50)";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm600True == true)
            {
                voltString = " dBm(600)";
            }
            deltaVoltCh1Label.Content = "Delta V = " + string.Format("{0:0.00}", volt) + voltString;

        }

        /// <summary>
        /// Puts both frequency markers at their default X positions, 75 and 426, and shows the
        /// delta label. Lines are added without a prior remove, so this relies on update calling it
        /// only while verticalAdded is false.
        /// </summary>
        private void AddVerticalLines()
        {

            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = 75;
            vertical1.Y1 = 0;
            vertical1.X2 = 75;
            vertical1.Y2 = SignalGenerator.numData;
            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 426;
            vertical2.Y1 = 0;
            vertical2.X2 = 426;
            vertical2.Y2 = SignalGenerator.numData;
            mouseGrid.Children.Add(vertical2);
            LabelDeltaFreq.Foreground = System.Windows.Media.Brushes.Orange;


            // Seeds the shared band edges from the defaults, so they are valid before any drag.
            logicStartPoint = LogicAnalyzerSpectrumAnalyzer.logicStartFrequency + (LogicAnalyzerSpectrumAnalyzer.span * (vertical1.X1 / 512));
            logicStopPoint = LogicAnalyzerSpectrumAnalyzer.logicStartFrequency + (LogicAnalyzerSpectrumAnalyzer.span * (vertical2.X1 / 512));

            double deltaFreq = Math.Abs(vertical2.X1 - vertical1.X1);
            deltaFreq = deltaFreq * LogicAnalyzerSpectrumAnalyzer.span / SignalGenerator.numData;
            LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq) + " Hz";
            if (deltaFreq > 1000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000) + " KHz";
            if (deltaFreq > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + string.Format("{0:0.00}", deltaFreq / 1000000) + " MHz";
            verticalAdded = true;
        }

        /// <summary>
        /// Puts both level markers at their default Y positions, 125 and 386, and shows the gap in
        /// the current unit. Like AddVerticalLines, it relies on the ch1HorizontalAdded guard in
        /// update.
        /// </summary>
        private void AddCh1Horizontal()
        {
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = 125;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = 125;
            ch1Horizontal1.X2 = (double)SignalGenerator.numData;
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = 386;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = 386;
            ch1Horizontal2.X2 = (double)SignalGenerator.numData;
            mouseGrid.Children.Add(ch1Horizontal2);

            double volt = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            deltaVoltCh1Label.Foreground = this.ch1Color;
            volt = Math.Abs(volt) * 10 * LogicAnalyzerSpectrumAnalyzer.logicCh1dBDiv / SignalGenerator.numData;
            string voltString = " dBV";
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuTrue == true)
            {
                voltString = " dBu";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuVTrue == true)
            {
                voltString = " dBuV";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBuWTrue == true)
            {
                voltString = " dBuW";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicVRMSTrue == true)
            {
                voltString = " VRMS";
                volt = Math.Abs(Math.Pow(10, levelAtMarker(ch1Horizontal2.Y1) / 20) - Math.Pow(10, levelAtMarker(ch1Horizontal1.Y1) / 20));

            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm50True == true)
            {
                voltString = " dBm(50)";
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicDBm600True == true)
            {
                voltString = " dBm(600)";
            }
            deltaVoltCh1Label.Content = "Delta V = " + string.Format("{0:0.00}", volt) + voltString;
            ch1HorizontalAdded = true;


        }

        /// <summary>
        /// Removing a line that is not on the grid does nothing, so the label hide and flag reset
        /// always happen.
        /// </summary>
        private void removeCh1Horizontal()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = System.Windows.Media.Brushes.Transparent;
            ch1HorizontalAdded = false;
        }

        private void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            LabelDeltaFreq.Foreground = System.Windows.Media.Brushes.Transparent;
            verticalAdded = false;
        }

        /// <summary>
        /// Runs on each timer tick and brings the grid in line with the switches. Removals are
        /// handled before additions, and each pair changes only when its switch and its added flag
        /// disagree.
        /// </summary>
        void update(object o, EventArgs sender)
        {
            if (!LogicAnalyzerSpectrumAnalyzer.logicMeasureFreq && verticalAdded == true)
            {
                removeVerticalLines();

            }
            if (!LogicAnalyzerSpectrumAnalyzer.logicCh1MeausreVolt && ch1HorizontalAdded == true)
            {

                removeCh1Horizontal();
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicCh1MeausreVolt && ch1HorizontalAdded == false)
            {
                AddCh1Horizontal();
            }
            if (LogicAnalyzerSpectrumAnalyzer.logicMeasureFreq && verticalAdded == false)
            {
                AddVerticalLines();
            }
            // Reloads the channel colour while colouring is unfinished or after a channel change.
            // The change flag is cleared so the reload happens once per change.
            if (!ColorPicker.coloringIsDone || (LogicAnalyzerSpectrumAnalyzer.logicAChannelHasBeenTurned))
            {
                getChannel1PositionArrowColor();
                LogicAnalyzerSpectrumAnalyzer.logicAChannelHasBeenTurned = false;
            }
            // A completed reset also reloads the colour once, then clears its flag.
            if (LogicAnalyzerSpectrumAnalyzer.logicSAresetIsDone == true)
            {
                getChannel1PositionArrowColor();
                LogicAnalyzerSpectrumAnalyzer.logicSAresetIsDone = false;
            }
        }

        /// <summary>
        /// Builds a new brush from LogicAnalyzerSpectrumAnalyzer.logicSAch1C. Lines and labels pick
        /// it up the next time they are drawn or added, while the delta label is updated at once.
        /// </summary>
        private void getChannel1PositionArrowColor()
        {
            this.ch1Color = new SolidColorBrush(LogicAnalyzerSpectrumAnalyzer.logicSAch1C);

            deltaVoltCh1Label.Foreground = ch1Color;
        }

        ~logicSpectrumMouse()
        {
            GC.Collect();
        }
    }
}
