/*
 * Pairs a numeric Id with a Name; nothing else is held.
 */
namespace BaseXamarinApp.Model
{
    public class ClassTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
