/*
 * Holds one settable DateTime day, assigned after the empty constructor.
 */
using System;
namespace IntranetAlvatec.CustomControls
{
    public class SelectionItem
    {
        public SelectionItem()
        {
        }

        public DateTime Day {
            get;
            set;
        }

    }
}
