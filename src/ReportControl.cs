/*
 * Overlays a WinForms editing control on one TX Text Control application field or table cell and
 * holds its value. A constructor builds the control from the attribute's ControlType, preset from
 * the saved entity, and registers the instance in a static collection. AddControl then places it
 * as a child of the text control and, if the attribute has a Group, adds it to a static group list
 * in which checking one check box or radio button unchecks the others of its kind. ResizeControl
 * repositions it after layout changes, SetTextControlText writes its display text into the
 * document or clears it, and disposing the control removes the instance from both lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TXTextControl;

namespace StructReport {
    public class ReportControl {
        /// <summary>
        /// Null when ControlType matches no case in CreateControl; Text and Value then read the
        /// cell or field itself.
        /// </summary>
        private Control control;
        private ApplicationFieldAttribute _attribute;
        /// <summary>
        /// Each constructor sets one of these two and leaves the other null; AddControl, ToString
        /// and SetTextControlText branch on which one is set.
        /// </summary>
        private ApplicationField _applicationField;
        private TextControl _textControl;
        private TableCell _tableCell;
        /// <summary>
        /// Static and shared by every instance. An entry leaves them when its control is disposed,
        /// as with the text control of a closed report.
        /// </summary>
        private static SortedList<string, ReportControlCollection> _groupControlSortedList = new SortedList<string, ReportControlCollection>();
        /// <summary>
        /// Holds every instance from its constructor on, with or without a control;
        /// StructReportEditor looks controls up here by name.
        /// </summary>
        private static ReportControlCollection _controlCollection = new ReportControlCollection();
        public string Text {
            get { return ToString(); }
        }
        public string Name {
            get {
                if (control != null) {
                    return control.Name;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Stored form of the value: "1" or "0" for a check box or radio button, otherwise the
        /// display text, so a date picker gives the yyyy-MM-dd HH:mm:ss form of ToString.
        /// </summary>
        public string Value {
            get {
                if (control == null) {
                    return _tableCell.Text;
                }
                else if (control is CheckBox) {
                    if (!(control as CheckBox).Checked) {
                        return "0";
                    }
                    return "1";
                }
                else if (control is RadioButton) {
                    if (!(control as RadioButton).Checked) {
                        return "0";
                    }
                    return "1";
                }
                return Text;
            }
            // Writing "1" to an unchecked check box or radio button raises its CheckedChanged,
            // which unchecks the other members of its group.
            set {
                if (control == null) {
                    _tableCell.Text = value;
                }
                else if (control is CheckBox) {
                    (control as CheckBox).Checked = (value == "1");
                }
                else if (control is RadioButton) {
                    (control as RadioButton).Checked = (value == "1");
                }
                else if (control is DateTimePicker) {
                    // A value that does not parse leaves the picker at the current time.
                    DateTime time;
                    if (!DateTime.TryParse(value, out time)) {
                        time = DateTime.Now;
                    }
                    (control as DateTimePicker).Value = time;
                }
                else {
                    control.Text = value;
                }
            }
        }
        public ApplicationFieldAttribute Attribute {
            get { return _attribute; }
        }
        public static ReportControlCollection ReportControlCollection {
            get { return _controlCollection; }
        }

        /// <summary>
        /// Key of this instance in _groupControlSortedList; it is only set when the attribute has a
        /// Group, and otherwise the group handlers and Disposed find no list for it.
        /// </summary>
        private string _group = string.Empty;
        /// <summary>
        /// 1440 twips per inch over 96 pixels per inch; document positions and widths come in
        /// twips.
        /// </summary>
        private readonly int TwipsPerPixel = 15;

        /// <summary>
        /// The control is built and registered at once, but it stays unplaced until AddControl.
        /// </summary>
        public ReportControl(TextControl textControl, TableCell cell, ApplicationFieldAttribute attribute, ReportEntity reportEntity) {
            _textControl = textControl;
            _tableCell = cell;
            _attribute = attribute;
            control = CreateControl(attribute, reportEntity);
            _controlCollection.Add(this);
        }

        public ReportControl(TextControl textControl, ApplicationField applicationField, ApplicationFieldAttribute attribute, ReportEntity reportEntity) {
            _textControl = textControl;
            _applicationField = applicationField;
            _attribute = attribute;
            control = CreateControl(attribute, reportEntity);
            _controlCollection.Add(this);
        }

        /// <summary>
        /// Display form written into the document: a check box labelled "Yes" reads "Yes√" when
        /// checked, because CreateControl sets RightToLeft on check boxes; with RightToLeft.No the
        /// mark comes first.
        /// </summary>
        public override string ToString() {
            if (control == null) {
                return _tableCell != null ? _tableCell.Text : _applicationField.Text;
            }
            else if (control is TextBox) {
                return control.Text;
            }
            else if (control is CheckBox) {
                string value = (control as CheckBox).Checked ? "√" : "□";
                if (control.RightToLeft == RightToLeft.No) {
                    return value + control.Text;
                }
                return control.Text + value;
            }
            else if (control is RadioButton) {
                string value = (control as RadioButton).Checked ? "√" : "○";
                if (control.RightToLeft == RightToLeft.No) {
                    return value + control.Text;
                }
                return control.Text + value;
            }
            else if (control is DateTimePicker) {
                return (control as DateTimePicker).Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return control.Text;
        }

        /// <summary>
        /// Each initial value is set before the change handler is attached, so loading a saved
        /// check or selection does not unset the rest of a group.
        /// </summary>
        private Control CreateControl(ApplicationFieldAttribute attribute, ReportEntity reportEntity) {
            Control control = null;
            switch (attribute.ControlType) {
                case EnControlType.TextBox:
                    control = new TextBox();
                    if (reportEntity != null) {
                        control.Text = reportEntity.FieldValue;
                    }
                    control.TextChanged += new System.EventHandler(this.ReportControl_TextChanged);
                    break;
                case EnControlType.CheckBox:
                    control = new CheckBox();
                    control.RightToLeft = RightToLeft.Yes;
                    control.AutoSize = true;
                    control.Text = attribute.ControlText;
                    if (reportEntity != null) {
                        (control as CheckBox).Checked = reportEntity.FieldValue == "1";
                    }
                    (control as CheckBox).CheckedChanged += new System.EventHandler(this.ReportCheckBox_CheckedChanged);
                    break;
                case EnControlType.RadioButton:
                    control = new RadioButton();
                    control.AutoSize = true;
                    // All buttons share the text control as parent, so the automatic check would
                    // uncheck those of other groups and rows; a click checks this one, and
                    // ReportRadioButton_CheckedChanged unchecks its own group.
                    (control as RadioButton).AutoCheck = false;
                    control.Click += new System.EventHandler(this.ReportRadioButton_Click);
                    control.Text = attribute.ControlText;
                    if (reportEntity != null) {
                        (control as RadioButton).Checked = reportEntity.FieldValue == "1";
                    }
                    (control as RadioButton).CheckedChanged += new System.EventHandler(this.ReportRadioButton_CheckedChanged);
                    break;
                case EnControlType.Combobox:
                    control = new ComboBox();
                    (control as ComboBox).DropDownStyle = ComboBoxStyle.DropDownList;
                    (control as ComboBox).Items.AddRange(attribute.Items.ToArray());
                    // A saved value that is not among the items leaves nothing selected.
                    if (reportEntity != null && attribute.Items.Contains(reportEntity.FieldValue)) {
                        (control as ComboBox).SelectedIndex = attribute.Items.IndexOf(reportEntity.FieldValue);
                    }
                    (control as ComboBox).SelectedIndexChanged += new System.EventHandler(this.ReportControl_SelectedIndexChanged);
                    break;
                case EnControlType.DateTimePicker:
                    control = new DateTimePicker();
                    // A saved value that does not parse leaves the picker at the current time.
                    DateTime time;
                    if (reportEntity != null && DateTime.TryParse(reportEntity.FieldValue, out time)) {
                        (control as DateTimePicker).Value = time;
                    }
                    (control as DateTimePicker).ValueChanged += new System.EventHandler(this.ReportControl_ValueChanged);
                    break;
            }
            // Only a created control gets the Disposed handler that clears this instance from the
            // static lists.
            if (control != null) {
                control.Disposed += new System.EventHandler(this.ReportControl_Disposed);
            }
            // Null for a ControlType outside the handled cases, including 0. Callers then fall
            // back to the cell's or the field's text.
            return control;
        }

        /// <summary>
        /// Places the control for whichever target the constructor was given.
        /// </summary>
        public void AddControl() {
            if (_applicationField != null) {
                AddFieldControl();
            }
            if (_tableCell != null) {
                AddTableControl();
            }
        }

        private void AddFieldControl() {
            if (control != null) {
                // Field controls share a group by the plain Group name, across the whole document.
                if (!string.IsNullOrEmpty(_attribute.Group)) {
                    _group = _attribute.Group;
                    if (!_groupControlSortedList.ContainsKey(_group)) {
                        _groupControlSortedList.Add(_group, new ReportControlCollection());
                    }
                    _groupControlSortedList[_group].Add(this);
                }

                int left = _applicationField.Bounds.Location.X;
                int top = _applicationField.Bounds.Location.Y;

                // Positions are relative to the text control, so the scroll offset is subtracted
                // before converting: a field at 4500 twips with scroll 1500 lands at
                // (4500-1500)/15 = 200 pixels.
                int x = (left - _textControl.ScrollLocation.X) / TwipsPerPixel;
                int y = (top - _textControl.ScrollLocation.Y) / TwipsPerPixel;
                control.Location = new Point(x, y);
                control.Name = _attribute.ApplicationFieldName;
                control.BringToFront();
                _textControl.Controls.Add(control);
                control.Show();
            }
        }

        private void AddTableControl() {
            if (control != null) {
                if (!string.IsNullOrEmpty(_attribute.Group)) {
                    // The row number is part of the key, so single-choice checking stays within
                    // one table row: group Sex in row 3 gives "Sex_3".
                    _group = string.Format("{0}_{1}", _attribute.Group, _tableCell.Row);
                    if (!_groupControlSortedList.ContainsKey(_group)) {
                        _groupControlSortedList.Add(_group, new ReportControlCollection());
                    }
                    _groupControlSortedList[_group].Add(this);
                }
                // Placement uses the text bounds of the line found at the cell's Start minus one.
                Line curentLine = _textControl.Lines.GetItem(_tableCell.Start - 1);
                int left = curentLine.TextBounds.Location.X;
                int top = curentLine.TextBounds.Location.Y;

                int x = (left - _textControl.ScrollLocation.X) / TwipsPerPixel;
                int y = (top - _textControl.ScrollLocation.Y) / TwipsPerPixel;
                control.Location = new Point(x, y);
                // A cell 1500 twips wide gives a control 1500/15 - 1 = 99 pixels wide.
                control.Width = _tableCell.Width / TwipsPerPixel - 1;
                // Matches the name that ReportControlCollection.Find builds for this field and
                // row.
                control.Name = string.Format("{0}_{1}", _attribute.ApplicationFieldName, _tableCell.Row);
                control.BringToFront();
                _textControl.Controls.Add(control);
            }
        }

        /// <summary>
        /// A cell-backed control is rebound to the fresh cell passed in; without a field or a cell
        /// it is left where it is.
        /// </summary>
        public void ResizeControl(TableCell tableCell = null) {
            if (control != null) {
                int left = 0;
                int top = 0;

                if (_applicationField != null) {
                    left = _applicationField.Bounds.Location.X;
                    top = _applicationField.Bounds.Location.Y;
                }
                else if (tableCell != null) {
                    _tableCell = tableCell;
                    Line curentLine = _textControl.Lines.GetItem(_tableCell.Start - 1);
                    left = curentLine.TextBounds.Location.X;
                    top = curentLine.TextBounds.Location.Y;
                }
                else {
                    return;
                }

                // The pixel offset is scaled by ZoomFactor, in percent, after the integer
                // division: 3000 twips at zoom 150 gives 3000/15 = 200, then 200*150/100 = 300
                // pixels.
                int x = (left - _textControl.ScrollLocation.X) / TwipsPerPixel * _textControl.ZoomFactor / 100;
                int y = (top - _textControl.ScrollLocation.Y) / TwipsPerPixel * _textControl.ZoomFactor / 100;
                control.Location = new Point(x, y);
                if (_tableCell != null) {
                    control.Width = _tableCell.Width / TwipsPerPixel - 1;
                }
            }
        }

        /// <summary>
        /// With print true, the display text from ToString goes into the cell or field; with false
        /// it is cleared.
        /// </summary>
        public void SetTextControlText(bool print) {
            var text = print ? Text : string.Empty;
            if (_tableCell != null) {
                _tableCell.Text = text;
            }
            else if (_applicationField != null) {
                _applicationField.Text = text;
            }
        }

        /// <summary>
        /// The group list is touched only if this instance joined one.
        /// </summary>
        private void ReportControl_Disposed(object sender, System.EventArgs e) {
            _controlCollection.Collection.Remove(this);
            if (_groupControlSortedList.ContainsKey(_group)) {
                _groupControlSortedList[_group].Collection.Remove(this);
            }
        }

        private void ReportControl_TextChanged(object sender, System.EventArgs e) {

        }

        /// <summary>
        /// Check boxes in one group act as a single choice, so checking one sets every other check
        /// box of the group to "0". Those unchecks raise this handler again, but it stops at once
        /// because Checked is then false.
        /// </summary>
        private void ReportCheckBox_CheckedChanged(object sender, System.EventArgs e) {
            var checkBox = sender as CheckBox;
            if (checkBox.Checked && _groupControlSortedList.ContainsKey(_group)) {
                foreach (ReportControl rptControl in _groupControlSortedList[_group].Collection) {
                    if (rptControl.Attribute.ControlType == EnControlType.CheckBox && rptControl != this) {
                        rptControl.Value = "0";
                    }
                }
            }
        }

        /// <summary>
        /// The same single-choice rule for radio buttons, needed because AutoCheck is off; check
        /// boxes and radio buttons in one group leave each other alone.
        /// </summary>
        private void ReportRadioButton_CheckedChanged(object sender, System.EventArgs e) {
            var radioButton = sender as RadioButton;
            if (radioButton.Checked && _groupControlSortedList.ContainsKey(_group)) {
                foreach (ReportControl rptControl in _groupControlSortedList[_group].Collection) {
                    if (rptControl.Attribute.ControlType == EnControlType.RadioButton && rptControl != this) {
                        rptControl.Value = "0";
                    }
                }
            }
        }

        /// <summary>
        /// With AutoCheck off, a click has to set Checked itself; clicking a button that is already
        /// checked leaves it checked.
        /// </summary>
        private void ReportRadioButton_Click(object sender, System.EventArgs e) {
            (sender as RadioButton).Checked = true;
        }

        private void ReportControl_SelectedIndexChanged(object sender, System.EventArgs e) {
        }

        private void ReportControl_ValueChanged(object sender, System.EventArgs e) {

        }
    }
}
