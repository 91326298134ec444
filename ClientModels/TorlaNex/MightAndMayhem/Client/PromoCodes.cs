using System;
using System.Linq;
using System.Text;

namespace TorlaNex.MightAndMayhem.Client
{
    public static class FriendCodes
    {
        private static readonly string _zeroChars = "STUXYZ";
        private static readonly string _codeChars = "GHJKMNPQR";

        /// <summary>
        /// Encodes a number as sixteen hex digits in four dash-separated groups. 1 gives
        /// "STUX-YZST-UXYZ-STUG". Digits 1-9 become G to R, A-F stay as they are, and each 0
        /// becomes a letter chosen by its position.
        /// </summary>
        public static string Encode(long numCode)
        {
            StringBuilder builder = new StringBuilder();

            int numChars = 0;
            int zeroIndex = 0;
            // "X16" always gives exactly 16 digits. Negative values come out in two's complement,
            // so they round-trip too.
            string input = numCode.ToString("X16");
            for (int i = 0; i < input.Length; ++i)
            {
                char numChar = input[i];

                builder.Append(numChar == '0' ? _zeroChars[zeroIndex] : char.IsNumber(numChar) ? _codeChars[int.Parse(numChar.ToString()) - 1] : numChar);

                // A dash follows every fourth character except the last.
                if (++numChars < 16 && numChars % 4 == 0)
                    builder.Append('-');

                // The zero letter cycles through all six zero characters, one step per position,
                // whether or not the digit is 0.
                if (++zeroIndex > 5)
                    zeroIndex = 0;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Case, spaces and dashes are ignored. Any character that is not G-R or A-F reads as 0, so
        /// the rotating zero letters need no lookup. Empty input, or more than 16 digits, makes
        /// long.Parse throw; a value beyond an int (an account id) throws OverflowException.
        /// </summary>
        public static int Decode(string code)
        {
            code = code.ToUpper().Replace(" ", "").Replace("-", "");

            StringBuilder builder = new StringBuilder();

            foreach (char c in code)
                builder.Append(_codeChars.Contains(c.ToString()) ? (_codeChars.IndexOf(c) + 1).ToString() : "ABCDEF".Contains(c.ToString()) ? c.ToString() : "0");

            return Convert.ToInt32(long.Parse(builder.ToString(), System.Globalization.NumberStyles.HexNumber));
        }
    }
}
