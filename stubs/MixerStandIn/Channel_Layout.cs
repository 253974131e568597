// Part of the stand-in for the mixer device (see Program.cs).
using System.Collections.Generic;

namespace MixerStandIn
{
    /// <summary>
    /// Where each channel field sits in a channel settings block (absolute frame index), as
    /// MainViewModel.Single_Channel_Release reads it. Full: Appid 50/93/94; Compact: 114/127.
    /// Size 1 or 2 (big-endian) bytes, 8 for the name.
    /// </summary>
    public class Channel_Layout
    {
        public readonly Dictionary<string, int[]> Fields = new Dictionary<string, int[]>();
        public readonly int Frame_Length;

        private Channel_Layout(int Frame_Length)
        {
            this.Frame_Length = Frame_Length;
        }

        private void Add(string Name, int Index, int Size = 1)
        {
            Fields[Name] = new[] { Index, Size };
        }

        private void Add_EQ_Bands(int Index)
        {
            for (int b = 2; b < 6; b++)
            {
                Add("EQ" + b + "_F", Index, 2);
                Add("EQ" + b + "_Q", Index + 2);
                Add("EQ" + b + "_G", Index + 3);
                Index += 4;
            }
        }

        private void Add_Run(string Name, int First_Num, int Count, int Index, int Size)
        {
            for (int i = 0; i < Count; i++) Add(Name + (First_Num + i), Index + i * Size, Size);
        }

        private void Add_Common_Head()
        {
            Add("Phase", 15); Add("Gain", 16, 2); Add("Mute", 18); Add("Delay", 19, 2); Add("Delay_On", 21);
            Add("Gate_Threshold", 22); Add("Gate_Release", 23); Add("Gate_Attack", 24); Add("Gate_On", 25);
            Add_EQ_Bands(26);
        }

        private void Add_Side_Chain(int Index)
        {
            Add("SC_Freq", Index, 2); Add("SC_Q", Index + 2); Add("SC_Gain", Index + 3); Add("SC_Type", Index + 4); Add("Gate_Depth", Index + 5);
        }

        private void Add_Comp(int Index)
        {
            Add("Comp_Threshold", Index); Add("Comp_Attack", Index + 1); Add("Comp_Release", Index + 2); Add("Comp_Ratio", Index + 3);
            Add("Comp_Gain", Index + 4); Add("Comp_SC", Index + 5); Add("Comp_On", Index + 6); Add("Pan", Index + 7); Add("Solo", Index + 8);
            Add("Main", Index + 10);
        }

        private void Add_Tail(int Index, bool Spare_Before_FBC)
        {
            Add("Link", Index); Add("PreAmp", Index + 1); Add("V48", Index + 2); Add("Ins_Pre", Index + 3); Add("Ins_On", Index + 4);
            int i = Index + (Spare_Before_FBC ? 6 : 5);
            Add("FBC", i);
            Add("Name", i + 2, 8);
            Add("Colour", i + 10);
            Add_Run("Bus", 0, 8, i + 11, 1);
            Add("EQ0_F", i + 19, 2); Add("EQ0_T", i + 21); Add("EQ1_F", i + 22, 2); Add("EQ1_T", i + 24);
        }

        public static readonly Channel_Layout Full = Make_Full();
        public static readonly Channel_Layout Compact = Make_Compact();

        private static Channel_Layout Make_Full()
        {
            Channel_Layout L = new Channel_Layout(234);
            L.Add_Common_Head();
            L.Add_Side_Chain(42);
            L.Add("EQ_On", 58);
            L.Add_Comp(62);
            L.Add_Run("Level", 0, 20, 73, 2);
            L.Add_Run("Level_On", 0, 20, 113, 1);
            L.Add_Run("Post", 0, 20, 133, 1);
            L.Add_Tail(154, true);
            L.Add_Run("Level", 20, 8, 185, 2);
            L.Add_Run("Level_On", 20, 8, 201, 1);
            L.Add_Run("Post", 20, 8, 209, 1);
            L.Add_Run("Level", 28, 8, 217, 2);
            return L;
        }

        private static Channel_Layout Make_Compact()
        {
            Channel_Layout L = new Channel_Layout(181);
            L.Add_Common_Head();
            L.Add("EQ_On", 42);
            L.Add_Comp(43);
            L.Add_Run("Level", 0, 16, 54, 2);
            L.Add_Side_Chain(86);
            L.Add_Run("Level_On", 0, 20, 94, 1);
            L.Add_Run("Post", 0, 20, 114, 1);
            L.Add_Tail(134, false);
            L.Add_Run("Level", 28, 8, 164, 2);
            return L;
        }
    }
}
