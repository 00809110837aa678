/*
 * User control whose text box shows the ID of the TX Text Control table passed to
 * RefreshTableAttribute.
 */
using System.Windows.Forms;
using TXTextControl;

namespace StructReport {
    public partial class PanelTableAttribute : UserControl {
        public PanelTableAttribute() {
            InitializeComponent();
        }

        public void RefreshTableAttribute(Table table) {
            txtTableId.Text = table.ID.ToString();
        }
    }
}
