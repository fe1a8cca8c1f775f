/*
 * Applies one of twelve window shapes in place to a sample buffer, chosen by an index from 0 to
 * 11; any other index leaves the buffer unchanged. win works on integer samples and truncates each
 * product toward zero, while windowFunction works on doubles and in most cases then multiplies by
 * a gain so the windowed signal keeps roughly its average level. The two classes share the index
 * numbering but not every formula: win's case 0 tapers only the outer tenths, and its Gaussians
 * measure position against n rather than n - 1.
 */
using System;

namespace DorroVex
{
    class win
    {
        /// <summary>
        /// Most weights use i / nHalf, where nHalf is n - 1, so the last sample gets the same
        /// weight as the first.
        /// </summary>
        public static void Windows(int whichFunction, int[] input)
        {
            int n = input.Length;
            int nHalf = n - 1;

            switch (whichFunction)
            {
                case 0:
                    // Example with n = 100: nHalf0 = 10 and n90 = 90, so samples 0–9 rise from
                    // weight 0 to about 0.99, samples 90–99 fall back to 0, and the middle 80 keep
                    // their values.
                    int nHalf0 = (int)(0.1 * n);
                    int n90 = (int)(0.9 * n);

                    for (int i = 0; i < nHalf0; i++)
                    {
                        input[i] = (int)((0.5 - 0.5 * Math.Cos(2.0 * Math.PI * i / (2.0 * nHalf0 - 1))) * input[i]);
                    }

                    for (int i = n90; i < n; i++)
                    {
                        input[i] = (int)((0.5 - 0.5 * Math.Cos(2.0 * Math.PI * (n - 1 - i) / (2.0 * nHalf0 - 1))) * input[i]);
                    }
                    break;
                case 1:
                    // With n = 8 and i = 0..3, the first half is scaled by 0, 0.25, 0.5, 0.75 and
                    // the second half by 1, 0.75, 0.5, 0.25; an input of 10 at i = 1 becomes 2,
                    // because 2.5 is truncated.
                    for (int i = 0; i < n / 2; i++)
                    {
                        input[i] = (int)(((double)i / (n / 2)) * input[i]);
                        input[i + n / 2] = (int)((1.0 - (double)i / (n / 2)) * input[i + n / 2]);
                    }
                    break;
                case 2:
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)((0.42 - 0.5 * Math.Cos(2.0 * Math.PI * i / (nHalf)) + 0.08 * Math.Cos(4.0 * Math.PI * i / (double)(nHalf))) * input[i]);
                    }
                    break;
                case 3:
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)((0.35875 - 0.48829 * Math.Cos(2.0 * Math.PI * i / (double)nHalf) + 0.14128 * Math.Cos(4.0 * Math.PI * i / (double)nHalf) - 0.01168 * Math.Cos(6.0 * Math.PI * i / (double)nHalf)) * input[i]);
                    }
                    break;
                case 4:
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)((1.0 - 1.93 * Math.Cos(2.0 * Math.PI * i / (double)nHalf) + 1.29 * Math.Cos(4.0 * Math.PI * i / (double)nHalf) - 0.388 * Math.Cos(6.0 * Math.PI * i / (double)nHalf) + 0.032 * Math.Cos(8.0 * Math.PI * i / (double)nHalf)) * input[i]);
                        // At the centre every cosine term adds, so the peak weight is 1 + 1.93 +
                        // 1.29 + 0.388 + 0.032 = 4.64; dividing brings that peak back to 1, and
                        // truncation happens after both steps.
                        input[i] = (int)(input[i] / 4.64);
                    }
                    break;
                case 5:
                    double Alpha5 = -12.5;
                    for (int i = 0; i < n; i++)
                    {
                        // The exponent equals Alpha * (x - 0.5)² with x = i / n, so the weight is
                        // 1 at mid-buffer and exp(-12.5 / 4) ≈ 0.044 at i = 0.
                        input[i] = (int)(Math.Exp(Alpha5 * (0.25 + ((double)i / (double)n) * ((double)i / (double)n) - (double)i / (double)n)) * input[i]);
                    }
                    break;
                case 6:
                    double Alpha6 = -24.5;
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)(Math.Exp(Alpha6 * (0.25 + ((double)i / (double)n) * ((double)i / (double)n) - (double)i / (double)n)) * input[i]);
                    }
                    break;
                case 7:
                    double Alpha7 = -40.5;
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)(Math.Exp(Alpha7 * (0.25 + ((double)i / (double)n) * ((double)i / (double)n) - (double)i / (double)n)) * input[i]);
                    }
                    break;
                case 8:
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)((0.54 - 0.46f * Math.Cos(2.0 * Math.PI * i / (double)nHalf)) * input[i]);
                    }
                    break;
                case 9:
                    for (int i = 0; i < n; i++)
                    {
                        input[i] = (int)((0.5 - 0.5 * Math.Cos(2.0 * Math.PI * i / (double)nHalf)) * input[i]);
                    }
                    break;
                case 10:
                    for (int i = 0; i < n; i++)
                    {
                        // This form uses period n rather than nHalf, so the first weight is 0.402
                        // - 0.498 + 0.098 + 0.001 = 0.003 and the last sample is not an exact
                        // mirror of it.
                        input[i] = (int)((0.402 - 0.498 * Math.Cos(2.0 * Math.PI * i / (double)n) + 0.098 * Math.Cos(4.0 * Math.PI * i / (double)n) + 0.001 * Math.Cos(6.0 * Math.PI * i / (double)n)) * input[i]);
                    }
                    break;
                case 11:
                    for (int i = 0; i < n; i++)
                    {
                        // 4x(1 - x) with x = i / n peaks at 1 when i = n / 2; at i = n / 4 the
                        // weight is 0.75.
                        input[i] = (int)(((4.0 * (double)(i) / (double)n) * (1.0 - (double)(i) / (double)n)) * input[i]);
                    }
                    break;

                default:
                    break;

            }
        }

    }

    class windowFunction
    {
        /// <summary>
        /// Same index numbering as win.Windows, but the samples stay as doubles and most cases
        /// rescale after weighting, so the result is a gain-corrected buffer rather than a bare
        /// taper.
        /// </summary>
        public static void Windows(int whichFunction, double[] input)
        {
            int n = input.Length;
            int nHalf = n - 1;

            switch (whichFunction)
            {
                case 0: // Rectangle
                    for (int i = 0; i < n / 2; i++)
                    {
                        input[i] *= 1;
                    }
                    break;
                case 1: // Triangle
                    for (int i = 0; i < n / 2; i++)
                    {
                        // The triangle averages 0.5 over the buffer, and the loop below doubles
                        // every sample to restore that average.
                        input[i] *= (double)(i) / (double)(n / 2);
                        input[i + n / 2] *= (double)(1.0 - (double)(i) / (double)(n / 2));
                    }
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= 2.0;
                    }

                    break;
                case 2: // Blackman
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(0.42 - 0.5 * Math.Cos(2.0 * Math.PI * i / nHalf) + 0.08 * Math.Cos(4.0 * Math.PI * i / nHalf));
                        input[i] *= 2.380952380952381;       // 10 / 4.2
                    }

                    break;
                case 3: // Blackman
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(0.35875 - 0.48829 * Math.Cos(2.0 * Math.PI * i / (double)nHalf) + 0.14128 * Math.Cos(4.0 * Math.PI * i / (double)nHalf) - 0.01168 * Math.Cos(6.0 * Math.PI * i / (double)nHalf));
                        // 2.787456445993031 is 1 / 0.35875, the constant term of this cosine sum,
                        // playing the same role as the 10 / 4.2 factor in the case above.
                        input[i] *= 2.787456445993031;
                    }

                    break;
                case 4: // Flat top
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(1.0 - 1.93 * Math.Cos(2.0 * Math.PI * i / (double)nHalf) + 1.29 * Math.Cos(4.0 * Math.PI * i / (double)nHalf) - 0.388 * Math.Cos(6.0 * Math.PI * i / (double)nHalf) + 0.032 * Math.Cos(8.0 * Math.PI * i / (double)nHalf));
                        input[i] *= 1;
                    }
                    break;
                case 5: // Gaussian (Alpha = 12.5)
                    double Alpha5 = -12.5;
                    for (int i = 0; i < n; i++)
                    {
                        // Here x = i / nHalf, so x reaches exactly 1 at the last sample and both
                        // ends get the same weight, exp(-12.5 × 0.25) ≈ 0.044.
                        input[i] *= (double)Math.Exp(Alpha5 * (0.25 + ((double)i / (double)nHalf) * ((double)i / (double)nHalf) - (double)i / (double)nHalf));
                        input[i] *= 2;
                    }
                    break;
                case 6: // Gaussian (Alpha = 24.5)
                    double Alpha6 = -24.5;
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)Math.Exp(Alpha6 * (0.25 + ((double)i / (double)nHalf) * ((double)i / (double)nHalf) - (double)i / (double)nHalf));
                        input[i] *= 2.77777777777777777778;
                    }
                    break;
                case 7: // Gaussian (Alpha = 40.5)
                    double Alpha7 = -40.5;
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)Math.Exp(Alpha7 * (0.25 + ((double)i / (double)nHalf) * ((double)i / (double)nHalf) - (double)i / (double)nHalf));
                        input[i] *= 3.571428571428571;
                    }
                    break;
                case 8: // Hamming
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(0.54 - 0.46f * Math.Cos(2.0 * Math.PI * i / (double)nHalf));
                        // 1.8518518518518516 is 1 / 0.54, the constant term of the Hamming weight.
                        input[i] *= 1.8518518518518516;
                    }
                    break;
                case 9: // Hanning
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(0.5 - 0.5 * Math.Cos(2.0 * Math.PI * i / (double)nHalf));
                        // 2 is 1 / 0.5, the constant term of this weight.
                        input[i] *= 2;
                    }
                    break;
                case 10: // Nuttall
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)(0.402 - 0.498 * Math.Cos(2.0 * Math.PI * i / (double)n) + 0.098 * Math.Cos(4.0 * Math.PI * i / (double)n)
                            + 0.001 * Math.Cos(6.0 * Math.PI * i / (double)n));
                        // 2.5 is close to 1 / 0.402 (≈ 2.488), the constant term of this sum.
                        input[i] *= 2.5;
                    }
                    break;
                case 11: // Parabola
                    for (int i = 0; i < n; i++)
                    {
                        input[i] *= (double)((4.0 * (double)(i) / (double)n) * (1.0 - (double)(i) / (double)n));
                        // 4x(1 - x) averages 2/3 over the buffer; this factor is 1 / 0.67, just
                        // under the 1.5 that would undo that average exactly.
                        input[i] *= 1.4925373134328357;
                    }
                    break;

                default:
                    break;

            }
        }

    }
}
