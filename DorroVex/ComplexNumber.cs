/*
 * Implements a mutable value type for complex arithmetic on double parts, with Cartesian and polar
 * construction, the four arithmetic operators, equality and text output. Subtraction is built from
 * negation and addition, and the implicit conversion lets a plain double act as an operand, so 3.0
 * * z runs as (3 + 0i) * z.
 */
using System;
using System.Text;

namespace DorroVex
{
    public struct ComplexNumber
    {
        double real;
        double imaginary;

        public ComplexNumber(double real)
        {
            this.real = real;
            imaginary = 0.0;
        }

        public ComplexNumber(double real, double imaginary)
        {
            this.real = real;
            this.imaginary = imaginary;
        }

        public ComplexNumber(ComplexNumber z)
        {
            this.real = z.real;
            this.imaginary = z.imaginary;
        }

        public double Re
        {
            get { return real; }
            set { real = value; }
        }

        public double Im
        {
            get { return imaginary; }
            set { imaginary = value; }
        }

        public double Modulus
        {
            get { return Math.Sqrt((real * real) + (imaginary * imaginary)); }
        }

        public double Argument
        {
            // Atan2 uses the signs of both parts to pick the quadrant, so the result lies in [-π,
            // π]; for example, -1 + 0i gives π rather than 0.
            get { return (Math.Atan2(imaginary, real)); }
        }

        public static implicit operator ComplexNumber(double scalar)
        {
            return new ComplexNumber(scalar);
        }

        public static bool operator ==(ComplexNumber rhs, ComplexNumber lhs)
        {
            // double.Equals treats NaN as equal to NaN, so a value holding NaN still equals
            // itself, unlike a comparison with ==.
            return (rhs.real.Equals(lhs.real) && rhs.imaginary.Equals(lhs.imaginary));
        }

        public static bool operator !=(ComplexNumber rhs, ComplexNumber lhs)
        {
            return !(rhs == lhs);
        }

        public static ComplexNumber operator -(ComplexNumber z)
        {
            return new ComplexNumber(-z.real, -z.imaginary);
        }

        public static ComplexNumber operator +(ComplexNumber op1, ComplexNumber op2)
        {
            return new ComplexNumber(op1.real + op2.real, op1.imaginary + op2.imaginary);
        }

        public static ComplexNumber operator -(ComplexNumber op1, ComplexNumber op2)
        {
            return op1 + (-op2);
        }

        public static ComplexNumber operator *(ComplexNumber op1, ComplexNumber op2)
        {
            double re, im;

            re = op1.real * op2.real - op1.imaginary * op2.imaginary;
            // Expands (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for example, (1+2i)(3+4i) gives -5 + 10i.
            im = op1.imaginary * op2.real + op1.real * op2.imaginary;
            return new ComplexNumber(re, im);
        }

        public static ComplexNumber operator /(ComplexNumber op1, ComplexNumber op2)
        {
            double tmp, re, im;

            // tmp is the divisor's squared modulus, because the quotient multiplies by the
            // conjugate: (1+2i)/(3+4i) gives tmp 25, re 11/25 = 0.44, im 2/25 = 0.08. A zero
            // divisor yields NaN or infinite parts, not an exception.
            tmp = Math.Pow(op2.real, 2.0) + Math.Pow(op2.imaginary, 2.0);
            re = (op1.real * op2.real + op1.imaginary * op2.imaginary) / tmp;
            im = (op1.imaginary * op2.real - op1.real * op2.imaginary) / tmp;

            return new ComplexNumber(re, im);
        }

        public override bool Equals(object obj)
        {
            return ((obj is ComplexNumber) && (this == (ComplexNumber)obj));
        }

        public override int GetHashCode()
        {
            return (real.GetHashCode() ^ imaginary.GetHashCode());
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("(" + real.ToString());
            // The sign is printed separately and the magnitude after it, so -3 prints as "(2 -
            // 3i)". A NaN part matches neither branch, so no sign is written.
            if (imaginary >= 0.0)
                sb.Append(" + ");
            else if (imaginary < 0.0)
                sb.Append(" - ");
            sb.Append(Math.Abs(imaginary).ToString());
            sb.Append("i)");

            return sb.ToString();
        }

        public static ComplexNumber Polar(double mag, double theta)
        {
            double im, re;

            // theta is in radians, and the results carry rounding, so Polar(2, π/2) gives a tiny
            // nonzero real part.
            im = mag * Math.Sin(theta);
            re = mag * Math.Cos(theta);

            return new ComplexNumber(re, im);
        }
    }
}
