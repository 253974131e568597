/*
 * Converts between objects and JSON text with Newtonsoft.Json. Sequences serialize to compact
 * JSON, Deserialize always yields a list, and ConvertJsonString re-indents any JSON text with four
 * spaces. RW_J is a shared instance for callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;




namespace Library_For_All
{
    public class RW_JSON
   {
        public static RW_JSON RW_J = new RW_JSON();
        public  string Serialize(IEnumerable<object> obj)
        {
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(obj);


            return result;
        }

        public string Serialize(object obj)
        {
            List<object> JSON_Lst = new List<object>();
            JSON_Lst.Add(obj);
            StringBuilder sb = new StringBuilder(",");
            sb.Append(Newtonsoft.Json.JsonConvert.SerializeObject(JSON_Lst));

           
            sb = sb.Remove(0, 1);
            sb = sb.Remove(sb.Length - 1, 1);
            string result = ConvertJsonString(sb.ToString());

            string result2 = result.Remove(0, 1);
            string result3 = result2.Remove(result2.Length - 1, 1);
            string result4 = ConvertJsonString(result3);

            return result4;
        }


        

        public List<T> Deserialize<T>(string json)
        {
            // An empty or all-whitespace string makes json[0] throw.
            json = json.Trim();

            // A lone value is wrapped so that one parser call handles both forms: {"A":1} becomes
            // [{"A":1}] and returns a one-element list.
            if (json[0] != '[') json = "[" + json + "]";//如果第一個字不是[就加上前後的[]
            IEnumerable<T> temp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(json);

            List<T> Result = temp.ToList();

            return Result;
        }



        public static string ConvertJsonString(string json)
        {
            //格式化json字符串
            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
            TextReader tr = new StringReader(json);
            Newtonsoft.Json.JsonTextReader jtr = new Newtonsoft.Json.JsonTextReader(tr);
            // Parsing without a target type builds a generic token tree, which is then written
            // back indented.
            object obj = serializer.Deserialize(jtr);
            if (obj != null)
            {
                StringWriter textWriter = new StringWriter();
                Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(textWriter)
                {
                    Formatting = Newtonsoft.Json.Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' '
                };
                serializer.Serialize(jsonWriter, obj);
                return textWriter.ToString();
            }
            else
            {
                // Text that reads as null, such as the JSON literal null, is returned unchanged.
                return json;
            }
        }
    }
}
