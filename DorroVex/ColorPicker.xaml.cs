/*
 * Lets the user pick a color by pressing and dragging over an image. While the button is held,
 * each mouse move reads the single pixel under the pointer from the image's BitmapSource, moves a
 * marker ellipse to the pointer and stores the pixel as SelectedColor. Mouse down and up toggle
 * the private IsMouseDown gate and the static coloringIsDone flag. Leaving the image after a
 * completed pick raises the static closeColorPallet flag, so other code can poll these statics
 * instead of subscribing to events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input; 
using System.Windows.Media.Imaging;
using System;
 
namespace DorroVex
{
    /// <summary>
    /// Interaction logic for colorPicker.xaml
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        private System.Windows.Ink.DrawingAttributes drawingAttributes = new System.Windows.Ink.DrawingAttributes();
        private Color selectedColor = Colors.Transparent;
        private bool IsMouseDown;
        /// <summary>
        /// Static, so shared by every ColorPicker instance; it is false from mouse down until mouse
        /// up.
        /// </summary>
        public static bool coloringIsDone;
        public static bool closeColorPallet = false;
         
        public ColorPicker()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ColorPicker_Loaded);
        }

        public Color SelectedColor
        {
            get { return selectedColor; }
            private set
            {
                if (selectedColor != value)
                {
                    selectedColor = value;
                }

            }
        }

        private void ColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            SelectedColor = Colors.White;

            // just to set the ellipse at the right position
            ellipsePixel.SetValue(Canvas.LeftProperty, 60d);
            ellipsePixel.SetValue(Canvas.TopProperty, 70d);
        }

        private void CanvImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves with no button held are ignored, so the color only follows a drag that began
            // in CanvImage_MouseDown.
            if (!IsMouseDown) return;
            try
            {
                // get crop from the source image
                var crop = new CroppedBitmap((ColorImage.Source as BitmapSource),
                                             new System.Windows.Int32Rect(
                                             (int)Mouse.GetPosition(CanvImage).X + 9,
                                             (int)Mouse.GetPosition(CanvImage).Y + 2,
                                             1,
                                             1));

                // array to receive the Alpha, Red, Green, Blue values
                byte[] pixel = new byte[4];
                try
                {
                    // Reads the one pixel as four bytes with a stride of 4; if this throws, the
                    // array keeps its zeros and the color set below becomes opaque black.
                    crop.CopyPixels(pixel, 4, 0);

                }
                catch (Exception ex) { }
                // just to update the ellipse position
                ellipsePixel.SetValue(Canvas.LeftProperty, (double)(Mouse.GetPosition(CanvImage).X - 5));
                ellipsePixel.SetValue(Canvas.TopProperty, (double)(Mouse.GetPosition(CanvImage).Y - 5));
                CanvImage.InvalidateVisual();

                // Bytes are taken as blue, green, red, so a BGRA-ordered source is assumed; alpha
                // is always forced to 255 and the source's alpha byte is ignored.
                SelectedColor = Color.FromArgb(255, pixel[2], pixel[1], pixel[0]);
            }
            catch (Exception ex) { ;}
        }
        private void CanvImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ellipsePixel.SetValue(Canvas.LeftProperty, (double)(Mouse.GetPosition(CanvImage).X - 5));
            ellipsePixel.SetValue(Canvas.TopProperty, (double)(Mouse.GetPosition(CanvImage).Y - 5));
            coloringIsDone=false; 
            IsMouseDown = true;
        }

        private void CanvImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            coloringIsDone = true;
        }

        private void CanvImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies to the whole application, not just this canvas, until some
            // code sets it back to null.
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void CanvImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only a leave that follows a completed press and release flags the palette for
            // closing; leaving in the middle of a drag does not.
            if (coloringIsDone) closeColorPallet =true; 
        }
    }
}
