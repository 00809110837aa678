/*
 * Ordered list of ReportControl instances, searched by control name; ReportControl keeps one
 * static list of all instances and one list for each group.
 */
using System.Collections.Generic;

namespace StructReport {
    public class ReportControlCollection {
        private List<ReportControl> _reportControlList = new List<ReportControl>();

        public int Count {
            get { return _reportControlList.Count; }
        }

        public void Add(ReportControl reportControl) {
            _reportControlList.Add(reportControl);
        }

        /// <summary>
        /// Rebuilds the name given at placement: field Score in row 3 gives "Score_3", and row 0
        /// gives just "Score". Returns the first match, or null.
        /// </summary>
        public ReportControl Find(ApplicationFieldAttribute attribute, int rowIndex = 0) {
            string keyName = string.Empty;
            if (rowIndex > 0) {
                keyName = string.Format("{0}_{1}", attribute.ApplicationFieldName, rowIndex);
            }
            else {
                keyName = attribute.ApplicationFieldName;
            }
            return _reportControlList.Find(o => o.Name == keyName);
        }

        public List<ReportControl> Collection {
            get { return _reportControlList; }
        }
    }
}
