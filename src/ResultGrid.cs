/*
 * A DataGridView bound to a list of leads. Setting Datas rebinds the grid, and Reload clears
 * DataSource before it assigns the list again so the grid reads the list afresh.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obsalin
{
    public class ResultGrid : DataGridView
    {
        List<Lead> datas;

        public List<Lead> Datas
        {
            get { return datas; }
            set
            {
                datas = value;
                Reload();
            }
        }

        public void Reload()
        {
            DataSource = null;
            DataSource = datas;
        }
    }
}
