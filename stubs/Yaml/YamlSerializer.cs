// Small replacement for System.Yaml.Serialization.YamlSerializer (outside library, not served by any registry).
// Only what ThemeMaker calls: DeserializeFromFile gives one object per YAML document, mappings as
// Dictionary<object, object>, sequences as List<object>, scalars as strings; YamlDotNet does the parsing.
using System;
using System.Collections.Generic;
using System.IO;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;

namespace System.Yaml.Serialization
{
    public class YamlSerializer
    {
        public object[] DeserializeFromFile(string yamlFile, params Type[] types)
        {
            var result = new List<object>();
            using (var reader = new StreamReader(yamlFile))
            {
                var parser = new Parser(reader);
                var deserializer = new DeserializerBuilder().Build();
                parser.Consume<StreamStart>();
                while (!parser.Accept<StreamEnd>(out _))
                {
                    result.Add(deserializer.Deserialize<object>(parser));
                }
            }
            return result.ToArray();
        }
    }
}
