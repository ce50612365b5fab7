using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One option set of a product (its sizes, its colors, a custom choice), with the options
    /// to pick from.
    /// </summary>
    public class ProductoptionModel
    {
        /// <summary>
        /// "1" size, "2" color, "3" custom; other values name further custom sets.
        /// </summary>
        public string OptionFlag { get; set; }

        /// <summary>
        /// The row's heading; empty keeps the page's default heading.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Place of a further custom set on the product page, from 1.
        /// </summary>
        public int CustomOptionSequence { get; set; }

        public List<OptionModel> Options { get; set; }
    }
}
