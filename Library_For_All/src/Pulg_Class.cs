/*
 * Loads plugin objects at run time. Get_plugins uses MEF to collect every export of type T from
 * the DLLs in a folder. Get_plugin reflects over one assembly file and creates an instance of the
 * first type that implements a named interface.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
namespace Library_For_All
{
    public class Pulg_Class
    {
        public  IEnumerable<T> Get_plugins<T>(string FilePath)//获取符合某接口的所有动态引用对象
        {
            DirectoryInfo Dir_Info = new DirectoryInfo(FilePath);
            // A missing folder yields null rather than an empty sequence.
            if (Dir_Info.Exists)
            {
                DirectoryCatalog Catalog_T = new DirectoryCatalog(Dir_Info.FullName,"*.dll");//目录接口
                CompositionContainer Container_T = new CompositionContainer(Catalog_T);//包容接口
                try
                {
                    Container_T.ComposeParts(this);
                }
                catch (CompositionException Error_message)
                {
                    // Composition errors are only printed, and the exports are still requested
                    // below.
                    System.Console.WriteLine(Error_message.ToString());
                }
                return  Container_T.GetExportedValues<T>();                //加载target类型类
            }           
            return null;
        }
        
        /// <summary>
        /// Matches by interface name through GetInterface and returns default(T) when the file is
        /// missing or no type matches. The cast throws if the matched type is not a T.
        /// </summary>
        public T Get_plugin<T>(string FilePath, string Type)//获取某文件的某接口的第一个对象
        {
            T plug_T = default(T);
            if (File.Exists(FilePath))
            {
                Assembly CallDLL_T = Assembly.LoadFrom(FilePath);      //载入模块
                System.Type[] Ts_T = CallDLL_T.GetTypes();                      //并获取它的所有类类型
                foreach (System.Type plugin in Ts_T)                          //循环找到符合特定接口的类对应类型
                {
                    if (plugin.GetInterface(Type) != null)                     //如果该类符合指定接口
                    {
                        // Creates the instance by full type name through the type's public
                        // parameterless constructor.
                        plug_T = (T)CallDLL_T.CreateInstance(plugin.FullName);//创建该类型的实例
                        break;
                    }
                }
            }
            return plug_T;
        }

    }
}
