using IntranetAlvatec.Classes;
using System;

namespace IntranetAlvatec.Helpers
{
    /// <summary>
    /// Raises the text of each new search made in a header.
    /// </summary>
    public class SearcherHelper
    {
        public event EventHandler<string> SearchText
        {
            add { CrossBase<AppCfg>.Current.SearchTextChanged += value; }
            remove { CrossBase<AppCfg>.Current.SearchTextChanged -= value; }
        }
    }
}
