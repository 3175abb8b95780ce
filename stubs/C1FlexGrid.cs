// Stand-in for the C1FlexGrid grid control: not the real product. Windows Forms' DataGridView does the
// grid's work; whole rows are selected, several at once.
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : DataGridView
    {
        public C1FlexGrid()
        {
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ReadOnly = true;
        }

        public new RowCollection Rows
        {
            get
            {
                RowCollection rows = new RowCollection();
                foreach (DataGridViewRow row in SelectedRows)
                {
                    rows.Selected.Add(new Row { DataSource = row.DataBoundItem });
                }
                return rows;
            }
        }
    }

    public class RowCollection
    {
        public List<Row> Selected { get; } = new List<Row>();
    }

    public class Row
    {
        public object DataSource { get; internal set; }
    }
}
