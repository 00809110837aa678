/*
 * Shows one ApplicationFieldAttribute as a two-column property grid built by reflection, and
 * writes edits back to it. RefreshFieldAttribute adds a row for each public property except ID,
 * tags each row with its PropertyInfo, and remembers the record's ID and name for rollback. While
 * a value cell is edited, enums and Booleans get an overlaid drop-down, generic types a button for
 * the string-list editor, and other types plain text. A changed value is converted, written to the
 * record and passed to AttributeChanged; a false result restores the remembered ID or name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
namespace StructReport
{
    /// <summary>
    /// 用于展示字段属性的面板
    /// </summary>
    public partial class PanelFieldAttribute : UserControl
    {
        public PanelFieldAttribute()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The record that the rows edit; it is the same object held in PanelAttribute's list, so
        /// changes land there directly.
        /// </summary>
        private ApplicationFieldAttribute _attribute;
        /// <summary>
        /// A handler returns false to refuse a change; the panel then resets the ID or name cell.
        /// </summary>
        public delegate bool AttributeChangedHander(ApplicationFieldAttribute attribute);
        public event AttributeChangedHander AttributeChanged;
        /// <summary>
        /// 提供一个方法，用于面板对象变化后的清除使用
        /// </summary>
        public void ClearFieldAttributes(bool ClearRow)
        {

            // With true, the rows are removed. With false, the rows stay and each tagged value is
            // reset to 0, "False" or an empty string, with the change event detached so neither
            // the record nor AttributeChanged is touched.
            if (ClearRow)
                dgvField.Rows.Clear();
            else
            {
                dgvField.CellValueChanged -= new DataGridViewCellEventHandler(dgvField_CellValueChanged);
                foreach (DataGridViewRow row in dgvField.Rows)
                {
                    if (row.Tag != null && row.Tag is PropertyInfo)
                    {
                        PropertyInfo info = row.Tag as PropertyInfo;
                        if (info.PropertyType.FullName == "System.Int32")
                        {
                            row.Cells[colValue.Index].Value = 0;
                            continue;
                        }
                        else if (info.PropertyType.FullName == "System.Boolean")
                        {
                            row.Cells[colValue.Index].Value = "False";
                            continue;
                        }
                        row.Cells[colValue.Index].Value = string.Empty;
                    }
                }
                dgvField.CellValueChanged += new DataGridViewCellEventHandler(dgvField_CellValueChanged);
            }


        }
        public void RefreshFieldAttribute(ApplicationFieldAttribute attribute)
        {
            // Removes any drop-down or button overlay left over from the previous record.
            dgvField.Controls.Clear();
            dgvField.Rows.Clear();
            _attribute = attribute;
            // The last accepted ID and name, which CommitAttributeChange uses to roll back a
            // refused edit.
            _applicationFieldId = _attribute.ApplicationFieldID;
            _applicationFieldName = _attribute.ApplicationFieldName;
            // Detached while rows are filled, so writing the initial values does not commit them
            // back; the finally block reattaches it even when reflection throws.
            dgvField.CellValueChanged -= new DataGridViewCellEventHandler(dgvField_CellValueChanged);
            try
            {
                Type type = _attribute.GetType();
                PropertyInfo[] properties = type.GetProperties();
                foreach (PropertyInfo info in properties)
                {
                    if (info.Name == "ID")
                    {
                        continue;
                    }
                    int rowIndex = dgvField.Rows.Add();
                    dgvField.Rows[rowIndex].Cells[colName.Index].Value = info.Name;
                    if (info.PropertyType.IsEnum)
                    {
                        //避免枚举值未定义时，存在异常
                        object objValue = info.GetValue(_attribute, null);
                        if (Enum.IsDefined(info.PropertyType, objValue))
                        {
                            dgvField.Rows[rowIndex].Cells[colValue.Index].Value = objValue;
                        }
                    }
                    else if (info.PropertyType.IsGenericType)
                    {
                        // Any generic property shows only a placeholder; its items are edited
                        // through the button added in dgvField_CellBeginEdit.
                        dgvField.Rows[rowIndex].Cells[colValue.Index].Value = "(集合)";
                    }
                    else
                        dgvField.Rows[rowIndex].Cells[colValue.Index].Value = info.GetValue(_attribute, null);
                    // Every later handler finds a row's property through this tag; rows without it
                    // are ignored by edits.
                    dgvField.Rows[rowIndex].Tag = info;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                dgvField.CellValueChanged += new DataGridViewCellEventHandler(dgvField_CellValueChanged);
            }
        }
        /// <summary>
        /// The drop-down covers the cell's displayed bounds and carries the cell in Tag, so its
        /// selection can be written back to that cell.
        /// </summary>
        private ComboBox CreateCombobox(int columnIndex, int rowIndex)
        {
            Rectangle rect = dgvField.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            ComboBox combobox = new ComboBox();
            combobox.FlatStyle = FlatStyle.Flat;
            combobox.DropDownStyle = ComboBoxStyle.DropDownList;
            combobox.Size = rect.Size;
            combobox.Location = rect.Location;
            combobox.Tag = dgvField[columnIndex, rowIndex];
            combobox.SelectedIndexChanged += new EventHandler(combobox_SelectedIndexChanged);
            return combobox;

        }
        /// <summary>
        /// A 25-pixel button at the cell's right edge, leaving the placeholder text visible; its
        /// Tag holds the row's PropertyInfo, not the cell.
        /// </summary>
        private Button CreateButton(int columnIndex, int rowIndex)
        {
            int buttonWidth = 25;
            Rectangle rect = dgvField.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            Button button = new Button();
            button.Text = "..";
            button.Location = new Point(rect.Right - buttonWidth, rect.Top);
            button.Size = new Size(buttonWidth, rect.Height);
            button.Tag = dgvField.Rows[rowIndex].Tag;
            button.Click += new EventHandler(button_Click);
            return button;

        }
        private void CommitAttributeChange(PropertyInfo propertyInfo, int columnIndex, int rowIndex)
        {
            // The backup name must be the name the edited field or frame has now, so each commit
            // reaches it, also after a rename or a rollback.
            _attribute.ApplicationFieldName = _attribute.ApplicationFieldName;
            // Converts the cell text to the property type, writes it, then asks AttributeChanged.
            // Example: "12" on an int property becomes 12 through Convert.ChangeType; "abc"
            // throws, and the caller shows the message before any handler is asked.
            string value = dgvField[columnIndex, rowIndex].Value.ToString();
            propertyInfo.SetValue(_attribute, Convert.ChangeType(value, propertyInfo.PropertyType), null);
            if (AttributeChanged.Invoke(_attribute) == false)
            {
                // Detached so that writing the old value back does not start another commit. Only
                // ID and name are rolled back; other refused values stay written.
                dgvField.CellValueChanged -= new DataGridViewCellEventHandler(dgvField_CellValueChanged);
                //名称冲突时，将修改的值重置为原来的值
                switch (propertyInfo.Name)
                {
                    case "ApplicationFieldID":
                        _attribute.ApplicationFieldID = _applicationFieldId;
                        dgvField[columnIndex, rowIndex].Value = _applicationFieldId;
                        break;
                    case "ApplicationFieldName":
                        _attribute.ApplicationFieldName = _applicationFieldName;
                        dgvField[columnIndex, rowIndex].Value = _applicationFieldName;
                        break;
                }
                dgvField.CellValueChanged += new DataGridViewCellEventHandler(dgvField_CellValueChanged);

            }
            else
            {
                // An accepted ID or name becomes the new rollback point.
                switch (propertyInfo.Name)
                {
                    case "ApplicationFieldID":
                        _applicationFieldId = Convert.ToInt32(value);
                        break;
                    case "ApplicationFieldName":
                        _applicationFieldName = value;
                        break;
                }
            }
        }


        #region 事件

        /// <summary>
        /// Last values accepted by AttributeChanged; RefreshFieldAttribute sets them and
        /// CommitAttributeChange updates or restores from them.
        /// </summary>
        private int _applicationFieldId = 0;
        private string _applicationFieldName = string.Empty;


        /// <summary>
        /// In the value column, enum and Boolean properties get a drop-down overlay, collections a
        /// button, all other types the normal text editor.
        /// </summary>
        private void dgvField_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex == colValue.Index && e.RowIndex >= 0)
            {
                try
                {
                    // Only one overlay exists at a time; the one from the previously edited cell
                    // is removed first.
                    dgvField.Controls.Clear();
                    PropertyInfo propertyInfo = dgvField.Rows[e.RowIndex].Tag as PropertyInfo;
                    if (propertyInfo != null)
                    {
                        object curValue = dgvField[e.ColumnIndex, e.RowIndex].Value;
                        if (propertyInfo.PropertyType.IsEnum)
                        {
                            ComboBox combobox = CreateCombobox(e.ColumnIndex, e.RowIndex);
                            string[] enumNames = Enum.GetNames(propertyInfo.PropertyType);
                            combobox.Items.AddRange(enumNames);
                            // Array.IndexOf returns -1 when the text is not one of the names,
                            // which leaves the drop-down unselected.
                            if (curValue != null)
                                combobox.SelectedIndex = Array.IndexOf(enumNames, curValue.ToString());
                            dgvField.Controls.Add(combobox);
                        }
                        else if (propertyInfo.PropertyType.FullName == "System.Boolean")
                        {
                            ComboBox combobox = CreateCombobox(e.ColumnIndex, e.RowIndex);
                            combobox.Items.AddRange(new object[] { "False", "True" });
                            // The cell holds a bool after a refresh and a string after a choice.
                            combobox.SelectedItem = Convert.ToString(curValue);
                            dgvField.Controls.Add(combobox);
                        }
                        else if (propertyInfo.PropertyType.IsGenericType)
                        {
                            Button btn = CreateButton(e.ColumnIndex, e.RowIndex);
                            dgvField.Controls.Add(btn);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void dgvField_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Enum values are written straight to the record without asking AttributeChanged, and
            // generic types are skipped. All other types, Booleans included, go through
            // CommitAttributeChange.
            if (e.ColumnIndex == colValue.Index && e.RowIndex >= 0)
            {
                try
                {
                    PropertyInfo propertyInfo = dgvField.Rows[e.RowIndex].Tag as PropertyInfo;
                    if (propertyInfo != null)
                    {
                        if (propertyInfo.PropertyType.IsEnum)
                        {
                            Object obj = dgvField[e.ColumnIndex, e.RowIndex].Value;
                            // Enum.IsDefined accepts the name string coming from the drop-down as
                            // well as an enum value from a refresh.
                            if (Enum.IsDefined(propertyInfo.PropertyType, obj))
                            {
                                propertyInfo.SetValue(_attribute, Enum.Parse(propertyInfo.PropertyType, obj.ToString()), null);
                            }
                        }
                        else if (!propertyInfo.PropertyType.IsGenericType)
                        {
                            CommitAttributeChange(propertyInfo, e.ColumnIndex, e.RowIndex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void dgvField_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            TextBox text = e.Control as TextBox;
            // The editor's Tag gets the current row's PropertyInfo, so textBox_KeyPress knows
            // which property type is being typed into.
            text.Tag = dgv.CurrentRow.Tag;
            // The grid reuses the same TextBox, so the handler is taken off before it is added
            // again each time the editor is shown.
            text.KeyPress -= new KeyPressEventHandler(textBox_KeyPress);
            text.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
        }

        /// <summary>
        /// Typing is swallowed for enum, generic and Boolean rows, so those values change only
        /// through the overlay controls.
        /// </summary>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox text = sender as TextBox;
            PropertyInfo propertyInfo = text.Tag as PropertyInfo;
            if (propertyInfo != null)
            {
                if (propertyInfo.PropertyType.IsEnum || propertyInfo.PropertyType.IsGenericType || propertyInfo.PropertyType.FullName == "System.Boolean")
                {
                    e.Handled = true;
                }
            }
        }



        private void combobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            DataGridViewCell cell = combobox.Tag as DataGridViewCell;
            if (cell == null)
            {
                combobox.Visible = false;
                return;
            }
            // Writing the cell raises CellValueChanged, which commits the value; a drop-down with
            // no cell is hidden instead.
            cell.Value = combobox.SelectedItem;
            // The text editor under the drop-down takes the chosen item too, so a grid that
            // commits its editor on leaving the cell (Mono's) does not put the old value back.
            dgvField.RefreshEdit();
        }
        /// <summary>
        /// Edits the string list in place: on OK it is cleared and refilled, so the record keeps
        /// the same list object and AttributeChanged is not raised.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            PropertyInfo propertyInfo = btn.Tag as PropertyInfo;
            List<string> items = propertyInfo.GetValue(_attribute, null) as List<string>;
            FormDropDownItem form = new FormDropDownItem(items);
            if (form.ShowDialog() == DialogResult.OK)
            {
                items.Clear();
                items.AddRange(form.Items);
            }


        }

        #endregion
    }
}
