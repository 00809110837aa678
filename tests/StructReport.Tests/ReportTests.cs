/*
 * Runs StructReportEditor on a template of seven fields and a two-row table. It checks the Windows
 * Forms controls the editor places over them and the values those controls save and restore.
 * ReportHost builds the document, and Fill passes a fixed attribute list plus any extra
 * attributes, together with saved entities, to Initialize. Reload saves one report as JSON and
 * fills a second host from it, so reload tests see values only through the saved entities. Other
 * tests cover checkbox and radio grouping, the byte export, and control placement after row
 * height, zoom, scroll and size change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using TXTextControl;
using Xunit;

namespace StructReport.Tests
{
    internal sealed class ReportHost : Host
    {
        public readonly StructReportEditor Editor;

        public ReportHost()
        {
            Template.AddField(TextControl, "Name", 1);
            Template.AddField(TextControl, "Smoker", 2);
            Template.AddField(TextControl, "NonSmoker", 3);
            Template.AddField(TextControl, "Blood", 4);
            Template.AddField(TextControl, "Date", 5);
            Template.AddField(TextControl, "Doctor", 6, true);
            Template.AddField(TextControl, "Urgent", 7);
            // Table ID 10 with header cells GroupName and Result; rows Pulse and Temp become rows
            // 2 and 3, whose Result controls are named Result_2 and Result_3.
            Table = Template.AddTable(TextControl, 10, new[] { "GroupName", "Result" }, "Pulse", "Temp");
            Form.Show();
            Editor = new StructReportEditor(TextControl);
        }

        public Table Table { get; private set; }

        public void Fill(List<ReportEntity> entities, params ApplicationFieldAttribute[] more)
        {
            // Blood gets a combo box offering A and B; Result is a column header, and cells under
            // it get controls.
            ApplicationFieldAttribute blood = Template.Attribute("Blood", 4, EnControlType.Combobox);
            blood.Items.AddRange(new[] { "A", "B" });
            ApplicationFieldAttribute result = Template.Attribute("Result", 12, EnControlType.TextBox);
            result.ColumnHeader = true;
            // Smoker and NonSmoker share the extra argument "smoking"; the tests expect checking
            // one to clear the other.
            List<ApplicationFieldAttribute> attributes = new List<ApplicationFieldAttribute> {
                Template.Attribute("Name", 1, EnControlType.TextBox),
                Template.Attribute("Smoker", 2, EnControlType.CheckBox, "smoking"),
                Template.Attribute("NonSmoker", 3, EnControlType.CheckBox, "smoking"),
                blood,
                Template.Attribute("Date", 5, EnControlType.DateTimePicker),
                Template.Attribute("Doctor", 6, EnControlType.TextBox),
                Template.Attribute("Urgent", 7, EnControlType.RadioButton),
                new ApplicationFieldAttribute { ApplicationFieldName = "GroupName", ApplicationFieldID = 11, ColumnHeader = true },
                result,
            };
            // Extra attributes go after the fixed list and reach Initialize with it.
            attributes.AddRange(more);
            Editor.Initialize(attributes, entities);
        }

        public T Control<T>(string name) where T : Control
        {
            // The control collection's string indexer gives null for an unknown name, which the
            // Null assertions rely on.
            return (T)TextControl.Controls[name];
        }
    }

    public class ReportTests
    {
        private static ReportEntity Entity(string groupName, string fieldName, string fieldValue)
        {
            return new ReportEntity { GroupName = groupName, FieldName = fieldName, FieldValue = fieldValue };
        }

        // Enters values in one report, saves them, and fills a new report with what was saved.
        private static ReportHost Reload(Action<ReportHost> enter, out List<ReportEntity> saved)
        {
            // The first host is disposed before the second is built, so the reloaded values can
            // come only from the saved JSON.
            using (ReportHost host = new ReportHost())
            {
                host.Fill(null);
                enter(host);
                saved = JsonConvert.DeserializeObject<List<ReportEntity>>(host.Editor.SaveReportEntity());
            }
            ReportHost reloaded = new ReportHost();
            reloaded.Fill(saved);
            return reloaded;
        }

        [Fact]
        public void Initialize_PutsAControlOverEachFieldAndDataCell_WithSavedValues()
        {
            using (ReportHost host = new ReportHost())
            {
                Template.AddField(host.TextControl, "Routine", 8);
                // Entity("Temp", "Result", "37") is matched to the table row whose group cell
                // reads Temp, so it fills Result_3 and leaves Result_2 empty.
                host.Fill(new List<ReportEntity> {
                    Entity("", "Name", "Alice"), Entity("", "Smoker", "1"), Entity("", "Blood", "B"), Entity("Temp", "Result", "37"),
                    Entity("", "Date", ""),
                }, Template.Attribute("Routine", 8, EnControlType.RadioButton, "priority"));
                Assert.Equal("Alice", host.Control<TextBox>("Name").Text);
                Assert.True(host.Control<CheckBox>("Smoker").Checked);
                Assert.Equal("B", host.Control<ComboBox>("Blood").SelectedItem);
                Assert.IsType<DateTimePicker>(host.Control<Control>("Date"));
                Assert.IsType<RadioButton>(host.Control<Control>("Urgent"));
                Assert.Equal("", host.Control<TextBox>("Result_2").Text);
                Assert.Equal("37", host.Control<TextBox>("Result_3").Text);
                Assert.Null(host.Control<Control>("Result"));
                Assert.Null(host.Control<Control>("GroupName_2"));
                Rectangle bounds = host.TextControl.ApplicationFields.First().Bounds;
                // At zoom 100 with no scroll, a field's twip bounds divided by 15 give the
                // control's pixel location.
                Assert.Equal(new Point(bounds.X / 15, bounds.Y / 15), host.Control<Control>("Name").Location);

                host.Control<CheckBox>("NonSmoker").Checked = true;
                Assert.False(host.Control<CheckBox>("Smoker").Checked);

                // A click checks a radio button and leaves those of other groups as they are.
                host.Control<RadioButton>("Urgent").PerformClick();
                host.Control<RadioButton>("Routine").PerformClick();
                Assert.True(host.Control<RadioButton>("Urgent").Checked);
                Assert.True(host.Control<RadioButton>("Routine").Checked);

                // An empty or unreadable date leaves the picker at today.
                Assert.Equal(DateTime.Today, host.Control<DateTimePicker>("Date").Value.Date);
                ReportControl.ReportControlCollection.Find(Template.Attribute("Date", 5, 0)).Value = "?";
                Assert.Equal(DateTime.Today, host.Control<DateTimePicker>("Date").Value.Date);
            }
        }

        [Fact]
        public void SaveReportEntity_ReturnsJsonThatInitializeRestores()
        {
            List<ReportEntity> saved;
            using (ReportHost host = Reload(entered =>
            {
                entered.Control<TextBox>("Name").Text = "Bob";
                entered.Control<CheckBox>("NonSmoker").Checked = true;
                entered.Control<TextBox>("Result_3").Text = "36";
            }, out saved))
            {
                // Every field is saved, in document order, even unchanged ones such as Smoker,
                // followed by one entry per table row keyed by its group name.
                Assert.Equal(new[] { "/Name", "/Smoker", "/NonSmoker", "/Blood", "/Date", "/Doctor", "/Urgent", "Pulse/Result", "Temp/Result" },
                    saved.Select(o => o.GroupName + "/" + o.FieldName));
                Assert.Equal("Bob", host.Control<TextBox>("Name").Text);
                Assert.True(host.Control<CheckBox>("NonSmoker").Checked);
                Assert.False(host.Control<CheckBox>("Smoker").Checked);
                Assert.Equal("", host.Control<TextBox>("Result_2").Text);
                Assert.Equal("36", host.Control<TextBox>("Result_3").Text);

                // The second report saves its own values, not those of the closed first one.
                host.Control<TextBox>("Name").Text = "Carol";
                Assert.Contains("\"Carol\"", host.Editor.SaveReportEntity());
            }
        }

        [Fact]
        public void CheckedRadioButton_SurvivesSaveAndReload()
        {
            List<ReportEntity> saved;
            using (ReportHost host = Reload(entered => entered.Control<RadioButton>("Urgent").Checked = true, out saved))
                Assert.True(host.Control<RadioButton>("Urgent").Checked);
        }

        [Fact]
        public void ValueOfAFieldNamedByItsParameter_SurvivesSaveAndReload()
        {
            List<ReportEntity> saved;
            using (ReportHost host = Reload(entered => entered.Control<TextBox>("Doctor").Text = "Dr. Lee", out saved))
                Assert.Equal("Dr. Lee", host.Control<TextBox>("Doctor").Text);
        }

        [Fact]
        public void FieldWithoutControlType_SavesAsJsonAndAsBytes()
        {
            using (ReportHost host = new ReportHost())
            {
                Template.AddField(host.TextControl, "Note", 8);
                host.Fill(null, Template.Attribute("Note", 8, 0));
                // A field whose control type is 0 gets no JSON entry, yet the byte export still
                // produces data.
                Assert.DoesNotContain("Note", host.Editor.SaveReportEntity());
                Assert.NotEmpty(host.Editor.SaveTextControlAsBytes());
            }
        }

        [Fact]
        public void SaveTextControlAsBytes_HoldsEachControlsText_ReInitializeClearsIt()
        {
            using (ReportHost host = new ReportHost())
            {
                host.Fill(null);
                host.Control<TextBox>("Name").Text = "Alice";
                host.Control<CheckBox>("Smoker").Checked = true;
                host.Control<TextBox>("Result_2").Text = "72";
                string text = Encoding.Unicode.GetString(host.Editor.SaveTextControlAsBytes());
                // In the export each control's text replaces its field: a checked box shows its
                // name with √, an unchecked one with □, and a cell value follows its row's group
                // cell after a tab.
                Assert.Contains("Alice\nSmoker√\nNonSmoker□\n", text);
                Assert.Contains("Pulse\t72", text);

                host.Editor.ReInitialize();
                byte[] data;
                // The document saved after ReInitialize no longer holds the exported values.
                host.TextControl.Save(out data, BinaryStreamType.InternalUnicodeFormat);
                text = Encoding.Unicode.GetString(data);
                Assert.DoesNotContain("Alice", text);
                Assert.DoesNotContain("72", text);
            }
        }

        [Fact]
        public void Controls_FollowTheirPlaces_AfterRowHeightZoomScrollAndResize()
        {
            using (ReportHost host = new ReportHost())
            {
                host.Fill(null);
                Point before = host.Control<Control>("Result_3").Location;
                host.Table.Rows[1].MinimumHeight = 1200;
                Assert.NotEqual(before, host.Control<Control>("Result_3").Location);
                AssertPlaced(host);

                host.TextControl.ZoomFactor = 150;
                host.TextControl.ScrollLocation = new Point(150, 300);
                // ReSizeCellControl is called explicitly after zoom and scroll, but the size
                // change below is expected to re-place the controls without it.
                host.Editor.ReSizeCellControl();
                AssertPlaced(host);

                host.TextControl.ScrollLocation = new Point(0, 600);
                host.TextControl.Size = new Size(500, 400);
                AssertPlaced(host);
            }
        }

        private static void AssertPlaced(ReportHost host)
        {
            TextControl textControl = host.TextControl;
            // Twips less scroll, divided by 15, then scaled by zoom, with integer division at each
            // step: X 1500, scroll 150 and zoom 150 give 1350/15 = 90, then 90*150/100 = 135.
            Func<Point, Point> pixel = twips => new Point(
                (twips.X - textControl.ScrollLocation.X) / 15 * textControl.ZoomFactor / 100,
                (twips.Y - textControl.ScrollLocation.Y) / 15 * textControl.ZoomFactor / 100);
            Assert.Equal(pixel(textControl.ApplicationFields.First().Bounds.Location), host.Control<Control>("Name").Location);
            TableCell cell = host.Table.Cells.GetItem(3, 2);
            // Cell (3, 2) is the Temp row's Result cell, and cell.Start - 1 gives the position of
            // the cell's first character for Lines.GetItem.
            Assert.Equal(pixel(textControl.Lines.GetItem(cell.Start - 1).TextBounds.Location), host.Control<Control>("Result_3").Location);
        }
    }
}
