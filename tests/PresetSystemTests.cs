using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Library_For_All;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The preset page's local scene file (*.ADF): a DM_Save_Class holding the settings blocks,
    /// written and read with BinaryFormatter (Preset_Page_ViewModel.Save_Preset / Load_Preset).
    /// </summary>
    public class PresetSystemTests
    {
        private static DM_Save_Class Sample()
        {
            DM_Save_Class S = new DM_Save_Class { Appid = 50 };
            S.Dev_Setting.Add(new List<byte> { 0x01, 0x20, 0x03, 0x00, 0x10, 0x40 });
            S.Dev_Setting.Add(new List<byte>());
            S.Dev_Setting.Add(new List<byte> { 0xFF, 0x00, 0x7F });
            return S;
        }

        [Fact]
        public void Scene_File_Round_Trips_Through_BinaryFormatter()
        {
            // The program turns BinaryFormatter on in Dm48.runtimeconfig.json
            // (EnableUnsafeBinaryFormatterSerialization in Dm48.csproj); the test host does it here.
            AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
            DM_Save_Class Saved = Sample();
            MemoryStream MS = new MemoryStream();
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(MS, Saved);
            MS.Position = 0;
            DM_Save_Class Read = new BinaryFormatter().Deserialize(MS) as DM_Save_Class;
#pragma warning restore SYSLIB0011
            Assert.NotNull(Read);
            Assert.Equal(Saved.Appid, Read.Appid);
            Assert.Equal(Saved.Dev_Setting.Count, Read.Dev_Setting.Count);
            for (int i = 0; i < Saved.Dev_Setting.Count; i++)
                Assert.Equal(Saved.Dev_Setting[i], Read.Dev_Setting[i]);
        }
    }
}
