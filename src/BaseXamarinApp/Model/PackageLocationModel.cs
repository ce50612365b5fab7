/*
 * One location offered for a package; PackageItemModel lists these and keeps the chosen one as
 * SelectedLocationModel.
 */
namespace BaseXamarinApp.Model
{
    public class PackageLocationModel
    {
        public int LocationId { get; set; }
        public string LocationName { get; set; }
        public bool IsSelected { get; set; }
    }
}
