using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DorroVex
{
    public partial class arbMessageInsert : UserControl
    {
        private int plotterWidth;
        private int plotterHeight;
        private int fullColor;
        private int[] signal;
        public static int pwidth;
        public static int pheight;
        public static int[] newMessgae;

        public arbMessageInsert()
        {
            this.plotterWidth = 250;
            this.plotterHeight = 250;
            this.fullColor = (int)byte.MaxValue;
            this.InitializeComponent();
            arbMessageInsert.pwidth = this.plotterWidth;
            arbMessageInsert.pheight = this.plotterHeight;
            arbMessageInsert.newMessgae = new int[this.plotterWidth];
            this.signal = new int[this.plotterWidth];
            timer.refresh += new EventHandler(this.update);
            this.Loaded += (RoutedEventHandler)((sender, e) =>
            {
                Window window = Window.GetWindow((DependencyObject)this);
                if (window == null)
                    return;
                window.Closed += (EventHandler)((sender2, e2) => timer.refresh -= new EventHandler(this.update));
            });
            this.reset();
        }

        public void update(object o, EventArgs sender)
        {
            if (!arbMessageSignal.newMessageSignalIsCreated)
                return;
            this.updateImage();
            arbMessageSignal.newMessageSignalIsCreated = false;
        }

        private void reset()
        {
            this.InitializeComponent();
        }

        private void updateImage()
        {
            WriteableBitmap writeableBitmap = new WriteableBitmap((int)this.img.Width, (int)this.img.Height, 96.0, 96.0, PixelFormats.Bgra32, (BitmapPalette)null);
            Int32Rect sourceRect = new Int32Rect(0, 0, (int)this.img.Width, (int)this.img.Height);
            RenderOptions.SetBitmapScalingMode((DependencyObject)this.img, BitmapScalingMode.NearestNeighbor);
            byte[] pixels = new byte[(int)this.img.Width * (int)this.img.Height * writeableBitmap.Format.BitsPerPixel / 4];
            int num3 = 0;
            int num7 = 0;
            int num10 = 1;
            int num12 = this.fullColor;
            int num13 = this.fullColor;
            int num14 = this.fullColor;
            int num15 = this.fullColor / 2;
            for (int index = 0; index < this.plotterWidth; ++index)
            {
                if (arbMessageInsert.newMessgae[index] < 1)
                    arbMessageInsert.newMessgae[index] = 1;
                if (arbMessageInsert.newMessgae[index] > arbMessageInsert.pheight - 1)
                    arbMessageInsert.newMessgae[index] = arbMessageInsert.pheight - 1;
                for (int index2 = 1; index2 < 10; ++index2)
                {
                    int num16 = (index << 2) + index2 * (this.plotterHeight / 10) * 4 * this.plotterWidth;
                    pixels[num16] = (byte)num12;
                    pixels[num16 + 1] = (byte)num13;
                    pixels[num16 + 2] = (byte)num14;
                    pixels[num16 + 3] = (byte)num15;
                }
            }
            for (int index1 = 0; index1 < this.plotterHeight; ++index1)
            {
                for (int index2 = 1; index2 < 10; ++index2)
                {
                    int num16 = (index2 * this.plotterWidth / 10 << 2) + index1 * 4 * this.plotterWidth;
                    pixels[num16] = (byte)num12;
                    pixels[num16 + 1] = (byte)num13;
                    pixels[num16 + 2] = (byte)num14;
                    pixels[num16 + 3] = (byte)num15;
                }
            }
            byte num17 = (byte)this.fullColor;
            byte num18 = (byte)this.fullColor;
            byte num19 = (byte)0;
            byte num20 = (byte)this.fullColor;
            int num21 = arbMessageInsert.newMessgae[0] * 4 * this.plotterWidth;
            pixels[num21] = num17;
            pixels[num21 + 1] = num18;
            pixels[num21 + 2] = num19;
            pixels[num21 + 3] = num20;

            int index3 = 1;

            for (int i = 1; i < this.plotterWidth; ++i)
            {
                int num16 = 1;
                int num22 = (i << 2) + arbMessageInsert.newMessgae[i] * 4 * this.plotterWidth;
                num7 = arbMessageInsert.newMessgae[i] - arbMessageInsert.newMessgae[i - 1];
                if (i == this.plotterWidth - 1 && num7 == 0)
                    num7 = 1;
                if (num7 < 0)
                    num16 = -1;
                if (num7 == 0)
                {
                    ++index3;
                }
                else
                {
                    int num23 = (i - index3 << 2) + arbMessageInsert.newMessgae[i - index3] * 4 * this.plotterWidth;
                    int num24 = num23;
                    num3 = num20 / index3;
                    for (int index1 = 0; index1 < index3; ++index1)
                    {
                        pixels[num23] = num17;
                        pixels[num23 + 1] = num18;
                        pixels[num23 + 2] = num19;
                        pixels[num23 + 3] = num20;
                        num23 = num24 + (index1 << 2);
                        int num25 = num23 + num16 * 4 * this.plotterWidth;
                        if (num10 == num16)
                        {
                            pixels[num25] = num17;
                            pixels[num25 + 1] = num18;
                            pixels[num25 + 2] = num19;

                            byte num26 = (byte)(index1 * num3);
                            if ((int)pixels[num25 + 3] < (int)num26)
                            {
                                pixels[num25 + 3] = num26;
                            }
                            num25 = num23 - num16 * 4 * this.plotterWidth;
                            pixels[num25] = num17;
                            pixels[num25 + 1] = num18;
                            pixels[num25 + 2] = num19;

                            num26 = (byte)(num20 - num26);
                            if ((int)pixels[num25 + 3] < (int)num26)
                                pixels[num25 + 3] = num26;
                        }
                        else
                        {
                            pixels[num25] = num17;
                            pixels[num25 + 1] = num18;
                            pixels[num25 + 2] = num19;
                            pixels[num25 + 3] = num20;
                        }
                        num23 = num24 + (index1 << 2);
                    }
                    num10 = num16;
                    index3 = 1;
                    int num26_2 = (i - 1 << 2) + arbMessageInsert.newMessgae[i - 1] * 4 * this.plotterWidth;
                    int num27 = num26_2;
                    num3 = num20 / (num16 * num7);
                    int num28 = 0;
                    int num30 = 0;
                    while (num26_2 * num16 < num22 * num16)
                    {
                        int num29 = num26_2;
                        pixels[num29] = num17;
                        pixels[num29 + 1] = num18;
                        pixels[num29 + 2] = num19;
                        pixels[num29 + 3] = (byte)this.fullColor;
                        byte num31 = (byte)(num28 * num3);
                        num29 = num26_2 + 4;
                        pixels[num29] = num17;
                        pixels[num29 + 1] = num18;
                        pixels[num29 + 2] = num19;
                        if ((int)pixels[num29 + 3] < (int)num31)
                        {
                            pixels[num29 + 3] = num31;
                        }
                        if (i > 1)
                        {
                            num29 = num26_2 - 4;
                            pixels[num29] = num17;
                            pixels[num29 + 1] = num18;
                            pixels[num29 + 2] = num19;
                        }
                        num31 = (byte)(num20 - num31);
                        if ((int)pixels[num29 + 3] < (int)num31)
                            pixels[num29 + 3] = num31;
                        num26_2 = num27 + (num30 / num7 << 2) + num30 * 4 * this.plotterWidth;
                        ++num28;
                        num30 = num30 + num16;
                    }
                }
            }
            writeableBitmap.WritePixels(sourceRect, (Array)pixels, 4 * this.plotterWidth, 0);
            this.img.Source = (ImageSource)writeableBitmap;
        }



        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow((DependencyObject)this);
            if (window == null)
                return;
            window.Closed += (EventHandler)((sender2, e2) => timer.refresh -= new EventHandler(this.update));
        }
    }
}
