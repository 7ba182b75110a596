/*
 * Adapts a typed action into a Command; a mismatched parameter type throws.
 */
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
    public class DelegateCommand<T> : Command
    {
        public DelegateCommand(Action<T> execute) : base(o => execute((T)o))
        {
        }
    }
}
