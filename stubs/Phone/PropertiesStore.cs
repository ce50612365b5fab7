// Application.Properties kept in the phone's data folder, in the file and format an Android phone
// uses (PropertyStore.forms), so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Phone
{
    class PropertiesStore : IDeserializer
    {
        readonly string _file;

        public PropertiesStore(string dataFolder)
        {
            _file = Path.Combine(dataFolder, "PropertyStore.forms");
        }

        /// <summary>
        /// Completes synchronously: Application.Properties blocks on the result.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(_file))
                return Task.FromResult<IDictionary<string, object>>(null);
            using (var stream = File.OpenRead(_file))
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                return Task.FromResult<IDictionary<string, object>>((IDictionary<string, object>)serializer.ReadObject(reader));
            }
        }

        /// <summary>
        /// Values the serializer can't write (objects the app parks in Properties) are left out, as
        /// on a phone.
        /// </summary>
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var stored = new Dictionary<string, object>();
            foreach (var pair in properties)
            {
                if (pair.Value == null || pair.Value is string || pair.Value.GetType().IsPrimitive || pair.Value is decimal)
                    stored[pair.Key] = pair.Value;
            }
            using (var stream = File.Create(_file))
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(writer, stored);
            }
            return Task.CompletedTask;
        }
    }
}
