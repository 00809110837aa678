/*
 * One saved value: the field's name, its row's group text and the value string.
 */
namespace StructReport {
    public class ReportEntity {
        public int ID { get; set; }
        public string GroupName { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}
