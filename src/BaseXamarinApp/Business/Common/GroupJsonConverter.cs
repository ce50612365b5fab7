using System;
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace BaseXamarinApp.Business.Common
{
    /// <summary>
    /// Reads the portal's grouped lists into the app's group models, which are lists of their
    /// rows with fields of their own (e.g. ClassGroupModel : List&lt;ClassItemModel&gt;). A group
    /// arrives as an object: its own fields, which fill the constructor's parameters of the same
    /// names and then the properties, and its rows under "Items".
    /// </summary>
    public class GroupJsonConverter : JsonConverter
    {
        class ObjectResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType) => ItemType(objectType) != null ? CreateObjectContract(objectType) : base.CreateContract(objectType);
        }

        static readonly JsonSerializer groupSerializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new ObjectResolver() });

        public override bool CanConvert(Type objectType) => ItemType(objectType) != null;

        public override bool CanWrite => false;

        static Type ItemType(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)
                    || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.ObjectModel.ObservableCollection<>))
                    return t.GetGenericArguments()[0];
            }
            return null;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var json = JObject.Load(reader);
            var items = json["Items"] as JArray;
            json.Remove("Items");
            var group = (IList)json.ToObject(objectType, groupSerializer);
            foreach (var item in items ?? new JArray())
                group.Add(item.ToObject(ItemType(objectType), serializer));
            return group;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
