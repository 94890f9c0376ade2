/*
 * One found lead: name, phone and listing URL. Browsable(false) keeps IsSaved out of bound grid
 * columns.
 */
using System.ComponentModel;

namespace Obsalin
{
    public class Lead
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Url { get; set; }
        [Browsable(false)]
        public bool IsSaved { get; set; }
    }
}
