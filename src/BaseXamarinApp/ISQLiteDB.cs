using SQLite;

namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's local database, asked for through DependencyService.
    /// </summary>
    public interface ISQLiteDB
    {
        SQLiteAsyncConnection GetConnection();
    }
}
