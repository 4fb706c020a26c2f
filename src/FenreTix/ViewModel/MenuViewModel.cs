/*
 * Menu entry data: two name fields, a group, a price as a double, and a flag for online display.
 */
namespace FenreTix.ViewModel
{
    public class MenuViewModel
    {
        public string Name { get; set; } = default!;
        public string NameEN { get; set; } = default!;
        public string Group { get; set; } = default!;
        public double Price { get; set; }
        public bool DisplayMenuOnline { get; set; }
    }
}
