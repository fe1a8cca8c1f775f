/*
 * Draws and drives measurement cursors over a lock-in spectrum display: two orange vertical lines
 * read frequency and two horizontal lines in the channel-1 colour read level, each pair with a
 * delta label. A handler on the shared timer.refresh tick adds or removes each pair as
 * lockIn.LmeasureFreq and lockIn.Lch1MeausreVolt change, rebuilds them after a resize and
 * refreshes the channel colour. The mouse handlers share the stored pointer position and the grab
 * flags. Pressing the left button picks the nearest enabled cursor, moving keeps dragging it, and
 * release or leaving ends the drag. Hovering also shows the frequency and level under the pointer
 * in the selected unit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorroVex
{
    public partial class lockInMouse : UserControl
    {
        /// <summary>
        /// Brush for the horizontal cursors and the level delta label. It stays null until the
        /// first refresh tick builds it from lockIn.Lch1C, and it is transparent while channel 1 is
        /// off.
        /// </summary>
        private SolidColorBrush ch1Color;
        private Line vertical1;
        private Line vertical2;
        private Line ch1Horizontal1;
        private Line ch1Horizontal2;
        /// <summary>
        /// Grab flags: button-down clears all four and sets at most one, and the move handler uses
        /// it to pick the cursor to drag.
        /// </summary>
        private bool vLine1, vLine2;
        private bool ch1Line1, ch1Line2;
        private bool mouseDrag;
        /// <summary>
        /// Whether each cursor pair is currently in mouseGrid, so update adds or removes a pair
        /// only once per change of the measure flags.
        /// </summary>
        private bool verticalAdded;
        private bool ch1HorizontalAdded;
        /// <summary>
        /// Last pointer position in window coordinates. X is raw, while Y is stored with a fixed
        /// upward shift set in the move handler.
        /// </summary>
        private double mousePositionX;
        private double mousePositionY;

        /// <summary>
        /// Frequencies under the first and second vertical cursors, recomputed each time either
        /// cursor is placed or moved.
        /// </summary>
        public  static double                startPoint, stopPoint; 
        /// <summary>
        /// Set after the control adopts a new screen size; nothing in this class clears it.
        /// </summary>
        public static  bool LmouseGridSizeIsChanged =false;
	

        //constructor

        public lockInMouse()
        {
            this.InitializeComponent();
            // Starts as a square of SignalGenerator.numData pixels; the first resize pass replaces
            // this with lockIn's screen size.
            this.Width  = SignalGenerator.numData;
            this.Height = SignalGenerator.numData;
            vertical1   = new Line();
            vertical2   = new Line();
            ch1Horizontal1 = new Line();
            ch1Horizontal2 = new Line();
            MouseMove            += Mouse_MouseMove;
            MouseLeave           += Mouse_MouseLeave;
            MouseLeftButtonDown  += Mouse_MouseLeftButtonDown;
            MouseLeftButtonUp    += Mouse_MouseLeftButtonUp;
            // timer.refresh is static, so it keeps a reference to this control until the handler
            // is removed; the Loaded hook detaches it when the host window closes.
            timer.refresh        +=update;
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) => { timer.refresh -= update; };
            };
        }

        /// <summary>
        /// Starts a drag only when the pointer is more than 50 pixels from the window's left edge,
        /// the same offset that turns window X into plot X for the cursors.
        /// </summary>
        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            int w = (int)mousePositionX-50;
            if (w > 0)
            {
                mouseDrag = true;
                int nD = 4;
                // Distances from the pointer to each cursor along the axis that cursor moves on: X
                // for the vertical pair, Y for the horizontal pair.
                double[] distArray = new double[nD];

                double d0 = Math.Abs(mousePositionX - vertical1.X1);
                double d1 = Math.Abs(mousePositionX - vertical2.X1);
                double d2 = Math.Abs(mousePositionY - ch1Horizontal1 .Y1);
                double d3 = Math.Abs(mousePositionY - ch1Horizontal2 .Y1);

                if (lockIn.LmeasureFreq){
                    distArray[0] = d0;
                    distArray[1] = d1;
                }else{
                    // A disabled pair gets 1e6, so a nearer cursor of the enabled pair wins the
                    // search below.
                    distArray[0] = 1e6;
                    distArray[1] = 1e6;
                }

                if (lockIn.Lch1MeausreVolt){
                    distArray[2] = d2;
                    distArray[3] = d3;
                }else{
                    distArray[2] = 1e6;
                    distArray[3] = 1e6;
                }

                // Linear search for the smallest distance. Example: 10 px from vertical2 and 4 px
                // from ch1Horizontal1 gives p = 2. The strict comparison keeps the lower index on
                // a tie. With both pairs disabled every entry is 1e6, p stays 0, and case 0 grabs
                // nothing.
                int p = 0;
                double minVal = distArray[p];
                for (int i = 1; i < nD; i++)
                {
                    if (distArray[i] < minVal)
                    {
                        minVal = distArray[i];
                        p = i;
                    }
                }
                // Clear every grab flag first so only the chosen cursor follows the pointer.
                ch1Line1   = false;
                ch1Line2   = false;
                vLine1 = false;
                vLine2 = false;
                switch (p)
                {
                    case 0:
                        if(lockIn.LmeasureFreq)
                        { 
                            vLine1 = true;
                            // Moving the cursor right away makes it jump to the click position
                            // instead of waiting for the first move event.
                            verticalLine1();
                        }else{ 
                            vLine1 = false; 
                        }
                        break;
                    case 1:
                        if(lockIn.LmeasureFreq){ 
                            vLine2 = true;
                            verticalLine2();
                        }
                        else{ 
                            vLine2 = false; 
                        }
                        break;
                    case 2:
                        ch1Line1 = true;
                        ch1HorizontalLine1();
                        break;
                    case 3:
                        ch1Line2 = true;
                        ch1HorizontalLine2();
                        break;
                }
            }
        }

        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            // The drag uses the position stored by the previous move or button-down event, because
            // the new position is read only after this block.
            if (mouseDrag)
            {
                if (vLine1)
                    verticalLine1();
                if (vLine2)
                    verticalLine2();
                else if(ch1Line1)
                    ch1HorizontalLine1();
                else if(ch1Line2)
                    ch1HorizontalLine2();
            }

            // GetPosition(null) gives coordinates relative to the window; the 30-pixel Y shift is
            // used for the readout below.
            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y-30;

            ch1V.Foreground = ch1Color;
            LabelFreq.Foreground = Brushes.Orange;
            dot.Foreground = Brushes.Orange;
            dot.Foreground = Brushes.Transparent;

            int mover;
            int movex;
            double fr;
            double v11;

            // Pointer X inside the plot: left of the plot it is clamped to 0 and any drag ends.
            int mX = (int)mousePositionX-50;
            if(mX<0)
            {
                mX = 0;
                mouseDrag = false;
            }
            // Pointer height above the plot bottom, used as the labels' bottom margin and as the
            // vertical coordinate of the level formula.
            int mY = (int)(this.Height +48 -((int)mousePositionY));
            // Labels go left of the pointer in the right half (margin mX - 70) and right of it
            // otherwise (mX + 10). They go below the pointer in the upper half and above it in the
            // lower half.
            if (mX > this.Width / 2)
                movex = 70;
            else
                movex = -10;
            if (mY > this.Height / 2)
                mover = -25;
            else
                mover = 25;
            LabelFreq.Margin = new Thickness(mX - movex, 0, 0, mY + mover - 15);
            ch1V.Margin = new Thickness(mX - movex, 0, 0, mY + mover);
            dot.Margin = new Thickness(mX - 10, 0, 0, mY - 44);

            // Linear pixel-to-frequency map. Example: Width 500, start 0 Hz, span 10000 Hz and mX
            // 250 give 5000 Hz, shown below as 5.00 KHz.
            fr = lockIn.LstartFrequency + (((double)mX * lockIn.Lspan) / this.Width);
            // A tenth of the height is one division of Lch1dBDiv, and a point one division below
            // the top reads Lch1dBVRange. Example: Height 500, Lch1dBDiv 10, range 0 and mY 400
            // give 0 - (500-400-50)*(10/50) = -10 dBV.
            v11 = lockIn.Lch1dBVRange - ((this.Height-mY-this.Height/10) * (lockIn.Lch1dBDiv / (this.Height / 10.0)));
            string probeType = "V";
            if (!Oscilloscope.ch1VoltageProbe)
                probeType = "A";
            // v11 starts in dBV, and each set unit flag below replaces the label and adds its
            // offset. The checks run in order, so if several flags are set the last label wins and
            // the offsets add up.
            string probeTypeLabel = " dBV";
            if (lockIn.LdBVTrue)
                probeTypeLabel = " dB" + probeType;

            if (lockIn.LdBuTrue)
            {
                probeTypeLabel = " dBu";
                v11 = v11 + 2.21;
            }

            if (lockIn.LdBuVTrue)
            {
                probeTypeLabel = " dBu" + probeType;
                v11 = v11 + 120;
            }
            if (lockIn.LdBuWTrue)
            {
                probeTypeLabel = " dBuW";
                v11 = v11 + 43.01;
            }

            if (lockIn.LVRMSTrue)
            {probeTypeLabel = " " + probeType + "RMS";
             // VRMS turns the dB value into a linear amplitude, 10^(dB/20); -20 becomes 0.1.
             v11 = Math.Pow(10, (v11) / 20);}

            if (lockIn.LdBm50True)
            {v11 = v11 + 30 - 10 * Math.Log10(50);
                probeTypeLabel = " dBm";}
            if (lockIn.LdBm600True)
            {v11 = v11 + 30 - 10 * Math.Log10(600);
                probeTypeLabel = " dBm";}

            LabelFreq.Content = String.Format("{0:0.00}", fr) + " Hz";
            // Each larger threshold overwrites the previous text, so 2500000 Hz ends as 2.50 MHz.
            if (fr > 1000)
                LabelFreq.Content = String.Format("{0:0.00}", fr / 1000) + " KHz";
            if (fr > 1000000)
                LabelFreq.Content = String.Format("{0:0.00}", fr / 1000000) + " MHz";

                ch1V.Content = String.Format("{0:0.00}", v11) + probeTypeLabel;

            // Small RMS values get a milli or micro prefix: 0.1 shows as 100.00mV and 0.0005 as
            // 500.00uV.
            if ((lockIn.LVRMSTrue) && v11 < 1)
            {probeTypeLabel = "m" + probeType;
                ch1V.Content = String.Format("{0:0.00}", 1000.00 * (v11)) + probeTypeLabel;
                if (v11 < 0.001)
                {probeTypeLabel = "u" + probeType;
                    ch1V.Content = String.Format("{0:0.00}", 1000000.00 * (v11)) + probeTypeLabel;}
            }
            // The stored Y is finally replaced with an 80-pixel shift, and button-down and the
            // next drag place horizontal cursors from that value.
            mousePositionY = e.GetPosition(null).Y-80;
        }

        /// <summary>
        /// Leaving ends any drag and hides the hover readouts; the cursors themselves stay.
        /// </summary>
        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseDrag = false;
            LabelFreq.Foreground = Brushes.Transparent;
            ch1V.Foreground = Brushes.Transparent;
            dot.Foreground = Brushes.Transparent;
        }

        private void Mouse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            mouseDrag = false;
        }

        /// <summary>
        /// Moves the first frequency cursor to the pointer, then updates startPoint and the
        /// frequency delta label.
        /// </summary>
        private void verticalLine1()
        {
            // The line is taken out before being added again, because adding an element that is
            // already a child of the grid throws.
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = mousePositionX-50;
            vertical1.Y1 = 0;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Add(vertical1);

            // X1 is plot-relative, so X1/Width is the fraction of the span. Example: start 1000
            // Hz, span 8000 Hz and X1 = Width/4 give 3000 Hz.
            startPoint = lockIn.LstartFrequency + (lockIn.Lspan * (vertical1.X1 / this.Width));

            double diffFr;
            // The delta uses the pixel gap to the other cursor, on whichever side it lies, scaled
            // like the frequency map.
            diffFr = Math.Abs(vertical2.X1 - vertical1.X1);
            diffFr = (diffFr * lockIn.Lspan) / this.Width;
            LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr) + " Hz";
            if (diffFr > 1000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000) + " KHz";
            if (diffFr > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000000) + " MHz";
        }

        /// <summary>
        /// Same as verticalLine1 for the second cursor, setting stopPoint instead.
        /// </summary>
        private void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = mousePositionX-50;
            vertical2.Y1 = 0;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Add(vertical2);

            stopPoint = lockIn.LstartFrequency + (lockIn.Lspan * (vertical2.X1 / this.Width));

            double diffFr;
            diffFr = Math.Abs(vertical2.X1 - vertical1.X1);
            diffFr = (diffFr * lockIn.Lspan) / this.Width;
            LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr) + " Hz";
            if (diffFr > 1000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000) + " KHz";
            if (diffFr > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000000) + " MHz";
        }

        /// <summary>
        /// Moves the first level cursor to the stored pointer Y and refreshes the level delta
        /// label.
        /// </summary>
        private void ch1HorizontalLine1()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = mousePositionY ;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Horizontal1.Y1;
            ch1Horizontal1.X2 = this.Width ;                                 
            mouseGrid.Children.Add(ch1Horizontal1);

            deltaVoltCh1Label.Foreground = ch1Color;
            double diffVol;
            diffVol = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            diffVol = Math.Abs(diffVol) * 10 * lockIn.Lch1dBDiv / this.Height;
            string probeType = "V";
            if (!Oscilloscope.ch1VoltageProbe)
                probeType = "A";
            string probeTypeLabel = " dBV";
            if (lockIn.LdBVTrue)
                probeTypeLabel = " dB" + probeType;

            // A difference of two levels is the same in every dB unit, so no unit offset is added.
            if (lockIn.LdBuTrue)
            {
                probeTypeLabel = " dBu";
            }

            if (lockIn.LdBuVTrue)
            {
                probeTypeLabel = " dBu" + probeType;
            }
            if (lockIn.LdBuWTrue)
            {
                probeTypeLabel = " dBuW";
            }

            // In VRMS mode the dB gap is shown as an amplitude ratio: 20 dB becomes 10.00.
            if (lockIn.LVRMSTrue)
            {
                probeTypeLabel = " " + probeType + "RMS";
                diffVol = Math.Pow(10, (diffVol) / 20);
            }

            // The dBm modes keep the dB gap and only name the load in the label.
            if (lockIn.LdBm50True)
            {probeTypeLabel = " dBm(50)";}
            if (lockIn.LdBm600True)
            {probeTypeLabel = " dBm(600)";}
            deltaVoltCh1Label.Content = "Delta " + probeType + " = " + String.Format("{0:0.00}", diffVol) + probeTypeLabel;
        }

        /// <summary>
        /// Same as ch1HorizontalLine1 for the second level cursor; both take the delta from the gap
        /// between the two lines.
        /// </summary>
        private void ch1HorizontalLine2()
        {
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = mousePositionY ;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Horizontal2.Y1;
            ch1Horizontal2.X2 = this.Width;
            mouseGrid.Children.Add(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = ch1Color;
            double diffVol;
            diffVol = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            diffVol = Math.Abs(diffVol) * 10 * lockIn.Lch1dBDiv / this.Height;
            string probeType = "V";
            if (!Oscilloscope.ch1VoltageProbe)
                probeType = "A";
            string probeTypeLabel = " dBV";
            if (lockIn.LdBVTrue)
                probeTypeLabel = " dB" + probeType;

            if (lockIn.LdBuTrue)
            {
                probeTypeLabel = " dBu";
            }

            if (lockIn.LdBuVTrue)
            {
                probeTypeLabel = " dBu" + probeType;
            }
            if (lockIn.LdBuWTrue)
            {
                probeTypeLabel = " dBuW";
            }

            if (lockIn.LVRMSTrue)
            {probeTypeLabel = " " + probeType + "RMS";
             diffVol = Math.Pow(10, (diffVol) / 20);}

            if (lockIn.LdBm50True)
            {probeTypeLabel = " dBm(50)";}
            if (lockIn.LdBm600True)
            {probeTypeLabel = " dBm(600)";}
            deltaVoltCh1Label.Content = "Delta " + probeType + " = " + String.Format("{0:0.00}",diffVol) + probeTypeLabel;
        }

        /// <summary>
        /// Places both frequency cursors at their defaults, one eighth in from each side, and sets
        /// startPoint, stopPoint and the delta label. Callers check verticalAdded first, because
        /// the lines are added without being taken out.
        /// </summary>
        private void AddVerticalLines()
        {
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = this.Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = this.Width / 8;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Add(vertical1);
            
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 7 * this.Width / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * this.Width / 8;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Add(vertical2);

            LabelDeltaFreq.Foreground = Brushes.Orange;

            startPoint = lockIn.LstartFrequency + (lockIn.Lspan * (vertical1.X1 / this.Width));
            stopPoint = lockIn.LstartFrequency + (lockIn.Lspan * (vertical2.X1 / this.Width));

            double diffFr;
            diffFr = Math.Abs(vertical2.X1 - vertical1.X1);
            // The default gap is three quarters of the width, so the delta is 0.75 of the span; a
            // 10000 Hz span shows 7.50 KHz.
            diffFr = (diffFr * lockIn.Lspan) / this.Width;

            LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr) + " Hz";
            if (diffFr > 1000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000) + " KHz";
            if (diffFr > 1000000)
                LabelDeltaFreq.Content = "Delta F = " + String.Format("{0:0.00}", diffFr / 1000000) + " MHz";
            verticalAdded = true;
        }

        /// <summary>
        /// Places the level cursors at one and two thirds of the height and shows their delta;
        /// callers check ch1HorizontalAdded as for AddVerticalLines.
        /// </summary>
        private void AddCh1Horizontal()
        {
            // ch1Color is set by update before any path reaches this call.
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = this.Height / 3;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = this.Height / 3;
            ch1Horizontal1.X2 = this.Width ;
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = 2* this.Height / 3;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = 2 * this.Height / 3;
            ch1Horizontal2.X2 = this.Width;
            mouseGrid.Children.Add(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = ch1Color;
            double diffVol;
            diffVol = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);
            // The default gap is a third of the height, 3.33 divisions; with Lch1dBDiv 10 that is
            // 33.33 dB.
            diffVol = Math.Abs(diffVol) * 10 * lockIn.Lch1dBDiv / this.Height;
            string probeType = "V";
            if (!Oscilloscope.ch1VoltageProbe)
                probeType = "A";
            string probeTypeLabel = " dBV";
            if (lockIn.LdBVTrue)
                probeTypeLabel = " dB" + probeType;

            if (lockIn.LdBuTrue)
            {
                probeTypeLabel = " dBu";
            }

            if (lockIn.LdBuVTrue)
            {
                probeTypeLabel = " dBu" + probeType;
            }
            if (lockIn.LdBuWTrue)
            {
                probeTypeLabel = " dBuW";
            }

            if (lockIn.LVRMSTrue)
            {probeTypeLabel = " " + probeType + "RMS";
             diffVol = Math.Pow(10, (diffVol) / 20);}

            if (lockIn.LdBm50True)
            {probeTypeLabel = " dBm(50)";}
            if (lockIn.LdBm600True)
            {probeTypeLabel = " dBm(600)";}
            deltaVoltCh1Label.Content = "Delta " + probeType + " = " + String.Format("{0:0.00}", diffVol) + probeTypeLabel;
            ch1HorizontalAdded = true;
        }
        
        /// <summary>
        /// Takes the level cursors out of the grid and hides their label. The Line objects are kept
        /// for reuse.
        /// </summary>
        private void removeCh1Horizontal()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = Brushes.Transparent;
            ch1HorizontalAdded = false;
        }

        /// <summary>
        /// Same as removeCh1Horizontal for the frequency cursors and their label.
        /// </summary>
        private void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            LabelDeltaFreq.Foreground = Brushes.Transparent;
            verticalAdded = false;
        }

        /// <summary>
        /// Runs on each timer.refresh tick to bring the overlay in line with the lockIn settings.
        /// The colour is built before any horizontal line uses it, and a resize is handled before
        /// the add/remove checks. Removals run before additions.
        /// </summary>
        private void update(object o, EventArgs sender)
        {
            if (ch1Color == null)
                getChannel1PositionArrowColor();
            // One-shot request from the lock-in view, cleared here so the rebuild runs once per
            // resize.
            if (lockIn.LwindowResizingIstakingPlaceForTheMouse)
            {
                getTheAdjustmentsForTheWindowResizing();
                lockIn.LwindowResizingIstakingPlaceForTheMouse = false;
            }

            if (!lockIn.LmeasureFreq)
            {
                if (verticalAdded)
                    removeVerticalLines();
            }

            if (!lockIn.Lch1MeausreVolt)
            {
                if (ch1HorizontalAdded)
                    removeCh1Horizontal();
            }

            if (lockIn.Lch1MeausreVolt)
            {
                if (!ch1HorizontalAdded)
                 AddCh1Horizontal();
            }

            if (lockIn.LmeasureFreq)
            {
                if (!verticalAdded)
                 AddVerticalLines();
            }

            // While colouring is not done, the brush is rebuilt on every tick so the cursors pick
            // up colour changes.
            if (!ColorPicker.coloringIsDone)
            {
                getChannel1PositionArrowColor();
            }

            // After a reset the colour is read again once and the flag is cleared.
            if (lockIn.LresetIsDone)
            {
                getChannel1PositionArrowColor();
                lockIn.LresetIsDone = false;
            }        
        } 

        /// <summary>
        /// Builds the channel-1 brush and applies it to both level cursors and their label. A
        /// transparent brush hides them while channel 1 is off without removing them.
        /// </summary>
        private void getChannel1PositionArrowColor()
        {
            ch1Color = new SolidColorBrush(lockIn.Lch1C);
            if (!Oscilloscope.ch1On)
            {
                ch1Color = Brushes.Transparent;
            }
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal2.Stroke = ch1Color;
            deltaVoltCh1Label.Foreground = ch1Color;
        }	
	
        /// <summary>
        /// Adopts lockIn's screen size, then removes and re-adds each enabled pair. Cursors return
        /// to their default positions, and the deltas are recomputed for the new size.
        /// </summary>
        private void getTheAdjustmentsForTheWindowResizing()
        {
            this.Width = lockIn.LspectrumScreenWidth;
            this.Height = lockIn.LspectrumScreenHeight;
            mouseGrid.Width = lockIn.LspectrumScreenWidth;
            mouseGrid.Height = lockIn.LspectrumScreenHeight;
            LabelDeltaFreq.Margin = new Thickness(0, 0, 0, 0);
            deltaVoltCh1Label.Margin = new Thickness(0, 0, 0, 0);
            if (verticalAdded)
            {
                removeVerticalLines();
            }
            
            if (ch1HorizontalAdded)
            {
                removeCh1Horizontal();
            }
            if (lockIn.Lch1MeausreVolt)
            {
                AddCh1Horizontal();
            }
            if (lockIn.LmeasureFreq)
            {
                AddVerticalLines();
            }
            LmouseGridSizeIsChanged = true;
            
            
        }
        /// <summary>
        /// The finalizer requests a full garbage collection when the control is finalized.
        /// </summary>
        ~lockInMouse()
    {
        GC.Collect();
    }
	}
}
