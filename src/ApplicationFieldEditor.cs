/*
 * Wires TX Text Control drawing and text-field events to an attribute panel. A double-click on a
 * selected shape adds a fixed copy of that shape at the same place, plus a transparent text frame
 * holding a non-editable merge field whose application field ID is the drawing frame's ID. A later
 * click on such a fixed copy, or on any application field, loads it into the panel. Moving a
 * drawing while one of its shapes is selected resets that frame's ID to 0. Initialize hands
 * attributes to the panel, and SaveApplicationFieldAttribute reads them back from it.
 */
using System.Collections.Generic;
using System.Drawing;
using TXTextControl;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;
using TXTextControl.DocumentServer.Fields;

namespace StructReport
{
    public class ApplicationFieldEditor
    {
        private TextControl _textControl;
        private PanelAttribute _pnlAttribute;
        /// <summary>
        /// Records each text frame that InsertApplicationField gives a merge field.
        /// </summary>
        private List<TextFrame> _textFrameList = new List<TextFrame>();

        /// <summary>
        /// Handlers are attached to the given control in the constructor, so every editor built on
        /// the same control adds its own set of handlers.
        /// </summary>
        public ApplicationFieldEditor(TextControl textControl, PanelAttribute pnlAttribute)
        {
            _textControl = textControl;
            _pnlAttribute = pnlAttribute;

            _textControl.DrawingClicked += _textControl_DrawingClicked;
            _textControl.DrawingDoubleClicked += _textControl_DrawingDoubleClicked;
            _textControl.DrawingRightClicked += _textControl_DrawingRightClicked;
            _textControl.DrawingMoved += _textControl_DrawingMoved;
            _textControl.TextFieldClicked += _textControl_TextFieldClicked;

        }

        private void _textControl_DrawingMoved(object sender, DrawingEventArgs e)
        {
            if (e.DrawingFrame.Drawing is TXDrawingControl)
            {
                TXDrawingControl drawing = e.DrawingFrame.Drawing as TXDrawingControl;
                foreach (Shape shape in drawing.Shapes)
                {
                    if (shape.IsSelected)
                    {
                        // The moved frame loses its ID, so a field created from it by a later
                        // double-click gets application field ID 0.
                        e.DrawingFrame.ID = 0;
                    }
                }
            }
        }

        private void _textControl_DrawingRightClicked(object sender, DrawingEventArgs e)
        {
            
        }

        /// <summary>
        /// The field name and the frame name both combine the shape type with the current drawing
        /// count: for a type printed as Line with 3 drawings present, both become Line3.
        /// </summary>
        private void InsertApplicationField(TextFrame textFrame, Shape shape, int id)
        {
            MergeField mergeField = new MergeField();
            // The field is locked against editing and never gets a second input position.
            mergeField.ApplicationField.DoubledInputPosition = false;
            mergeField.ApplicationField.Editable = false;
            mergeField.ApplicationField.ShowActivated = true;

            //设置id
            mergeField.ApplicationField.ID = id;
            // Called after the copied drawing was added, so the count already includes that copy.
            mergeField.ApplicationField.Name = string.Format("{0}{1}", shape.Type, _textControl.Drawings.Count);
            textFrame.Name = string.Format("{0}{1}", shape.Type, _textControl.Drawings.Count);

            // The visible field text is only the shape type, without the count.
            mergeField.Text = shape.Type.ToString();

            textFrame.ApplicationFields.Add(mergeField.ApplicationField);

            _textFrameList.Add(textFrame);
        }

        private void _textControl_DrawingDoubleClicked(object sender, DrawingEventArgs e)
        {
            //插入文本框
            if (e.DrawingFrame.Drawing != null && e.DrawingFrame.Drawing is TXDrawingControl)
            {
                TXDrawingControl drawing = e.DrawingFrame.Drawing as TXDrawingControl;
                foreach (Shape shape in drawing.Shapes)
                {
                    // Only the first selected shape is handled; the break below ends the loop
                    // after it.
                    if (shape.IsSelected)
                    {
                        //复制绘图控件
                        TXDrawingControl shapeCopy = new TXDrawingControl(
                            drawing.Size.Width, drawing.Size.Height);
                        DrawingFrame newDrawingFrame = new DrawingFrame(shapeCopy);
                        // The copy keeps the original frame's ID and name, so it carries the same
                        // identity into the panel later.
                        newDrawingFrame.ID = e.DrawingFrame.ID;
                        newDrawingFrame.Name = e.DrawingFrame.Name;

                        //形状
                        Shape newShape = new Shape(shape.Type);
                        // The copy can neither move nor resize; DrawingClicked relies on Movable
                        // being false to recognise these placed copies.
                        newShape.AutoSize = true;
                        newShape.Movable = false;
                        newShape.Sizable = false;

                        shapeCopy.Shapes.Add(newShape);

                        //插入
                        _textControl.Drawings.Add(newDrawingFrame, e.DrawingFrame.Location);

                        TextFrame textFrame = new TextFrame(new Size(2268, 1134));
                        textFrame.Transparency = 255;
                        // Moving the input position to the drawing's anchor text supplies the Y
                        // used below, so the text frame sits at the drawing's X but on the line of
                        // that text position.
                        _textControl.InputPosition = new InputPosition(e.DrawingFrame.TextPosition);
                        
                        Point textFrameLocation = new Point(e.DrawingFrame.Location.X
                            , _textControl.InputPosition.Location.Y);

                        _textControl.TextFrames.Add(textFrame, textFrameLocation);
                        // The original frame's ID, not the copy's, becomes the merge field's
                        // application field ID; both are equal here.
                        InsertApplicationField(textFrame, shape, e.DrawingFrame.ID);

                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Only fixed shapes, that is the copies made on double-click, are bound to the panel; a
        /// selected movable original is ignored.
        /// </summary>
        private void _textControl_DrawingClicked(object sender, DrawingEventArgs e)
        {
            if (e.DrawingFrame.Drawing != null && e.DrawingFrame.Drawing is TXDrawingControl)
            {
                TXDrawingControl drawing = e.DrawingFrame.Drawing as TXDrawingControl;
                foreach (Shape shape in drawing.Shapes)
                {
                    if (shape.IsSelected && !shape.Movable)
                    {
                        //被选中的shape进行绑定
                        _pnlAttribute.LoadSelectedDrawingControl(e.DrawingFrame);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Any application field is loaded into the panel; the control is redrawn after every
        /// text-field click, application field or not.
        /// </summary>
        private void _textControl_TextFieldClicked(object sender, TextFieldEventArgs e)
        {
            if (e.TextField is ApplicationField)
            {
                ApplicationField field = e.TextField as ApplicationField;
                _pnlAttribute.LoadSelectedApplicationField(field);
            }
            _textControl.Invalidate();
        }

        public void Initialize(List<ApplicationFieldAttribute> attributeList)
        {
            _pnlAttribute.LoadApplicationFieldAttributes(attributeList);
        }

        /// <summary>
        /// Returns whatever list the panel's AttributeList gives; this class keeps no attribute
        /// state of its own.
        /// </summary>
        public List<ApplicationFieldAttribute> SaveApplicationFieldAttribute()
        {
            return _pnlAttribute.AttributeList;
        }
    }
}
