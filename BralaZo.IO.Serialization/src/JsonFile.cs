/*
 * Reads and writes one JSON document of a fixed type. Command lists hold ICommand values, which
 * are read back as SerialCommand, the one implementation.
 */
using System;
using System.IO;
using BralaZo.Common.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BralaZo.IO.Serialization
{
    public class JsonFile : IFile
    {
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            Converters = { new StringEnumConverter(), new CommandConverter() }
        };

        private readonly Type _type;

        public object Data { get; set; }
        public string FileName { get; set; }

        public JsonFile(Type type)
        {
            _type = type;
        }

        public void Load(string fileName)
        {
            // The name is set first, so a failed read still names the file it tried.
            FileName = fileName;
            Data = JsonConvert.DeserializeObject(File.ReadAllText(fileName), _type, SerializerSettings);
        }

        public void Save()
        {
            File.WriteAllText(FileName, JsonConvert.SerializeObject(Data, _type, SerializerSettings));
        }

        public void SaveAs(string fileName)
        {
            FileName = fileName;
            Save();
        }

        public void RestoreBackup(object data)
        {
            Data = data;
        }

        private class CommandConverter : CustomCreationConverter<ICommand>
        {
            public override ICommand Create(Type objectType)
            {
                return new SerialCommand();
            }
        }
    }
}
