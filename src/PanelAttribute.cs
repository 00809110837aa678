/*
 * Keeps a drop-down list of the named application fields and drawing frames in a TX Text Control
 * document, and shows the attribute record of the chosen one in a PanelFieldAttribute grid.
 * LoadApplicationFieldAttributes builds two name-keyed lookups, one for fields and one for frames,
 * fills the combo box from them and keeps the matching saved records. Choosing an item loads or
 * creates the record for that name and hands it to the grid. When the grid reports an edit, the
 * handler finds the object under its backup name and rewrites it, keeping lookups, combo items and
 * document in step, or returns false to refuse a name already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace StructReport
{
    public partial class PanelAttribute : UserControl
    {
        /// <summary>
        /// Document whose ApplicationFields and Drawings are listed and changed; it is set once in
        /// the constructor.
        /// </summary>
        TXTextControl.TextControl _textControl = null;
        /// <summary>
        /// Returns the live list itself, so a caller also sees the records added later when items
        /// are selected.
        /// </summary>
        public List<ApplicationFieldAttribute> AttributeList
        {
            get { return _attributeList; }
        }
        private List<ApplicationFieldAttribute> _attributeList = new List<ApplicationFieldAttribute>();
        /// <summary>
        /// Field lookup keyed by GetFieldName; only the first field seen with a name is kept. The
        /// selection handler tries this lookup before the frame lookup, so a name in both opens the
        /// field.
        /// </summary>
        private SortedList<string, TXTextControl.ApplicationField> _fieldSortedList = new SortedList<string, TXTextControl.ApplicationField>();
        /// <summary>
        /// Frame lookup keyed by the frame's Name; both rename paths refuse a name that the other
        /// kind already uses.
        /// </summary>
        private SortedList<string, TXTextControl.DataVisualization.DrawingFrame> _drawingControlSortedList = new SortedList<string, TXTextControl.DataVisualization.DrawingFrame>();
        public PanelAttribute(TXTextControl.TextControl textControl)
        {
            InitializeComponent();
            _textControl = textControl;
            // Every committed grid edit comes back through pnlFieldAttribute_AttributeChanged,
            // whose bool result tells the grid whether to roll the value back.
            this.pnlFieldAttribute.AttributeChanged += new StructReport.PanelFieldAttribute.AttributeChangedHander(pnlFieldAttribute_AttributeChanged);
        }
        /// <summary>
        /// Rebuilds all state from the document: lookups, combo items and records are cleared
        /// first, so nothing from an earlier document is left. A saved record is kept only if its
        /// name matches a field or frame in the document now; with a null list, every record is
        /// created fresh on selection.
        /// </summary>
        public void LoadApplicationFieldAttributes(List<ApplicationFieldAttribute> attributeList)
        {
            _attributeList.Clear();
            _fieldSortedList.Clear();
            _drawingControlSortedList.Clear();
            cmbAttribute.Items.Clear();

            //提供一个方法，用于面板对象变化后的清除使用
            this.pnlFieldAttribute.ClearFieldAttributes(true);

            foreach (TXTextControl.ApplicationField field in _textControl.ApplicationFields)
            {
                // A field with neither a name nor a first parameter yields an empty string and is
                // skipped.
                string fieldName = GetFieldName(field);
                if (!string.IsNullOrEmpty(fieldName))
                {
                    if (!_fieldSortedList.ContainsKey(fieldName))
                    {
                        _fieldSortedList.Add(fieldName, field);
                        cmbAttribute.Items.Add(fieldName);
                    }
                    if (attributeList != null)
                    {
                        // Only the first saved record with this name is taken.
                        ApplicationFieldAttribute attribute = attributeList.Find(o => o.ApplicationFieldName == fieldName);
                        if (attribute != null)
                        {
                            _attributeList.Add(attribute);
                        }
                    }
                }
            }
            // Frame names are added after all field names, so they come later in the combo box.
            foreach (TXTextControl.DataVisualization.DrawingFrame drawingFrame in _textControl.Drawings)
            {
                // Two frames with the same non-empty name keep only the first, as for fields; a
                // double click makes such a copy.
                if (!string.IsNullOrEmpty(drawingFrame.Name) && !_drawingControlSortedList.ContainsKey(drawingFrame.Name))
                {
                    _drawingControlSortedList.Add(drawingFrame.Name, drawingFrame);
                    cmbAttribute.Items.Add(drawingFrame.Name);
                }
                if (attributeList != null)
                {
                    ApplicationFieldAttribute attribute = attributeList.Find(o => o.ApplicationFieldName == drawingFrame.Name);
                    if (attribute != null)
                    {
                        _attributeList.Add(attribute);
                    }
                }

            }
            // Setting index 0 raises SelectedIndexChanged, so the first item's record is shown at
            // once. With no items, the grid stays empty after the clear above.
            if (cmbAttribute.Items.Count > 0)
                cmbAttribute.SelectedIndex = 0;
        }

        /// <summary>
        /// The item text is the lookup key, so combo items and lookup keys must stay equal. Both
        /// rename methods keep them equal when they swap items and re-key.
        /// </summary>
        private void cmbAttributes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbAttribute.SelectedItem != null)
            {
                string selectedName = cmbAttribute.SelectedItem.ToString();
                if (_fieldSortedList.ContainsKey(selectedName))
                {
                    TXTextControl.ApplicationField field = _fieldSortedList[selectedName];
                    LoadApplicationField(field);
                }
                else if (_drawingControlSortedList.ContainsKey(selectedName))
                {
                    TXTextControl.DataVisualization.DrawingFrame drawingFrame = _drawingControlSortedList[selectedName];
                    LoadDrawingControl(drawingFrame);
                }
            }
        }
        /// <summary>
        /// Shows a field chosen elsewhere, adding it to the lookup and combo if it is not listed
        /// yet. Setting SelectedIndex loads it through the selection handler; if that index is
        /// already selected, no event fires and the grid keeps showing the same item.
        /// </summary>
        public void LoadSelectedApplicationField(TXTextControl.ApplicationField field)
        {
            if (field != null)
            {
                string fieldName = GetFieldName(field);
                // A field that cannot be keyed by name is ignored.
                if (string.IsNullOrEmpty(fieldName))
                    return;
                if (!_fieldSortedList.ContainsKey(fieldName))
                {
                    _fieldSortedList.Add(fieldName, field);
                    cmbAttribute.Items.Add(fieldName);
                }
                int itemIndex = cmbAttribute.Items.IndexOf(fieldName);
                if (itemIndex >= 0)
                {
                    cmbAttribute.SelectedIndex = itemIndex;
                }
                else
                {
                    cmbAttribute.Items.Add(fieldName);
                    LoadApplicationField(field);
                }
            }
        }
        /// <summary>
        /// Frame counterpart of LoadSelectedApplicationField. An unnamed frame is still shown: the
        /// selection is cleared and its record, keyed by the empty name, is loaded directly.
        /// </summary>
        public void LoadSelectedDrawingControl(TXTextControl.DataVisualization.DrawingFrame drawingFrame)
        {
            if (drawingFrame != null)
            {
                if (!string.IsNullOrEmpty(drawingFrame.Name))
                {
                    if (!_drawingControlSortedList.ContainsKey(drawingFrame.Name))
                    {
                        _drawingControlSortedList.Add(drawingFrame.Name, drawingFrame);
                        cmbAttribute.Items.Add(drawingFrame.Name);
                    }
                    int itemIndex = cmbAttribute.Items.IndexOf(drawingFrame.Name);
                    if (itemIndex >= 0)
                    {
                        cmbAttribute.SelectedIndex = itemIndex;
                    }
                    else
                    {
                        cmbAttribute.Items.Add(drawingFrame.Name);
                        LoadDrawingControl(drawingFrame);
                    }
                }
                else
                {
                    // Clearing the selection raises the handler with a null item, which it
                    // ignores, so the direct load below is what fills the grid.
                    cmbAttribute.SelectedIndex = -1;
                    LoadDrawingControl(drawingFrame);
                }
            }

        }
        /// <summary>
        /// Finds the record by name or creates one, then copies the field's current ID, name and
        /// Text into it, so the grid shows document values even for a saved record. Example: a
        /// field with an empty Name and Parameters[0] "Total" gets a record named "Total".
        /// </summary>
        private void LoadApplicationField(TXTextControl.ApplicationField field)
        {
            string fieldName = GetFieldName(field);
            ApplicationFieldAttribute attribute = _attributeList.Find(o => o.ApplicationFieldName == fieldName);
            if (attribute == null)
            {
                attribute = new ApplicationFieldAttribute();
                _attributeList.Add(attribute);
            }
            attribute.ApplicationFieldID = field.ID;
            attribute.ApplicationFieldName = fieldName;
            attribute.ApplicationFieldText = field.Text;
            pnlFieldAttribute.RefreshFieldAttribute(attribute);
        }
        /// <summary>
        /// For a frame only the name is copied; the record's ID keeps whatever value it already
        /// holds.
        /// </summary>
        private void LoadDrawingControl(TXTextControl.DataVisualization.DrawingFrame drawingControl)
        {
            ApplicationFieldAttribute attribute = _attributeList.Find(o => o.ApplicationFieldName == drawingControl.Name);
            if (attribute == null)
            {
                attribute = new ApplicationFieldAttribute();
                _attributeList.Add(attribute);
            }
            attribute.ApplicationFieldName = drawingControl.Name;
            pnlFieldAttribute.RefreshFieldAttribute(attribute);

        }
        /// <summary>
        /// Called by the grid after a property was written to the record. The backup name is looked
        /// up in the field lookup first, then in the frame lookup. With no backup name, the field
        /// from ApplicationFields.GetItem is used, else the frame from Drawings.GetItem. True
        /// accepts the edit; false makes the grid restore the old ID or name.
        /// </summary>
        private bool pnlFieldAttribute_AttributeChanged(ApplicationFieldAttribute attribute)
        {
            // A record without a name cannot be matched, so the edit is accepted without touching
            // the document.
            if (string.IsNullOrEmpty(attribute.ApplicationFieldName))
                return true;
            string backUpFieldName = attribute.GetBackUpFieldName();
            if (!string.IsNullOrEmpty(backUpFieldName))
            {
                if (_fieldSortedList.ContainsKey(backUpFieldName))
                {
                    TXTextControl.ApplicationField field = _fieldSortedList[backUpFieldName];
                    return this.ChangeApplicationField(field, attribute);
                }
                else if (_drawingControlSortedList.ContainsKey(backUpFieldName))
                {
                    TXTextControl.DataVisualization.DrawingFrame drawingFrame = _drawingControlSortedList[backUpFieldName];
                    return this.ChangeDrawingFrame(drawingFrame, attribute);
                }
            }
            else
            {
                TXTextControl.ApplicationField field = _textControl.ApplicationFields.GetItem();
                if (field != null)
                {
                    return this.ChangeApplicationField(field, attribute);
                }
                else
                {
                    TXTextControl.DataVisualization.DrawingFrame drawingFrame = _textControl.Drawings.GetItem();
                    if (drawingFrame != null)
                    {
                        return this.ChangeDrawingFrame(drawingFrame, attribute);
                    }
                }
            }
            // A backup name found in neither lookup also lands here and is accepted.
            return true;
        }
        /// <summary>
        /// Writes the record into a field, possibly under a new name. It is refused when another
        /// field or any frame has that name. Example: renaming "A" to "B" while field "B" exists
        /// returns false, and the grid puts "A" back. An ID or text edit keeps the name "A" and
        /// passes the first check.
        /// </summary>
        private bool ChangeApplicationField(TXTextControl.ApplicationField field, ApplicationFieldAttribute attribute)
        {
            if (field == null || attribute == null)
                return false;

            string curName = GetFieldName(field);
            //与其他控件命名冲突时，不能重命名
            if (curName != attribute.ApplicationFieldName && _fieldSortedList.ContainsKey(attribute.ApplicationFieldName))
            {
                return false;
            }
            if (_drawingControlSortedList.ContainsKey(attribute.ApplicationFieldName))
            {
                return false;
            }
            // The handler is detached while the combo item is swapped, so the index change does
            // not reload the record into the grid in the middle of this edit.
            this.cmbAttribute.SelectedIndexChanged -= new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
            if (cmbAttribute.Items.Contains(curName))
            {
                cmbAttribute.Items.Remove(curName);
            }
            // The new name is appended, so a renamed item moves to the end of the list.
            cmbAttribute.Items.Add(attribute.ApplicationFieldName);
            cmbAttribute.SelectedIndex = cmbAttribute.Items.IndexOf(attribute.ApplicationFieldName);
            this.cmbAttribute.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);

            // The old key, the name GetFieldName gave, must go before Name changes, otherwise the
            // renamed field is left under its old name too.
            if (_fieldSortedList.ContainsKey(curName))
                _fieldSortedList.Remove(curName);
            // Afterwards the field is re-keyed under its new Name, which is also what GetFieldName
            // now returns for it.
            field.ID = attribute.ApplicationFieldID;
            field.Name = attribute.ApplicationFieldName;
            field.Text = attribute.ApplicationFieldText;
            _fieldSortedList.Add(field.Name, field);
            return true;
        }
        /// <summary>
        /// Frame counterpart of ChangeApplicationField. It is refused when another frame already
        /// has the name or a field uses it, and only ID and Name are written.
        /// </summary>
        private bool ChangeDrawingFrame(TXTextControl.DataVisualization.DrawingFrame drawingFrame, ApplicationFieldAttribute attribute)
        {
            if (drawingFrame == null || attribute == null)
                return false;
            //修改时与其他控件名称冲突，则统一不能修改
            if (drawingFrame.Name != attribute.ApplicationFieldName && _drawingControlSortedList.Values.Any(o => o.Name == attribute.ApplicationFieldName))
            {
                return false;
            }
            if (_fieldSortedList.ContainsKey(attribute.ApplicationFieldName))
            {
                return false;
            }
            // Detached for the same reason as in ChangeApplicationField.
            this.cmbAttribute.SelectedIndexChanged -= new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
            if (cmbAttribute.Items.Contains(drawingFrame.Name))
            {
                cmbAttribute.Items.Remove(drawingFrame.Name);
            }
            cmbAttribute.Items.Add(attribute.ApplicationFieldName);
            cmbAttribute.SelectedIndex = cmbAttribute.Items.IndexOf(attribute.ApplicationFieldName);
            this.cmbAttribute.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);

            // The old key goes before Name changes, so the old name is free again after a rename.
            if (_drawingControlSortedList.ContainsKey(drawingFrame.Name))
                _drawingControlSortedList.Remove(drawingFrame.Name);
            drawingFrame.ID = attribute.ApplicationFieldID;
            drawingFrame.Name = attribute.ApplicationFieldName;
            // Dictionary Add throws on a duplicate key, hence the check.
            if (!_drawingControlSortedList.ContainsKey(drawingFrame.Name))
            {
                _drawingControlSortedList.Add(drawingFrame.Name, drawingFrame);
            }
            return true;
        }
        /// <summary>
        /// A field's key is its Name; when that is empty, its first parameter; when there is none,
        /// an empty string. Example: an empty Name with Parameters {"Price", "x"} gives "Price".
        /// </summary>
        private string GetFieldName(TXTextControl.ApplicationField field)
        {
            if (!string.IsNullOrEmpty(field.Name))
                return field.Name;
            return field.Parameters.Length > 0 ? field.Parameters[0] : string.Empty;
        }
    }
}
