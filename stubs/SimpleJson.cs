// Stand-in for the SimpleJson library, which no registry serves: only the member that
// FormUpdater calls, handing on to the framework's own JSON reader.
using System.Web.Script.Serialization;

namespace SimpleJson
{
    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json)
        {
            return new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}
