/*
 * A selectable calendar tab holding a name and an id. Only Selected goes through the base class's
 * SetProperty.
 */
using IntranetAlvatec.Classes;

namespace IntranetAlvatec.CustomControls
{
    public class TabCalendarItem:NotificableObject
    {
        private bool _selected;
        public string Name { get; set; }
        public string Id { get; set; }
        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }
    }
}
