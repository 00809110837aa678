/*
 * Carries one field's settings between the editor panel and the database: row ID, numeric field
 * ID, name, display text, control and data types, group and an item list.
 */
using System.Collections.Generic;

namespace StructReport
{
    public class ApplicationFieldAttribute
    {
        /// <summary>
        /// Items exposes only this one list and has no setter, so callers fill it in place.
        /// </summary>
        private List<string> _items = new List<string>();
        private string _applicationFieldName = string.Empty;
        private string _backUpFieldName = string.Empty;

        public string ID { get; set; }

        public int ApplicationFieldID { get; set; }

        public string ApplicationFieldName
        {
            get
            {
                return _applicationFieldName;
            }
            set
            {
                // Each set moves the current name into the backup, so GetBackUpFieldName returns
                // only the name held just before the latest assignment.
                _backUpFieldName = _applicationFieldName;
                _applicationFieldName = value;
            }
        }

        public string ApplicationFieldText { get; set; }

        public bool ColumnHeader { get; set; }

        public string ControlText { get; set; }

        public EnControlType ControlType { get; set; }

        public EnDataType DataType { get; set; }

        public string Group { get; set; }

        public List<string> Items
        {
            get { return _items; }
        }

        public string GetBackUpFieldName()
        {
            return _backUpFieldName;
        }
    }
}
