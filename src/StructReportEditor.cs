/*
 * Overlays editing controls on a TX Text Control document and saves their values. Initialize takes
 * the field attributes and saved entities, sets the table row heights, and then creates a
 * ReportControl for each data cell whose column header holds a known field, and for each known
 * field that is not a column header. Saving either serializes the controls' values to a JSON list
 * of ReportEntity, or writes each control's display text into the document and saves it as bytes;
 * ReInitialize clears that text again. Table format changes and resizes of the text control
 * reposition every control.
 */
using System.Collections.Generic;
using TXTextControl;
using Newtonsoft.Json;

namespace StructReport {
    public class StructReportEditor {
        private TextControl _textControl;
        private readonly int TwipsPerPixel = 15;
        /// <summary>
        /// Looked up by ApplicationFieldID; Initialize replaces this list whenever it is given a
        /// non-null one.
        /// </summary>
        private List<ApplicationFieldAttribute> _attributeList = new List<ApplicationFieldAttribute>();
        /// <summary>
        /// Matched by FieldName and GroupName when controls are created; Initialize appends to what
        /// is already here.
        /// </summary>
        private List<ReportEntity> _reportEntityList = new List<ReportEntity>();
        
        /// <summary>
        /// Both events run ReSizeCellControl, so the controls follow table edits and resizes.
        /// </summary>
        public StructReportEditor(TextControl textControl) {
            _textControl = textControl;
            _textControl.TableFormatChanged += this._textControl_TableFormatChanged;
            _textControl.Resize += this._textControl_Resize;
        }

        /// <summary>
        /// Uses the static collection, so every ReportControl created so far has its cell or field
        /// emptied.
        /// </summary>
        public void ReInitialize() {
            foreach (ReportControl control in ReportControl.ReportControlCollection.Collection) {
                control.SetTextControlText(false);
            }
        }

        public void Initialize(List<ApplicationFieldAttribute> attributeList, List<ReportEntity> reportEntityList) {
            if (attributeList != null) {
                _attributeList.Clear();
                _attributeList.AddRange(attributeList);
            }
            if (reportEntityList != null) {
                _reportEntityList.AddRange(reportEntityList);
            }
            // Row heights are set first, so the line bounds read while placing the controls
            // already reflect the 25-pixel rows.
            SetTableHeight();
            AddTableControl();
            AddFieldControl();
        }

        /// <summary>
        /// Field values come first, each with an empty GroupName, then table values row by row,
        /// with ID left at 0. A list deserialized from this string and passed to Initialize
        /// restores the values, because GetReportEntity matches on the same FieldName and
        /// GroupName.
        /// </summary>
        public string SaveReportEntity() {
            List<ReportEntity> entityList = new List<ReportEntity>();
            entityList.AddRange(SaveFieldReport());
            entityList.AddRange(SaveTableReport());
            return JsonConvert.SerializeObject(entityList);
        }

        /// <summary>
        /// The controls float above the document, so their display text is written into the cells
        /// and fields before saving; it stays there until ReInitialize.
        /// </summary>
        public byte[] SaveTextControlAsBytes() {
            foreach (ReportControl control in ReportControl.ReportControlCollection.Collection) {
                control.SetTextControlText(true);
            }

            byte[] buffer = null;
            _textControl.Save(out buffer, BinaryStreamType.InternalUnicodeFormat);
            return buffer;
        }

        private List<ReportEntity> SaveFieldReport() {
            List<ReportEntity> entityList = new List<ReportEntity>();
            foreach (ApplicationField applicationField in _textControl.ApplicationFields) {
                ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                // Column header fields are skipped here; SaveTableReport saves their columns row
                // by row.
                if (attribute != null && !attribute.ColumnHeader) {
                    ReportControl reportControl = ReportControl.ReportControlCollection.Find(attribute, 0);
                    // A field without a control has no Name, so Find returns null.
                    if (reportControl != null) {
                        ReportEntity entity = new ReportEntity();
                        entity.GroupName = string.Empty;
                        entity.FieldName = attribute.ApplicationFieldName;
                        entity.FieldValue = reportControl.Value;
                        entityList.Add(entity);
                    }
                }
            }
            return entityList;
        }

        private List<ReportEntity> SaveTableReport() {
            List<ReportEntity> entityList = new List<ReportEntity>();
            foreach (Table table in _textControl.Tables) {
                // Rows and columns are 1-based; row 1 holds the header fields that name the
                // columns, so data starts at row 2.
                for (int i = 2; i <= table.Rows.Count; i++) {
                    string groupname = string.Empty;
                    for (int j = 1; j <= table.Columns.Count; j++) {
                        ApplicationField applicationField = GetApplicationField(table, j);
                        if (applicationField != null) {
                            ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                            if (attribute != null) {
                                // A column whose header field is named GroupName supplies the
                                // group for the cells to its right in the same row and is not
                                // saved as a value itself. With columns GroupName and Score, and
                                // "A" in row 3's first cell, Score is saved with GroupName "A".
                                if (applicationField.Name == "GroupName") {
                                    groupname = table.Cells.GetItem(i, j).Text;
                                }
                                else {
                                    ReportControl reportControl = ReportControl.ReportControlCollection.Find(attribute, i);
                                    if (reportControl != null) {
                                        ReportEntity entity = new ReportEntity();
                                        entity.GroupName = groupname;
                                        entity.FieldName = attribute.ApplicationFieldName;
                                        entity.FieldValue = reportControl.Value;
                                        entityList.Add(entity);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return entityList;
        }

        /// <summary>
        /// 25 pixels is 25 * 15 = 375 twips.
        /// </summary>
        private void SetTableHeight() {
            foreach (Table table in _textControl.Tables) {
                foreach (TableRow row in table.Rows) {
                    row.MinimumHeight = 25 * TwipsPerPixel;
                }
            }
        }

        /// <summary>
        /// Walks the tables the same way as SaveTableReport, so controls are named and grouped as
        /// saving and resizing expect.
        /// </summary>
        private void AddTableControl() {
            foreach (Table table in _textControl.Tables) {
                for (int i = 2; i <= table.Rows.Count; i++) {
                    string groupname = string.Empty;
                    for (int j = 1; j <= table.Columns.Count; j++) {
                        ApplicationField applicationField = GetApplicationField(table, j);
                        if (applicationField != null) {
                            ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                            if (attribute != null) {
                                if (applicationField.Name == "GroupName") {
                                    groupname = table.Cells.GetItem(i, j).Text;
                                }
                                else {
                                    TableCell cell = table.Cells.GetItem(i, j);
                                    // The entity is matched by field name and the row's group text
                                    // read so far; with no match the control keeps its default
                                    // state.
                                    ReportEntity entity = GetReportEntity(attribute, groupname);
                                    ReportControl reportControl = new ReportControl(_textControl, cell, attribute, entity);
                                    reportControl.AddControl();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddFieldControl() {
            foreach (ApplicationField applicationField in _textControl.ApplicationFields) {
                ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                if (attribute != null && !attribute.ColumnHeader) {
                    // The control now covers the field, so the field's own text is cleared;
                    // SaveTextControlAsBytes writes the value back.
                    applicationField.Text = string.Empty;
                    ReportEntity entity = GetReportEntity(attribute, string.Empty);
                    ReportControl reportControl = new ReportControl(_textControl, applicationField, attribute, entity);
                    reportControl.AddControl();
                }
            }
        }

        /// <summary>
        /// Returns the first attribute with this field ID, or null; a field without an attribute
        /// gets no control.
        /// </summary>
        private ApplicationFieldAttribute GetFieldAttribute(int fieldId) {
            return _attributeList.Find(o => o.ApplicationFieldID == fieldId);
        }

        private ReportEntity GetReportEntity(ApplicationFieldAttribute attribute, string groupName) {
            return _reportEntityList.Find(o => o.FieldName == attribute.ApplicationFieldName && o.GroupName == groupName);
        }

        /// <summary>
        /// A column's field is the one that starts where row 1's cell of that column starts. All
        /// text parts are scanned, so each call is a pass over every field in the document.
        /// </summary>
        private ApplicationField GetApplicationField(Table table, int columnIndex) {
            TableCell cell = table.Cells.GetItem(1, columnIndex);
            if (cell == null) {
                return null;
            }

            foreach (IFormattedText formattedText in _textControl.TextParts) {
                foreach (ApplicationField field in formattedText.ApplicationFields) {
                    if (field.Start == cell.Start) {
                        return field;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Table controls are first rebound to freshly fetched cells of their row; field controls,
        /// found with row 0, are then moved from their field bounds.
        /// </summary>
        public void ReSizeCellControl() {
            foreach (Table table in _textControl.Tables) {
                for (int i = 2; i <= table.Rows.Count; i++) {
                    for (int j = 1; j <= table.Columns.Count; j++) {
                        ApplicationField applicationField = GetApplicationField(table, j);
                        if (applicationField != null) {
                            ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                            if (attribute != null) {
                                TableCell cell = table.Cells.GetItem(i, j);
                                ReportControl reportControl = ReportControl.ReportControlCollection.Find(attribute, i);
                                if (reportControl != null) {
                                    reportControl.ResizeControl(cell);
                                }
                            }
                        }
                    }
                }
            }
            foreach (ApplicationField applicationField in _textControl.ApplicationFields) {
                ApplicationFieldAttribute attribute = GetFieldAttribute(applicationField.ID);
                if (attribute != null) {
                    ReportControl reportControl = ReportControl.ReportControlCollection.Find(attribute, 0);
                    if (reportControl != null) {
                        reportControl.ResizeControl(null);
                    }
                }
            }
            // Makes the text control repaint after the moves.
            _textControl.Invalidate();
        }

        private void _textControl_TableFormatChanged(object sender, TableEventArgs e) {
            ReSizeCellControl();
        }

        private void _textControl_Resize(object sender, System.EventArgs e) {
            ReSizeCellControl();
        }
    }
}
