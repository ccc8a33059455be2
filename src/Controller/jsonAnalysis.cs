/*
 * Converts objects to and from JSON text with DataContractJsonSerializer. On write, the contract
 * comes from the object's runtime type; on read, it comes from the type argument.
 */
namespace RALTAVIO.Controller
{
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;

    public class jsonAnalysis
    {
         public static string Serialize(object objectToSerialize)
        {
            using (var memStm = new MemoryStream())
            {
                // The runtime type is used, so a null argument fails here with a
                // NullReferenceException.
                var serializer = new DataContractJsonSerializer(objectToSerialize.GetType());
                serializer.WriteObject(memStm, objectToSerialize);

                // Rewinds after writing; without this, the reader would start at the end and
                // return an empty string.
                memStm.Position = 0;

                using (var streamReader = new StreamReader(memStm))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        public static T Deserialize<T>(string jsonString)
        {
            // The string becomes UTF-16 bytes, and the JSON reader detects that encoding, so any
            // Unicode text round-trips.
            using (var memStm = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(memStm);
            }
        }
    }
}
