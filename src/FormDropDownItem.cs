using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace StructReport
{
    /// <summary>
    /// 编辑下拉列表项的对话框，每行一项
    /// </summary>
    public partial class FormDropDownItem : Form
    {
        public FormDropDownItem(List<string> items)
        {
            InitializeComponent();
            txtItems.Lines = items.ToArray();
        }
        /// <summary>
        /// The non-empty lines of the text box; the caller reads them after OK.
        /// </summary>
        public List<string> Items
        {
            get { return txtItems.Lines.Where(o => !string.IsNullOrEmpty(o)).ToList(); }
        }
    }
}
