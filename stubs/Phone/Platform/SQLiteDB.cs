// The app's SQLite database: a file in the phone's data folder.
using System.IO;
using BaseXamarinApp;
using SQLite;

namespace Phone
{
    class SQLiteDB : ISQLiteDB
    {
        readonly string _file;
        SQLiteAsyncConnection _connection;

        public SQLiteDB(string dataFolder)
        {
            _file = Path.Combine(dataFolder, "app.db3");
        }

        public SQLiteAsyncConnection GetConnection() => _connection ?? (_connection = new SQLiteAsyncConnection(_file));
    }
}
