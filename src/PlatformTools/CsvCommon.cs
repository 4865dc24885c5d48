/*
 * Base class for CSV readers and writers that keeps the delimiter and quote characters together
 * with the carriage return and newline in one shared array.
 */
namespace Mono.Csv {
    public abstract class CsvFileCommon {
        /// <summary>
        /// Delimiter and Quote read and write indexes 0 and 1 of this array, so changing them
        /// changes the array itself.
        /// </summary>
        protected char[] SpecialChars = new char[] { ',', '"', '\r', '\n' };
        const int DelimiterIndex = 0;
        const int QuoteIndex = 1;

        protected CsvFileCommon ()
        {
        }

        public char Delimiter {
            get { return SpecialChars [DelimiterIndex]; }
            set { SpecialChars [DelimiterIndex] = value; }
        }

        public char Quote {
            get { return SpecialChars [QuoteIndex]; }
            set { SpecialChars [QuoteIndex] = value; }
        }
    }
}
