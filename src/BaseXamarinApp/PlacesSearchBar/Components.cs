namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// Limits suggestions to some countries, e.g. "country:us|country:in".
    /// </summary>
    public class Components
    {
        private readonly string _components;

        public Components(string components)
        {
            _components = components;
        }

        public override string ToString()
        {
            return _components;
        }
    }
}
