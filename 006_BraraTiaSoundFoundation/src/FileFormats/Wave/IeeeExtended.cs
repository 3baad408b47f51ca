using System;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>IEEE 80-bit extended precision floating point number.</summary>
    class IeeeExtended
    {
        #region Private field

        private readonly ushort _hi;
        private readonly uint _hiManti, _loManti;

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="IeeeExtended"/> class.</summary>
        /// <param name="h">High order 16 bits.</param>
        /// <param name="hi">Hi order 32 bits of mantissa.</param>
        /// <param name="lo">Low order 32 bits of mantissa.</param>
        public IeeeExtended(ushort h, uint hi, uint lo)
        {
            _hi = h;
            _hiManti = hi;
            _loManti = lo;
        }

        #endregion

        #region Implementation

        public double ToDouble()
        {
            double f;
            int e;

            // The low 15 bits hold the exponent and the top bit holds the sign, which is applied
            // on return.
            e = _hi & 0x7FFF;

            if (e == 0 && _hiManti == 0 && _loManti == 0)
            {
                f = 0;
            }
            else if (e == 0x7FFF)
            {
                // An all-ones exponent (infinity or NaN) becomes double.MaxValue rather than
                // infinity.
                f = double.MaxValue;
            }
            else
            {
                // Bias 16383. The integer bit sits at bit 31 of the high word, so hi scales by
                // 2^(e-31) and lo by 2^(e-63). Example: exponent 0x400E with hi 0xAC440000 gives
                // e=15 and 0xAC440000 * 2^-16 = 44100.
                e -= 0x3FFF;
                f = _hiManti * Math.Pow(2, e -= 31);
                f += _loManti * Math.Pow(2, e -= 32);
            }

            return (_hi & 0x8000) != 0 ? -f : f;
        }

        #endregion
    }
}
