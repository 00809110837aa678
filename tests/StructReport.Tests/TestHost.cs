/*
 * Helpers for tests that drive a TX Text Control hosted in a WinForms form. MouseTextControl turns
 * twip positions into pixels and feeds synthetic mouse events to the control's own handlers.
 * Template builds test documents: merge fields, a table with header fields, ellipse drawings and
 * field attributes. Dialog.Run runs an action and answers the first new form it opens, from inside
 * that form's message loop. Host owns the form and control and frees both on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TXTextControl;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;
using TXTextControl.DocumentServer.Fields;
using Xunit;

// The WinForms tests share one display and the report controls' static lists.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StructReport.Tests
{
    /// <summary>
    /// The text control with its mouse handlers opened to the tests; points are in pixels.
    /// </summary>
    internal class MouseTextControl : TextControl
    {
        public static Point At(Point twips)
        {
            // Twips become pixels by dividing by 15 and adding 2 on each axis, so (1500, 750)
            // gives (102, 52).
            return new Point(twips.X / 15 + 2, twips.Y / 15 + 2);
        }

        public void ClickAt(Point point)
        {
            // A click is a down and an up at the same point.
            Drag(point, point);
        }

        public void DoubleClickAt(Point point)
        {
            // A full click comes before the double-click event, so the handlers see the same order
            // of events that a real double click produces.
            ClickAt(point);
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0));
        }

        public void Drag(Point from, Point to)
        {
            // Only a down and an up are sent, with no move events between them.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }
    }

    internal static class Template
    {
        public static ApplicationField AddField(TextControl textControl, string name, int id, bool byParameter = false)
        {
            MergeField mergeField = new MergeField();
            // byParameter chooses whether the name is set through the MergeField or directly on
            // its ApplicationField.
            if (byParameter)
                mergeField.Name = name;
            else
                mergeField.ApplicationField.Name = name;
            mergeField.ApplicationField.ID = id;
            mergeField.Text = name;
            textControl.ApplicationFields.Add(mergeField.ApplicationField);
            return mergeField.ApplicationField;
        }

        // Row 1 holds a header field for each column, with IDs id + 1 and on; each later row
        // starts with its GroupName text.
        public static Table AddTable(TextControl textControl, int id, string[] headers, params string[] groupNames)
        {
            // One more row than groupNames holds the headers. Two groups and three headers give a
            // 3x3 table whose header fields get IDs id+1 to id+3.
            textControl.Tables.Add(groupNames.Length + 1, headers.Length, id);
            Table table = textControl.Tables.Last();
            for (int column = 1; column <= headers.Length; column++)
            {
                // The caret is placed at the header cell so that AddField inserts the field there.
                textControl.InputPosition = new InputPosition(table.Cells.GetItem(1, column).Start - 1);
                AddField(textControl, headers[column - 1], id + column);
            }
            for (int row = 0; row < groupNames.Length; row++)
                table.Cells.GetItem(row + 2, 1).Text = groupNames[row];
            // The caret goes back to the start of the document, so later insertions do not land in
            // the table.
            textControl.InputPosition = new InputPosition(0);
            return table;
        }

        public static DrawingFrame AddDrawing(TextControl textControl, string name, int id, Point location, bool movable = true)
        {
            TXDrawingControl drawing = new TXDrawingControl(1500, 750);
            drawing.Shapes.Add(new Shape(ShapeType.Ellipse) { Movable = movable });
            DrawingFrame frame = new DrawingFrame(drawing) { Name = name, ID = id };
            textControl.Drawings.Add(frame, location);
            return frame;
        }

        public static ApplicationFieldAttribute Attribute(string name, int id, EnControlType controlType, string group = null)
        {
            ApplicationFieldAttribute attribute = new ApplicationFieldAttribute();
            attribute.ApplicationFieldName = name;
            attribute.ApplicationFieldID = id;
            attribute.ControlType = controlType;
            attribute.ControlText = name;
            attribute.Group = group;
            return attribute;
        }
    }

    internal static class Dialog
    {
        // Runs the action and answers the first dialog it opens; tells whether one opened.
        public static bool Run(Action action, Action<Form> answer)
        {
            bool shown = false;
            // Forms already open are recorded, so that only a form opened by the action is
            // matched.
            List<Form> open = Application.OpenForms.Cast<Form>().ToList();
            EventHandler idle = null;
            // A modal dialog runs its own message loop, and that loop raises Application.Idle. The
            // handler therefore runs while the action is still blocked.
            idle = (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(o => !open.Contains(o) && o.Visible);
                if (form == null)
                    return;
                // The handler unsubscribes before answering, so no later dialog is answered.
                Application.Idle -= idle;
                shown = true;
                answer(form);
            };
            Application.Idle += idle;
            try
            {
                action();
            }
            finally
            {
                // The handler is also removed when no dialog opened or when the action threw.
                Application.Idle -= idle;
            }
            return shown;
        }
    }

    /// <summary>
    /// A shown form holding a text control, as a host program places it.
    /// </summary>
    internal abstract class Host : IDisposable
    {
        public readonly MouseTextControl TextControl = new MouseTextControl();
        protected readonly Form Form = new Form();

        protected Host()
        {
            TextControl.Size = new Size(600, 500);
            Form.Size = new Size(900, 600);
            Form.Controls.Add(TextControl);
        }

        public void Dispose()
        {
            // Disposing the form also disposes its child controls, including TextControl.
            Form.Dispose();
        }
    }
}
