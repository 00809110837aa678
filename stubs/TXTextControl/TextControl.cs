// Stand-in for the host's document-editor control, written from StructReport's callers: a plain
// document of lines, tables, text frames and drawing frames, laid out in twips, painted and
// clicked as a WinForms control. It is no word processor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;

namespace TXTextControl
{
    public enum BinaryStreamType
    {
        InternalUnicodeFormat,
    }

    /// <summary>
    /// Unlike the real control, this one takes no keyboard input: text changes only through code,
    /// and the mouse only moves the input position to a field or selects, moves or reports a
    /// drawing.
    /// </summary>
    public class TextControl : Control, IFormattedText
    {
        internal const int PageMargin = 300;
        internal const int LineHeight = 300;
        internal const int ColumnWidth = 1500;
        internal const int CharWidth = 150;
        /// <summary>
        /// Fixed at 15 twips per pixel, which holds only at 96 dpi; the real control converts by
        /// the actual screen resolution.
        /// </summary>
        private const int TwipsPerPixel = 15;

        // The main text: each entry is an ApplicationField on a line of its own, or a Table.
        private readonly List<object> _blocks = new List<object>();
        private IFormattedText _inputPart;
        private int _inputPosition;
        private DrawingFrame _pressedFrame;
        private Point _pressedAt;

        public TextControl()
        {
            _inputPart = this;
            ApplicationFields = new ApplicationFieldCollection(this, null);
            Tables = new TableCollection(this);
            Drawings = new DrawingCollection(this);
            TextFrames = new TextFrameCollection(this);
            Lines = new LineCollection();
            ZoomFactor = 100;
            BackColor = Color.White;
        }

        public event EventHandler<TextFieldEventArgs> TextFieldClicked;
        public event EventHandler<DrawingEventArgs> DrawingClicked;
        public event EventHandler<DrawingEventArgs> DrawingDoubleClicked;
        public event EventHandler<DrawingEventArgs> DrawingRightClicked;
        public event EventHandler<DrawingEventArgs> DrawingMoved;
        public event EventHandler<TableEventArgs> TableFormatChanged;

        public ApplicationFieldCollection ApplicationFields { get; private set; }
        public TableCollection Tables { get; private set; }
        public DrawingCollection Drawings { get; private set; }
        public TextFrameCollection TextFrames { get; private set; }
        public LineCollection Lines { get; private set; }
        public Point ScrollLocation { get; set; }
        public int ZoomFactor { get; set; }

        public IEnumerable<IFormattedText> TextParts
        {
            // Only the main text and text frames count as text parts here; the real control also
            // lists parts such as headers and footers.
            get { return new IFormattedText[] { this }.Concat(TextFrames.Frames); }
        }

        public InputPosition InputPosition
        {
            get
            {
                Line line = Lines.GetItem(_inputPosition);
                return new InputPosition(_inputPosition) { Location = line != null ? line.TextBounds.Location : Point.Empty };
            }
            set
            {
                _inputPart = this;
                _inputPosition = value.TextPosition;
            }
        }

        public void Save(out byte[] data, BinaryStreamType streamType)
        {
            // Only the texts are written, as UTF-16 lines with tabs between cells and frame field
            // texts last, leaving out drawings and formatting; the real control saves its full
            // document in its internal format, which it can load again.
            List<string> text = new List<string>();
            foreach (object block in _blocks)
            {
                if (block is ApplicationField)
                    text.Add(((ApplicationField)block).Text);
                else
                    text.AddRange(((Table)block).Rows.Select(row => string.Join("\t", row.Cells.Select(cell => cell.Text))));
            }
            text.AddRange(TextFrames.Frames.SelectMany(frame => frame.Fields.Select(field => field.Text)));
            data = Encoding.Unicode.GetBytes(string.Join("\n", text));
        }

        internal IEnumerable<ApplicationField> MainFields()
        {
            foreach (object block in _blocks)
            {
                if (block is ApplicationField)
                    yield return (ApplicationField)block;
                else
                    foreach (TableCell cell in Cells((Table)block).Where(cell => cell.Field != null))
                        yield return cell.Field;
            }
        }

        internal ApplicationField InputField
        {
            get
            {
                return _inputPart.ApplicationFields.FirstOrDefault(field =>
                    field.Start - 1 <= _inputPosition && _inputPosition <= field.Start - 1 + field.Text.Length);
            }
        }

        // A field goes into the cell whose start the input position is at, or on a new last line.
        internal void AddField(ApplicationField field)
        {
            TableCell cell = TableBlocks.SelectMany(Cells)
                .FirstOrDefault(o => _inputPart == this && o.Start - 1 == _inputPosition);
            if (cell != null)
                cell.Field = field;
            else
                _blocks.Add(field);
            field.TextControl = this;
            LayOut();
        }

        internal IEnumerable<Table> TableBlocks
        {
            get { return _blocks.OfType<Table>(); }
        }

        internal void AddTable(Table table)
        {
            _blocks.Add(table);
            LayOut();
        }

        // Works out every text position and place again: each line and each cell takes its text's
        // length plus one position.
        internal void LayOut()
        {
            Lines.Items.Clear();
            int position = 1;
            int top = PageMargin;
            foreach (object block in _blocks)
            {
                ApplicationField field = block as ApplicationField;
                if (field != null)
                {
                    field.Start = position;
                    // Each main-text field fills its own line with a fixed width per character;
                    // the real control measures text by its font and flows fields inside
                    // paragraphs.
                    field.Bounds = new Rectangle(PageMargin, top, (field.Text.Length + 1) * CharWidth, LineHeight);
                    Lines.Items.Add(new Line(position - 1, field.Text, field.Bounds));
                    position += field.Text.Length + 1;
                    top += LineHeight;
                    continue;
                }
                foreach (TableRow row in ((Table)block).Rows)
                {
                    int height = Math.Max(LineHeight, row.MinimumHeight);
                    int left = PageMargin;
                    foreach (TableCell cell in row.Cells)
                    {
                        cell.Start = position;
                        cell.Bounds = new Rectangle(left, top, cell.Width, height);
                        if (cell.Field != null)
                        {
                            cell.Field.Start = position;
                            cell.Field.Bounds = cell.Bounds;
                        }
                        Lines.Items.Add(new Line(position - 1, cell.Text, cell.Bounds));
                        position += cell.Text.Length + 1;
                        left += cell.Width;
                    }
                    top += height;
                }
            }
            foreach (TextFrame frame in TextFrames.Frames)
            {
                position = 1;
                top = frame.Location.Y;
                foreach (ApplicationField frameField in frame.Fields)
                {
                    frameField.Start = position;
                    frameField.Bounds = new Rectangle(frame.Location.X, top, frame.Size.Width, LineHeight);
                    position += frameField.Text.Length + 1;
                    top += LineHeight;
                }
            }
            Invalidate();
        }

        internal void OnTableFormatChanged()
        {
            if (TableFormatChanged != null)
                TableFormatChanged(this, new TableEventArgs());
        }

        // The zero-based text position of the main-text line at that height.
        internal int TextPositionAt(int y)
        {
            Line line = Lines.Items.LastOrDefault(o => o.TextBounds.Top <= y);
            return line != null ? line.Start : 0;
        }

        private static IEnumerable<TableCell> Cells(Table table)
        {
            return table.Rows.SelectMany(row => row.Cells);
        }

        private Rectangle ToScreen(Rectangle twips)
        {
            return new Rectangle((twips.X - ScrollLocation.X) / TwipsPerPixel * ZoomFactor / 100,
                (twips.Y - ScrollLocation.Y) / TwipsPerPixel * ZoomFactor / 100,
                twips.Width / TwipsPerPixel * ZoomFactor / 100, twips.Height / TwipsPerPixel * ZoomFactor / 100);
        }

        private DrawingFrame FrameAt(Point point)
        {
            return Drawings.Frames.LastOrDefault(frame => ToScreen(frame.Bounds).Contains(point));
        }

        private void Select(DrawingFrame selected)
        {
            Drawings.Selected = selected;
            foreach (DrawingFrame frame in Drawings.Frames)
                foreach (Shape shape in frame.Shapes)
                    shape.IsSelected = frame == selected;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Line line in Lines.Items)
                e.Graphics.DrawString(line.Text, Font, Brushes.Black, ToScreen(line.TextBounds));
            foreach (TableCell cell in TableBlocks.SelectMany(Cells))
                e.Graphics.DrawRectangle(Pens.Gray, ToScreen(cell.Bounds));
            foreach (TextFrame frame in TextFrames.Frames)
            {
                e.Graphics.DrawRectangle(Pens.LightGray, ToScreen(new Rectangle(frame.Location, frame.Size)));
                foreach (ApplicationField field in frame.Fields)
                    e.Graphics.DrawString(field.Text, Font, Brushes.Black, ToScreen(field.Bounds));
            }
            foreach (DrawingFrame frame in Drawings.Frames)
            {
                Rectangle bounds = ToScreen(frame.Bounds);
                e.Graphics.DrawRectangle(Pens.Blue, bounds);
                e.Graphics.DrawString(string.Join(" ", frame.Shapes.Select(shape => shape.Type)), Font, Brushes.Blue, bounds);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _pressedFrame = FrameAt(e.Location);
            _pressedAt = e.Location;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            DrawingFrame frame = FrameAt(e.Location);
            if (_pressedFrame != null && e.Location != _pressedAt && _pressedFrame.Shapes.Any(shape => shape.Movable))
            {
                frame = _pressedFrame;
                frame.Location += new Size((e.X - _pressedAt.X) * TwipsPerPixel * 100 / ZoomFactor,
                    (e.Y - _pressedAt.Y) * TwipsPerPixel * 100 / ZoomFactor);
                frame.TextPosition = TextPositionAt(frame.Location.Y);
                Raise(DrawingMoved, frame);
            }
            else if (frame != null && e.Button == MouseButtons.Left)
            {
                Select(frame);
                Raise(DrawingClicked, frame);
            }
            else if (frame != null && e.Button == MouseButtons.Right)
            {
                Raise(DrawingRightClicked, frame);
            }
            else if (frame == null && e.Button == MouseButtons.Left)
            {
                foreach (IFormattedText part in TextParts)
                {
                    ApplicationField field = part.ApplicationFields.FirstOrDefault(o => ToScreen(o.Bounds).Contains(e.Location));
                    if (field != null)
                    {
                        _inputPart = part;
                        _inputPosition = field.Start - 1;
                        Select(null);
                        if (TextFieldClicked != null)
                            TextFieldClicked(this, new TextFieldEventArgs(field));
                        break;
                    }
                }
            }
            _pressedFrame = null;
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            DrawingFrame frame = FrameAt(e.Location);
            if (frame != null)
                Raise(DrawingDoubleClicked, frame);
        }

        private void Raise(EventHandler<DrawingEventArgs> handler, DrawingFrame frame)
        {
            if (handler != null)
                handler(this, new DrawingEventArgs(frame));
        }
    }

    public class TextFieldEventArgs : EventArgs
    {
        public TextFieldEventArgs(TextField textField)
        {
            TextField = textField;
        }

        public TextField TextField { get; private set; }
    }

    public class DrawingEventArgs : EventArgs
    {
        public DrawingEventArgs(DrawingFrame drawingFrame)
        {
            DrawingFrame = drawingFrame;
        }

        public DrawingFrame DrawingFrame { get; private set; }
    }

    public class TableEventArgs : EventArgs
    {
    }

    public class InputPosition
    {
        public InputPosition(int textPosition)
        {
            TextPosition = textPosition;
        }

        public int TextPosition { get; private set; }
        public Point Location { get; internal set; }
    }

    public class Line
    {
        internal Line(int start, string text, Rectangle textBounds)
        {
            Start = start;
            Text = text;
            TextBounds = textBounds;
        }

        internal int Start { get; private set; }
        internal string Text { get; private set; }
        public Rectangle TextBounds { get; private set; }
    }

    public class LineCollection
    {
        internal readonly List<Line> Items = new List<Line>();

        // The line that holds the zero-based text position, or null.
        public Line GetItem(int textPosition)
        {
            return Items.FirstOrDefault(line => line.Start <= textPosition && textPosition <= line.Start + line.Text.Length);
        }
    }
}
