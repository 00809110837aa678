// Stand-in for the host's document-editor control: drawing frames and their shapes, written from
// StructReport's callers.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;

namespace TXTextControl.DataVisualization
{
    public class DrawingFrame
    {
        public DrawingFrame(object drawing)
        {
            Drawing = drawing;
        }

        public object Drawing { get; private set; }
        public int ID { get; set; }
        public string Name { get; set; }

        // Twips.
        public Point Location { get; internal set; }

        // The zero-based text position of the main-text line the frame stands at.
        public int TextPosition { get; internal set; }

        internal IEnumerable<Shape> Shapes
        {
            get
            {
                TXDrawingControl drawing = Drawing as TXDrawingControl;
                return drawing != null ? drawing.Shapes : Enumerable.Empty<Shape>();
            }
        }

        internal Rectangle Bounds
        {
            get
            {
                TXDrawingControl drawing = Drawing as TXDrawingControl;
                return new Rectangle(Location, drawing != null ? drawing.Size : Size.Empty);
            }
        }
    }
}

namespace TXTextControl.Drawing
{
    public enum ShapeType
    {
        Rectangle,
        Ellipse,
        Triangle,
    }

    public class Shape
    {
        public Shape(ShapeType type)
        {
            Type = type;
            Movable = true;
        }

        public ShapeType Type { get; private set; }
        public bool IsSelected { get; internal set; }
        public bool Movable { get; set; }
        /// <summary>
        /// Sizable and AutoSize are only stored in this stub, which never resizes a shape; the real
        /// drawing control lets the user resize a sizable shape.
        /// </summary>
        public bool Sizable { get; set; }
        public bool AutoSize { get; set; }
    }

    public class TXDrawingControl
    {
        // Twips.
        public TXDrawingControl(int width, int height)
        {
            Size = new Size(width, height);
            Shapes = new List<Shape>();
        }

        public Size Size { get; private set; }
        public List<Shape> Shapes { get; private set; }
    }
}

namespace TXTextControl
{
    public class DrawingCollection : IEnumerable<DrawingFrame>
    {
        internal readonly List<DrawingFrame> Frames = new List<DrawingFrame>();
        private readonly TextControl _textControl;

        internal DrawingCollection(TextControl textControl)
        {
            _textControl = textControl;
        }

        internal DrawingFrame Selected { get; set; }

        public int Count
        {
            get { return Frames.Count; }
        }

        public void Add(DrawingFrame drawingFrame, Point location)
        {
            drawingFrame.Location = location;
            drawingFrame.TextPosition = _textControl.TextPositionAt(location.Y);
            Frames.Add(drawingFrame);
            _textControl.Invalidate();
        }

        // The selected frame, or null.
        public DrawingFrame GetItem()
        {
            return Selected;
        }

        public IEnumerator<DrawingFrame> GetEnumerator()
        {
            return Frames.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
