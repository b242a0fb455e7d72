/*
 * Holds a ratio of two unsigned integers, fixed at construction. It can build one from a floating
 * value by finding a denominator that makes the value whole. The ratio reads back as float, double
 * or rounded uint, each 0 when the denominator is 0.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct Rational
    {
        /// <summary>
        /// Same steps as the double constructor, in float precision.
        /// </summary>
        public Rational(float v)
        {
            float denominator = Rational.GetDenominator(v);
            this.numerator = (uint)(int)Math.Round((double)denominator * (double)v);
            this.denominator = (uint)(int)Math.Round((double)denominator);
        }

        /// <summary>
        /// For 59.94 the denominator comes out 50, so the ratio is 2997/50. Rounding both parts
        /// absorbs the small error that repeated reciprocals leave behind.
        /// </summary>
        public Rational(double v)
        {
            double denominator = Rational.GetDenominator(v);
            this.numerator = (uint)(int)Math.Round(denominator * v);
            this.denominator = (uint)(int)Math.Round(denominator);
        }

        public Rational(uint n, uint d)
        {
            this.numerator = n;
            this.denominator = d;
        }

        /// <summary>
        /// Float counterpart of the double overload below; each step computes in double and casts
        /// back to float.
        /// </summary>
        public static float GetDenominator(float v)
        {
            float result;
            float fraction = (float)((double)v - (double)((float)(int)((double)v)));
            if (Math.Abs(fraction) < 1E-05)
            {
                result = 1f;
            }
            else
            {
                v = (float)(1.0 / (double)fraction);
                result = (float)((double)v * (double)Rational.GetDenominator(v));
            }
            return result;
        }

        /// <summary>
        /// Takes the fractional part. Under 1e-5 the value counts as whole and 1 is returned;
        /// otherwise the result is the fraction's reciprocal times that reciprocal's own
        /// denominator. For 59.94, fractions 0.94, 0.0638, 0.667 and 0.5 give reciprocals 1.0638,
        /// 15.67, 1.5 and 2, whose product is 50.
        /// </summary>
        public static double GetDenominator(double v)
        {
            double fraction = v - (int)v;
            double result;
            // For a negative v, (int) truncates toward zero, so the fraction is negative; Math.Abs
            // makes the test treat both signs alike.
            if (Math.Abs(fraction) < 1E-05)
            {
                result = 1.0;
            }
            else
            {
                v = 1.0 / fraction;
                result = v * Rational.GetDenominator(v);
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            return !op_Equality(left, right);
        }

        public float RefreshRateF
        {
            get
            {
                float result;
                if (this.Denominator == 0U)
                {
                    result = 0f;
                }
                else
                {
                    checked
                    {
                        result = (float)((float)this.Numerator / (double)((float)this.Denominator));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Division happens in double, so 2997/50 yields 59.94 rather than an integer quotient.
        /// </summary>
        public double RefreshRate
        {
            get
            {
                double result;
                if (this.Denominator == 0U)
                {
                    result = 0.0;
                }
                else
                {
                    checked
                    {
                        result = (double)this.Numerator / (double)this.Denominator;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Rounds half away from zero: 119.5 becomes 120, and 2997/50 (59.94) becomes 60.
        /// </summary>
        public uint RefreshRateRounded
        {
            get
            {
                checked
                {
                    return (uint)Math.Round(this.RefreshRate, 0, MidpointRounding.AwayFromZero);
                }
            }
        }

        public uint Numerator
        {
            get
            {
                return this.numerator;
            }
        }

        public uint Denominator
        {
            get
            {
                return this.denominator;
            }
        }

        public override string ToString()
        {
            string result;
            checked
            {
                if (this.Denominator > 0U)
                {
                    // The leading figure uses integer division, so 2997/50 prints "59,(2997/50)".
                    // A zero denominator prints "-" instead of dividing.
                    result = string.Format("{0},({1}/{2})", this.Numerator / this.Denominator, this.Numerator, this.Denominator);
                }
                else
                {
                    result = string.Format("-,({0}/{1})", this.Numerator, this.Denominator);
                }
            }
            return result;
        }

        private readonly uint numerator;

        private readonly uint denominator;
    }
}
