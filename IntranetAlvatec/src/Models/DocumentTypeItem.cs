/*
 * A document type choice with its text, background colour and selected flag.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.Models
{
    public class DocumentTypeItem
    {
        public string Texto { get; set; }
        public Color ColorFondo { get; set; }
        public bool Seleccionado { get; set; }
    }
}
