using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An add-on offered with a class. AddOnItemId is the id of the item it adds (for AddOnType
    /// "product", a product of the catalogue), not the add-on's own Id.
    /// </summary>
    public class ClassAddOnsModel
    {
        public int Id { get; set; }
        public string AddOnType { get; set; }
        public int AddOnItemId { get; set; }
        public string AddOnName { get; set; }

        /// <summary>
        /// The add-on's price before the surcharges of the options picked for it.
        /// </summary>
        public double AddOnPrice { get; set; }

        /// <summary>
        /// Shown in the add-on list and on the review page, e.g. "Water bottle (product)".
        /// </summary>
        public string DisplayNameAndType => AddOnName + " (" + AddOnType + ")";

        /// <summary>
        /// Set on the device from the options popup, with Options.
        /// </summary>
        public int InventoryId { get; set; }

        public List<InventoryCheckOptionModel> Options { get; set; }
        public bool IsSelected { get; set; }
        public bool IsCheckIconVisible => IsSelected;
        public bool IsAddIconVisible => !IsSelected;
    }
}
