using IntranetAlvatec.Models.Api;
using System.Collections.Generic;

namespace IntranetAlvatec.Models
{
    /// <summary>
    /// A menu entry as the app keeps it: a link, or a menu of sections.
    /// </summary>
    public class MenuItem
    {
        public string Titulo { get; set; }
        public string Icono { get; set; }
        public string Enlace { get; set; }
        public List<Seccion> Secciones { get; set; }
    }
}
