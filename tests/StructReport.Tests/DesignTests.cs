/*
 * Drives ApplicationFieldEditor through a PanelAttribute the way a designer does, by clicks on the
 * TextControl and edits in the panel's property grid. DesignHost builds the document with three
 * fields and two drawing frames and docks the panel beside it. It initializes the editor last,
 * after the form is shown. Its helpers find a grid row by the property name in column 0 and edit
 * the value in column 1. The tests cover which items the selector lists, how grid edits reach both
 * the attribute and the document, and which renames are refused. They also cover the Items dialog
 * and how double-clicking or moving a shape changes the frames.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TXTextControl;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;
using Xunit;
using static StructReport.Tests.MouseTextControl;

namespace StructReport.Tests
{
    /// <summary>
    /// Test host whose constructor leaves the editor initialized and the panel showing the first
    /// selector entry.
    /// </summary>
    internal sealed class DesignHost : Host
    {
        public readonly PanelAttribute Panel;
        public readonly ApplicationFieldEditor Editor;

        // Fields Name, Age and Doctor (named by its parameter), a frame Mark and an unnamed frame.
        public DesignHost(List<ApplicationFieldAttribute> saved = null)
        {
            Template.AddField(TextControl, "Name", 1);
            Template.AddField(TextControl, "Age", 2);
            Template.AddField(TextControl, "Doctor", 3, true);
            Mark = Template.AddDrawing(TextControl, "Mark", 20, new Point(6000, 300));
            // ID 21 with an empty name: the selector lists no entry for this frame.
            Unnamed = Template.AddDrawing(TextControl, "", 21, new Point(6000, 1500));
            Panel = new PanelAttribute(TextControl);
            Panel.Dock = DockStyle.Right;
            Form.Controls.Add(Panel);
            Editor = new ApplicationFieldEditor(TextControl, Panel);
            Form.Show();
            Editor.Initialize(saved);
        }

        public DrawingFrame Mark { get; private set; }
        public DrawingFrame Unnamed { get; private set; }

        /// <summary>
        /// Single throws unless the panel holds exactly one ComboBox.
        /// </summary>
        public ComboBox Selector
        {
            get { return Panel.Controls.OfType<ComboBox>().Single(); }
        }

        /// <summary>
        /// The property grid sits inside the panel's only PanelFieldAttribute, not directly in the
        /// panel.
        /// </summary>
        public DataGridView Grid
        {
            get { return Panel.Controls.OfType<PanelFieldAttribute>().Single().Controls.OfType<DataGridView>().Single(); }
        }

        public ApplicationField Field(string name)
        {
            // Matching on Parameters as well lets Field("Doctor") find the field added with its
            // name passed as a parameter.
            return TextControl.ApplicationFields.Single(o => o.Name == name || o.Parameters.Contains(name));
        }

        public DataGridViewCell Cell(string property)
        {
            // Column 0 holds the property name and column 1 its value; Single throws if the name
            // is missing or appears twice.
            return Grid.Rows.Cast<DataGridViewRow>().Single(row => (string)row.Cells[0].Value == property).Cells[1];
        }

        // Starts the editor of the property's value cell, as a click on it does.
        public void Edit(string property)
        {
            Grid.CurrentCell = Cell(property);
            Grid.BeginEdit(false);
        }

        public void Type(string property, string text)
        {
            Edit(property);
            // Setting the editing control's text and then calling EndEdit commits the value
            // through the grid, as typed input does.
            Grid.EditingControl.Text = text;
            Grid.EndEdit();
        }

        public void Choose(string property, string item)
        {
            Edit(property);
            // The edit is left open here; the choice is committed only when the grid moves to
            // another cell.
            Grid.Controls.OfType<ComboBox>().Single().SelectedItem = item;
        }
    }

    public class DesignTests
    {
        [Fact]
        public void Initialize_ListsFieldsAndNamedFrames_CarriesSavedAttributesOver()
        {
            // Doctor exists in the document and so should carry over; Gone, ID 9, matches no field
            // and should be dropped.
            ApplicationFieldAttribute saved = Template.Attribute("Doctor", 3, EnControlType.TextBox);
            ApplicationFieldAttribute stale = Template.Attribute("Gone", 9, EnControlType.TextBox);
            using (DesignHost host = new DesignHost(new List<ApplicationFieldAttribute> { saved, stale }))
            {
                // Fields in document order, then named frames; the unnamed frame has no entry.
                Assert.Equal(new[] { "Name", "Age", "Doctor", "Mark" }, host.Selector.Items.Cast<string>());
                Assert.Contains(saved, host.Panel.AttributeList);
                Assert.DoesNotContain(stale, host.Panel.AttributeList);
                Assert.Equal(0, host.Selector.SelectedIndex);
                Assert.Equal("Name", host.Cell("ApplicationFieldName").Value);
                Assert.Equal(1, host.Cell("ApplicationFieldID").Value);
            }
        }

        [Fact]
        public void ClickOnFieldOrFixedShape_SelectsItInThePanel()
        {
            using (DesignHost host = new DesignHost())
            {
                // Stamp, added with false as the last argument, is the fixed shape the test name
                // refers to, unlike Mark.
                DrawingFrame stamp = Template.AddDrawing(host.TextControl, "Stamp", 22, new Point(6000, 3000), false);
                host.TextControl.ClickAt(At(host.Field("Doctor").Bounds.Location));
                Assert.Equal("Doctor", host.Selector.SelectedItem);
                Assert.Equal("Doctor", host.Cell("ApplicationFieldName").Value);

                // A movable shape does not reach the panel.
                host.TextControl.ClickAt(At(host.Mark.Location));
                Assert.Equal("Doctor", host.Selector.SelectedItem);

                host.TextControl.ClickAt(At(stamp.Location));
                Assert.Equal("Stamp", host.Selector.SelectedItem);
                Assert.Equal("Stamp", host.Cell("ApplicationFieldName").Value);
            }
        }

        [Fact]
        public void GridEdits_ReachTheAttributeAndTheDocument()
        {
            using (DesignHost host = new DesignHost())
            {
                ApplicationField field = host.Field("Name");
                host.TextControl.ClickAt(At(field.Bounds.Location));
                ApplicationFieldAttribute attribute = host.Panel.AttributeList.Single(o => o.ApplicationFieldName == "Name");

                host.Type("ApplicationFieldID", "7");
                // The typed text "7" reaches the field as the integer 7.
                Assert.Equal(7, field.ID);
                host.Type("ApplicationFieldName", "Patient");
                Assert.Equal("Patient", field.Name);
                // The old name leaves the selector and the new one appears at the end.
                Assert.Equal(new[] { "Age", "Doctor", "Mark", "Patient" }, host.Selector.Items.Cast<string>());

                // A name that another field holds is refused, and the cell rolls back.
                host.Type("ApplicationFieldName", "Age");
                Assert.Equal("Patient", field.Name);
                Assert.Equal("Patient", attribute.ApplicationFieldName);
                Assert.Equal("Patient", host.Cell("ApplicationFieldName").Value);
                // So is a name that another field holds only as its parameter.
                Assert.False(Dialog.Run(() => host.Type("ApplicationFieldName", "Doctor"), form => form.Close()));
                Assert.Equal("Patient", field.Name);

                // A chosen item stays when the editor moves on to the next cell.
                host.Choose("ControlType", "Combobox");
                host.Choose("DataType", "DateTime");
                host.Choose("ColumnHeader", "True");
                // Moving to ControlText ends the open combo edit, so all three choices are checked
                // only after this.
                host.Edit("ControlText");
                Assert.Equal(EnControlType.Combobox, attribute.ControlType);
                Assert.Equal(EnDataType.DateTime, attribute.DataType);
                Assert.True(attribute.ColumnHeader);

                // A non-number shows an error and changes nothing. The text goes to the cell as the
                // grid hands typed text on; Mono's grid would first parse it as the Int32 shown.
                Assert.True(Dialog.Run(() => host.Cell("ApplicationFieldID").Value = "abc", form => form.Close()));
                // Both the attribute and the field keep 7, the value from the earlier valid edit.
                Assert.Equal(7, attribute.ApplicationFieldID);
                Assert.Equal(7, field.ID);
            }
        }

        [Fact]
        public void TextEdit_AfterARename_ReachesTheFieldBeingEdited()
        {
            using (DesignHost host = new DesignHost())
            {
                ApplicationField field = host.Field("Name");
                ApplicationField age = host.Field("Age");
                host.TextControl.ClickAt(At(field.Bounds.Location));

                host.Type("ApplicationFieldName", "Patient");
                host.Type("ApplicationFieldText", "Patient name");
                Assert.Equal("Patient name", field.Text);

                // After a refused rename the next edit still goes to this field, not to the one named.
                host.Type("ApplicationFieldName", "Age");
                host.Type("ApplicationFieldText", "Full name");
                Assert.Equal("Full name", field.Text);
                // Age's text and name are unchanged, so the refused rename did not redirect the
                // edit to Age.
                Assert.Equal("Age", age.Text);
                Assert.Equal("Age", age.Name);
            }
        }

        [Fact]
        public void ItemsButton_EditsTheListInADialog()
        {
            using (DesignHost host = new DesignHost())
            {
                // With nothing saved, the panel's list holds exactly one attribute, which this
                // test edits.
                ApplicationFieldAttribute attribute = host.Panel.AttributeList.Single();
                attribute.Items.Add("old");
                host.Edit("Items");
                Button button = host.Grid.Controls.OfType<Button>().Single();
                string shown = null;

                Assert.True(Dialog.Run(button.PerformClick, form =>
                {
                    shown = form.Controls["txtItems"].Text;
                    // The blank line between A and B is expected to be dropped, leaving two items.
                    form.Controls["txtItems"].Text = "A\r\n\r\nB";
                    ((Button)form.Controls["btnOK"]).PerformClick();
                }));
                Assert.Equal("old", shown);
                Assert.Equal(new[] { "A", "B" }, attribute.Items);

                Assert.True(Dialog.Run(button.PerformClick, form =>
                {
                    form.Controls["txtItems"].Text = "C";
                    ((Button)form.Controls["btnCancel"]).PerformClick();
                }));
                Assert.Equal(new[] { "A", "B" }, attribute.Items);
            }
        }

        [Fact]
        public void DoubleClickOnShape_AddsAFixedCopyAndALabel_MovingASelectedShapeClearsItsID()
        {
            using (DesignHost host = new DesignHost())
            {
                // The copy is expected to be added as the last frame, so Drawings.Last() is taken
                // as the copy.
                host.TextControl.DoubleClickAt(At(host.Mark.Location));
                DrawingFrame copy = host.TextControl.Drawings.Last();
                Assert.NotSame(host.Mark, copy);
                Assert.Equal(host.Mark.Location, copy.Location);
                Assert.Equal(20, copy.ID);
                Assert.Equal("Mark", copy.Name);
                Shape shape = ((TXDrawingControl)copy.Drawing).Shapes.Single();
                Assert.Equal(ShapeType.Ellipse, shape.Type);
                Assert.False(shape.Movable);
                // The label field goes into the second text part, and Single expects exactly one
                // field there.
                ApplicationField label = host.TextControl.TextParts.Skip(1).Single().ApplicationFields.Single();
                Assert.Equal("Ellipse3", label.Name);
                Assert.Equal(20, label.ID);
                Assert.Equal("Ellipse", label.Text);

                // Moving keeps the ID until the frame's shape is selected by a click.
                host.TextControl.Drag(At(host.Unnamed.Location), At(host.Unnamed.Location) + new Size(10, 10));
                Assert.Equal(21, host.Unnamed.ID);
                host.TextControl.ClickAt(At(host.Unnamed.Location));
                host.TextControl.Drag(At(host.Unnamed.Location), At(host.Unnamed.Location) + new Size(10, 10));
                Assert.Equal(0, host.Unnamed.ID);
            }
        }

        [Fact]
        public void Initialize_AfterADoubleClick_ListsTheCopiedFrameOnce()
        {
            using (DesignHost host = new DesignHost())
            {
                host.TextControl.DoubleClickAt(At(host.Mark.Location));
                host.Editor.Initialize(null);
                // Two frames are named Mark after the double-click, yet the selector lists the
                // name once.
                Assert.Equal(1, host.Selector.Items.Cast<string>().Count(o => o == "Mark"));
            }
        }

        [Fact]
        public void RenamedFrame_FreesItsOldName()
        {
            using (DesignHost host = new DesignHost())
            {
                host.Selector.SelectedItem = "Mark";
                host.Type("ApplicationFieldName", "Seal");
                Assert.Equal("Seal", host.Mark.Name);

                ApplicationField age = host.Field("Age");
                host.Selector.SelectedItem = "Age";
                // The rename to Seal freed the name Mark, so Age may now take it.
                host.Type("ApplicationFieldName", "Mark");
                Assert.Equal("Mark", age.Name);
            }
        }

        [Fact]
        public void EditingAFieldNamedByItsParameter_KeepsOneSelectorEntry()
        {
            using (DesignHost host = new DesignHost())
            {
                ApplicationField doctor = host.Field("Doctor");
                host.TextControl.ClickAt(At(doctor.Bounds.Location));
                // Dialog.Run is expected to return false, and the text edit still applies.
                Assert.False(Dialog.Run(() => host.Type("ApplicationFieldText", "Dr. Lee"), form => form.Close()));
                Assert.Equal("Dr. Lee", doctor.Text);
                Assert.Equal(1, host.Selector.Items.Cast<string>().Count(o => o == "Doctor"));
            }
        }

        [Fact]
        public void RefreshTableAttribute_ShowsTheTableID()
        {
            TextControl textControl = new TextControl();
            // In Tables.Add the arguments are rows, columns and table ID, so 42 is the ID the
            // panel should show.
            textControl.Tables.Add(2, 2, 42);
            using (PanelTableAttribute panel = new PanelTableAttribute())
            {
                panel.RefreshTableAttribute(textControl.Tables.Single());
                Assert.Equal("42", panel.Controls.OfType<TextBox>().Single().Text);
            }
        }
    }
}
