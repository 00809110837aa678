// Stand-in for the host's document-editor control: tables, written from StructReport's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TXTextControl
{
    public class Table
    {
        private readonly List<TableRow> _rows = new List<TableRow>();

        internal Table(TextControl textControl, int rows, int columns, int id)
        {
            ID = id;
            for (int row = 1; row <= rows; row++)
                _rows.Add(new TableRow(textControl, row, columns));
            Columns = new TableColumnCollection(columns);
            Cells = new TableCellCollection(_rows, columns);
        }

        public int ID { get; private set; }
        public IReadOnlyList<TableRow> Rows { get { return _rows; } }
        public TableColumnCollection Columns { get; private set; }
        public TableCellCollection Cells { get; private set; }
    }

    public class TableRow
    {
        private readonly TextControl _textControl;
        private int _minimumHeight;

        internal TableRow(TextControl textControl, int row, int columns)
        {
            _textControl = textControl;
            Cells = Enumerable.Range(0, columns).Select(column => new TableCell(textControl, row)).ToList();
        }

        internal List<TableCell> Cells { get; private set; }

        // Twips; a row is at least one line high.
        public int MinimumHeight
        {
            get { return _minimumHeight; }
            set
            {
                bool changed = Math.Max(TextControl.LineHeight, value) != Math.Max(TextControl.LineHeight, _minimumHeight);
                _minimumHeight = value;
                _textControl.LayOut();
                if (changed)
                    _textControl.OnTableFormatChanged();
            }
        }
    }

    public class TableCell
    {
        private readonly TextControl _textControl;
        private string _text = string.Empty;

        internal TableCell(TextControl textControl, int row)
        {
            _textControl = textControl;
            Row = row;
            Width = TextControl.ColumnWidth;
        }

        internal ApplicationField Field { get; set; }
        internal Rectangle Bounds { get; set; }

        public int Row { get; private set; }
        public int Start { get; internal set; }
        public int Width { get; private set; }

        // A cell that holds a field shows that field's text.
        public string Text
        {
            get { return Field != null ? Field.Text : _text; }
            set
            {
                if (Field != null)
                {
                    Field.Text = value;
                    return;
                }
                _text = value ?? string.Empty;
                _textControl.LayOut();
            }
        }
    }

    public class TableCellCollection
    {
        private readonly List<TableRow> _rows;
        private readonly int _columns;

        internal TableCellCollection(List<TableRow> rows, int columns)
        {
            _rows = rows;
            _columns = columns;
        }

        // One-based; null outside the table.
        public TableCell GetItem(int row, int column)
        {
            if (row < 1 || row > _rows.Count || column < 1 || column > _columns)
                return null;
            return _rows[row - 1].Cells[column - 1];
        }
    }

    public class TableColumnCollection
    {
        internal TableColumnCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class TableCollection : IEnumerable<Table>
    {
        private readonly TextControl _textControl;

        internal TableCollection(TextControl textControl)
        {
            _textControl = textControl;
        }

        // The table goes at the end of the main text.
        public void Add(int rows, int columns, int id)
        {
            // The input position is ignored and nothing is returned here; the real control inserts
            // the table at the current input position and reports whether it could.
            _textControl.AddTable(new Table(_textControl, rows, columns, id));
        }

        public IEnumerator<Table> GetEnumerator()
        {
            return _textControl.TableBlocks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
