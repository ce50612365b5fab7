/*
 * Holds one product entry with an id, product text, price text and a visibility flag, with no
 * logic of its own.
 */
using System;

namespace BaseXamarinApp.Views.Package
{
    /// <summary>
    /// packageQty
    /// </summary>
    public class packageQty
    {
        public int packageQtyId { get; set; }
        public string Product { get; set; }
        /// <summary>
        /// Price is stored as text, so nothing here parses or validates it as a number.
        /// </summary>
        public string Price { get; set; }
        public Boolean isVisible { get; set; }
    }
}
