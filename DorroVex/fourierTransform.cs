using System;

namespace DorroVex
{
    /// <summary>
    /// Discrete Fourier transform used by the spectrum, lock-in, phase meter, Bode, VNA, TDR and
    /// arbitrary generator windows. Data are packed as interleaved real and imaginary pairs
    /// (data[2k] = Re, data[2k+1] = Im), so an array of 2N values holds N complex points.
    /// </summary>
    public static class fourierTransform
    {
        /// <summary>
        /// Transforms data in place. forward = true computes X[k] = sum x[n] exp(-2 pi i n k / N),
        /// forward = false the same sum with exp(+2 pi i n k / N). Neither direction is scaled:
        /// callers divide by N themselves. N that is a power of two uses the radix-2 transform,
        /// any other N the chirp-z (Bluestein) form of the same sum.
        /// </summary>
        public static void FFT(double[] data, bool forward)
        {
            int n = data.Length / 2;
            if (n < 2)
                return;
            if ((n & (n - 1)) == 0)
                radix2(data, n, forward);
            else
                bluestein(data, n, forward);
        }

        /// <summary>
        /// Filters a signal of DAC codes in the frequency domain: the codes less offset are
        /// transformed, multiplied bin by bin by the complex response filter (interleaved pairs,
        /// 2 * signal.Length values, negative frequencies in the upper half), transformed back,
        /// and the real part plus offset is written back into signal.
        /// </summary>
        public static void applyFilter(int[] signal, double[] filter, int offset)
        {
            int n = signal.Length;
            double[] data = new double[2 * n];
            for (int i = 0; i < n; i++)
            {
                data[2 * i] = signal[i] - offset;
                data[2 * i + 1] = 0.0;
            }
            FFT(data, true);
            for (int i = 0; i < 2 * n; i += 2)
            {
                double re = data[i] * filter[i] - data[i + 1] * filter[i + 1];
                double im = data[i] * filter[i + 1] + data[i + 1] * filter[i];
                data[i] = re;
                data[i + 1] = im;
            }
            FFT(data, false);
            for (int i = 0; i < n; i++)
            {
                int value = (int)Math.Round(data[2 * i] / n) + offset;
                if (value < 0)
                    value = 0;
                if (value > 2 * offset)
                    value = 2 * offset;
                signal[i] = value;
            }
        }

        private static void radix2(double[] data, int n, bool forward)
        {
            // bit-reversal reordering
            for (int i = 0, j = 0; i < n; i++)
            {
                if (j > i)
                {
                    double tr = data[2 * j], ti = data[2 * j + 1];
                    data[2 * j] = data[2 * i];
                    data[2 * j + 1] = data[2 * i + 1];
                    data[2 * i] = tr;
                    data[2 * i + 1] = ti;
                }
                int m = n >> 1;
                while (m >= 1 && (j & m) != 0)
                {
                    j ^= m;
                    m >>= 1;
                }
                j |= m;
            }
            double sign = forward ? -1.0 : 1.0;
            for (int len = 2; len <= n; len <<= 1)
            {
                double theta = sign * 2.0 * Math.PI / len;
                double wpr = Math.Cos(theta), wpi = Math.Sin(theta);
                int half = len >> 1;
                for (int start = 0; start < n; start += len)
                {
                    double wr = 1.0, wi = 0.0;
                    for (int k = 0; k < half; k++)
                    {
                        int a = 2 * (start + k), b = 2 * (start + k + half);
                        double tr = wr * data[b] - wi * data[b + 1];
                        double ti = wr * data[b + 1] + wi * data[b];
                        data[b] = data[a] - tr;
                        data[b + 1] = data[a + 1] - ti;
                        data[a] += tr;
                        data[a + 1] += ti;
                        double t = wr;
                        wr = t * wpr - wi * wpi;
                        wi = t * wpi + wi * wpr;
                    }
                }
            }
        }

        private static void bluestein(double[] data, int n, bool forward)
        {
            int m = 1;
            while (m < 2 * n - 1)
                m <<= 1;
            double sign = forward ? -1.0 : 1.0;
            // chirp w[k] = exp(sign * i * pi * k^2 / n)
            double[] wr = new double[n], wi = new double[n];
            for (int k = 0; k < n; k++)
            {
                double angle = sign * Math.PI * ((long)k * k % (2L * n)) / n;
                wr[k] = Math.Cos(angle);
                wi[k] = Math.Sin(angle);
            }
            double[] a = new double[2 * m], b = new double[2 * m];
            for (int k = 0; k < n; k++)
            {
                a[2 * k] = data[2 * k] * wr[k] - data[2 * k + 1] * wi[k];
                a[2 * k + 1] = data[2 * k] * wi[k] + data[2 * k + 1] * wr[k];
            }
            b[0] = wr[0];
            b[1] = -wi[0];
            for (int k = 1; k < n; k++)
            {
                b[2 * k] = b[2 * (m - k)] = wr[k];
                b[2 * k + 1] = b[2 * (m - k) + 1] = -wi[k];
            }
            radix2(a, m, true);
            radix2(b, m, true);
            for (int k = 0; k < 2 * m; k += 2)
            {
                double re = a[k] * b[k] - a[k + 1] * b[k + 1];
                double im = a[k] * b[k + 1] + a[k + 1] * b[k];
                a[k] = re;
                a[k + 1] = im;
            }
            radix2(a, m, false);
            for (int k = 0; k < n; k++)
            {
                double re = a[2 * k] / m, im = a[2 * k + 1] / m;
                data[2 * k] = re * wr[k] - im * wi[k];
                data[2 * k + 1] = re * wi[k] + im * wr[k];
            }
        }
    }
}
