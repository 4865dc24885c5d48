/*
 * Reads one CSV record per ReadRow call into the caller's list, splitting on Delimiter and
 * honouring Quote from the base class. Quoted cells may hold delimiters, doubled quotes and line
 * breaks. A quoted cell that spans lines pulls more lines from the reader and joins them with a
 * newline. Empty lines are handled according to EmptyLineBehavior. Dispose disposes the wrapped
 * TextReader, so this reader owns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mono.Csv {
    public class CsvFileReader : CsvFileCommon, IDisposable {
        private readonly TextReader _reader;
        private readonly EmptyLineBehavior _emptyLineBehavior;

        public CsvFileReader (TextReader reader, EmptyLineBehavior emptyLineBehavior = EmptyLineBehavior.NoColumns)
        {
            _reader = reader;
            _emptyLineBehavior = emptyLineBehavior;
        }

        public bool ReadRow (List<string> columns)
        {
            // The list is cleared even when false is returned.
            columns.Clear ();
            string line = _reader.ReadLine ();
            // EndOfFile stops at the first empty line and Ignore skips empty lines. EmptyColumn
            // returns one empty cell, and any other value returns true with no cells.
            while (line != null && line.Length == 0) {
                if (_emptyLineBehavior == EmptyLineBehavior.EndOfFile)
                    return false;
                if (_emptyLineBehavior != EmptyLineBehavior.Ignore) {
                    if (_emptyLineBehavior == EmptyLineBehavior.EmptyColumn)
                        columns.Add (string.Empty);
                    return true;
                }
                line = _reader.ReadLine ();
            }
            if (line == null)
                return false;

            var cell = new StringBuilder ();
            bool quoted = false;
            int i = 0;
            while (true) {
                if (i == line.Length) {
                    // Reaching the line end outside quotes, or at the end of input, closes the
                    // record; inside quotes the next line continues the cell.
                    string next = quoted ? _reader.ReadLine () : null;
                    if (next == null)
                        break;
                    cell.Append ('\n');
                    line = next;
                    i = 0;
                    continue;
                }
                char c = line [i++];
                // Inside quotes, a doubled quote gives one literal quote and a single quote ends
                // quoting. With Q for the quote and D for the delimiter, xDQyQQzQDw reads as x,
                // yQz, w.
                if (quoted) {
                    if (c != Quote)
                        cell.Append (c);
                    else if (i < line.Length && line [i] == Quote)
                        cell.Append (line [i++]);
                    else
                        quoted = false;
                } else if (c == Quote) {
                    // A quote starts quoting even in the middle of a cell, and the quote itself is
                    // not kept.
                    quoted = true;
                } else if (c == Delimiter) {
                    columns.Add (cell.ToString ());
                    cell.Clear ();
                } else {
                    cell.Append (c);
                }
            }
            // The last cell is always added, so a line with n delimiters outside quotes gives n+1
            // cells.
            columns.Add (cell.ToString ());
            return true;
        }

        public void Dispose ()
        {
            _reader.Dispose ();
        }
    }
}
