/*
 * Builds a sample template in a text control (six standalone fields, a four-by-three table with
 * three header fields, and one ellipse drawing), then hands that control to a field editor and a
 * report editor. The editors' attribute list names the same fields, by name and ID, that
 * BuildTemplate creates. Three buttons then drive the editors: one stores the attributes through
 * DataAccess, one fills the report from report.json when that file exists, and one writes
 * report.json and report.txt and then reinitializes the report editor. Main runs a database setup
 * script first, but only when StructReport.db is missing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using TXTextControl;
using TXTextControl.DataVisualization;
using TXTextControl.Drawing;
using TXTextControl.DocumentServer.Fields;

namespace StructReport.Example
{
    /// <summary>
    /// The host's part: a document with a sample template, the attribute panel beside it, and three
    /// buttons for saving the template, filling the report and saving it.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Report data beside the executable: FillReport reads it, SaveReport overwrites it, and
        /// the same path ending in .txt receives the document bytes.
        /// </summary>
        private readonly string _entityFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "report.json");
        private readonly TextControl _textControl = new TextControl();
        private readonly ApplicationFieldEditor _fieldEditor;
        private readonly StructReportEditor _reportEditor;

        public MainForm()
        {
            Text = "StructReport";
            Size = new Size(1000, 600);
            PanelAttribute panel = new PanelAttribute(_textControl);
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            _textControl.Dock = DockStyle.Fill;
            panel.Dock = DockStyle.Right;
            buttons.Dock = DockStyle.Top;
            buttons.Height = 32;
            AddButton(buttons, "Save template", SaveTemplate);
            AddButton(buttons, "Fill report", FillReport);
            AddButton(buttons, "Save report", SaveReport);
            // WinForms docks from the last added control to the first, so the buttons take the
            // full top width, the panel the right side below them, and the Fill control, added
            // first, the rest.
            Controls.Add(_textControl);
            Controls.Add(panel);
            Controls.Add(buttons);

            BuildTemplate();
            _fieldEditor = new ApplicationFieldEditor(_textControl, panel);
            _reportEditor = new StructReportEditor(_textControl);
            // IDs and names mirror BuildTemplate, with 11 to 13 for the table's header fields;
            // GroupName's literal 0 converts implicitly to EnControlType, as C# allows for a
            // constant zero.
            _fieldEditor.Initialize(new List<ApplicationFieldAttribute> {
                Attribute("Name", 1, EnControlType.TextBox, null, null),
                Attribute("Smoker", 2, EnControlType.CheckBox, "Smoker", "smoking"),
                Attribute("NonSmoker", 3, EnControlType.CheckBox, "Non-smoker", "smoking"),
                Attribute("BloodType", 4, EnControlType.Combobox, null, null, "A", "B", "AB", "O"),
                Attribute("Date", 5, EnControlType.DateTimePicker, null, null),
                Attribute("Doctor", 6, EnControlType.TextBox, null, null),
                Attribute("GroupName", 11, 0, null, null),
                Attribute("Result", 12, EnControlType.TextBox, null, null),
                Attribute("Normal", 13, EnControlType.CheckBox, "normal", null),
            });
        }

        /// <summary>
        /// WinForms needs its UI thread in a single-threaded apartment, for example for the
        /// clipboard and common dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            string database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StructReport.db");
            // The setup script runs only when StructReport.db is missing; an exception from Open
            // or ExecuteNonQuery leaves Main before Application.Run, so the form never appears.
            if (!File.Exists(database))
            {
                OracleConnection connection = new OracleConnection(ConfigurationManager.AppSettings["ConnectionString"]);
                connection.Open();
                OracleCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "t_structure_reporttemplate.sql"));
                command.ExecuteNonQuery();
                connection.Close();
            }
            Application.Run(new MainForm());
        }

        private static void AddButton(Control parent, string text, Action action)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            // The lambda drops sender and event arguments, so any parameterless method can serve
            // as the handler.
            button.Click += (sender, e) => action();
            parent.Controls.Add(button);
        }

        private static ApplicationFieldAttribute Attribute(string name, int id, EnControlType controlType, string controlText, string group, params string[] items)
        {
            ApplicationFieldAttribute attribute = new ApplicationFieldAttribute();
            attribute.ApplicationFieldName = name;
            attribute.ApplicationFieldID = id;
            attribute.ControlType = controlType;
            attribute.ControlText = controlText;
            attribute.Group = group;
            // The table's header fields have IDs above 10.
            attribute.ColumnHeader = id > 10;
            attribute.Items.AddRange(items);
            return attribute;
        }

        /// <summary>
        /// The control places the field by its current input position, which BuildTemplate's table
        /// loop sets before each header field.
        /// </summary>
        private ApplicationField AddField(string name, int id, string text)
        {
            MergeField mergeField = new MergeField();
            mergeField.ApplicationField.Name = name;
            mergeField.ApplicationField.ID = id;
            mergeField.Text = text;
            _textControl.ApplicationFields.Add(mergeField.ApplicationField);
            return mergeField.ApplicationField;
        }

        private void BuildTemplate()
        {
            AddField("Name", 1, "Name");
            AddField("Smoker", 2, "Smoker");
            AddField("NonSmoker", 3, "Non-smoker");
            AddField("BloodType", 4, "Blood type");
            AddField("Date", 5, "Date");
            // Named only by its merge-field name, its first parameter.
            MergeField doctor = new MergeField();
            doctor.Name = "Doctor";
            doctor.ApplicationField.ID = 6;
            doctor.Text = "Doctor";
            _textControl.ApplicationFields.Add(doctor.ApplicationField);

            _textControl.Tables.Add(4, 3, 10);
            foreach (Table table in _textControl.Tables)
            {
                string[] headers = { "GroupName", "Result", "Normal" };
                for (int column = 1; column <= headers.Length; column++)
                {
                    // Cell Start counts from one and the input position from zero, hence the minus
                    // one; GetItem is read anew for each column because inserting a header field
                    // lengthens the text and moves the Start of later cells.
                    _textControl.InputPosition = new InputPosition(table.Cells.GetItem(1, column).Start - 1);
                    AddField(headers[column - 1], 10 + column, headers[column - 1]);
                }
                // Row labels are plain cell text, not fields, so no attribute refers to them.
                table.Cells.GetItem(2, 1).Text = "Pulse";
                table.Cells.GetItem(3, 1).Text = "Blood pressure";
                table.Cells.GetItem(4, 1).Text = "Temperature";
            }

            // A 1500 by 750 drawing with one ellipse, framed as Mark with ID 20 at 6000, 300; no
            // attribute uses that name or ID.
            TXDrawingControl drawing = new TXDrawingControl(1500, 750);
            drawing.Shapes.Add(new Shape(ShapeType.Ellipse));
            DrawingFrame frame = new DrawingFrame(drawing);
            frame.Name = "Mark";
            frame.ID = 20;
            _textControl.Drawings.Add(frame, new Point(6000, 300));
        }

        private void SaveTemplate()
        {
            // Attributes are stored under the fixed control ID example, and the message shows how
            // many rows DataAccess returns for the same list.
            List<ApplicationFieldAttribute> attributes = _fieldEditor.SaveApplicationFieldAttribute();
            DataAccess.SaveTextControlAttribute(new TextControlAttribute { TextControlID = "example", AttributeList = attributes });
            MessageBox.Show(string.Format("{0} rows read back", DataAccess.RetriveAttributeDBList(attributes).Count));
        }

        private void FillReport()
        {
            // Without report.json the editor receives null; a file holding the JSON literal null
            // also gives null, and malformed JSON throws from DeserializeObject before Initialize
            // is reached.
            List<ReportEntity> entities = File.Exists(_entityFile)
                ? JsonConvert.DeserializeObject<List<ReportEntity>>(File.ReadAllText(_entityFile)) : null;
            _reportEditor.Initialize(_fieldEditor.SaveApplicationFieldAttribute(), entities);
        }

        private void SaveReport()
        {
            string documentFile = Path.ChangeExtension(_entityFile, "txt");
            File.WriteAllText(_entityFile, _reportEditor.SaveReportEntity());
            File.WriteAllBytes(documentFile, _reportEditor.SaveTextControlAsBytes());
            MessageBox.Show(_entityFile + Environment.NewLine + documentFile);
            // ReInitialize runs only after both files are written; an exception from either write
            // skips it.
            _reportEditor.ReInitialize();
        }
    }
}
