// Stand-in for SunnyUI's BaseConfig (not served): one config object a type, read from <type name>.json beside the program.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Sunny.UI
{
    public class BaseConfig<TConfig> where TConfig : BaseConfig<TConfig>, new()
    {
        static TConfig current;

        public static TConfig Current
        {
            get
            {
                if (current == null)
                {
                    string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, typeof(TConfig).Name + ".json");
                    current = File.Exists(file) ? JsonConvert.DeserializeObject<TConfig>(File.ReadAllText(file)) : new TConfig();
                }
                return current;
            }
        }
    }
}
