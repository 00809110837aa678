// Stand-in for the host's document-editor control: a merge field, written from StructReport's
// callers. Its merge-field name is its field's first parameter; the field's Name stays empty.
namespace TXTextControl.DocumentServer.Fields
{
    public class MergeField
    {
        public MergeField()
        {
            ApplicationField = new ApplicationField();
        }

        public ApplicationField ApplicationField { get; private set; }

        public string Name
        {
            get { return ApplicationField.Parameters.Length > 0 ? ApplicationField.Parameters[0] : string.Empty; }
            set { ApplicationField.Parameters = new[] { value }; }
        }

        public string Text
        {
            get { return ApplicationField.Text; }
            set { ApplicationField.Text = value; }
        }
    }
}
