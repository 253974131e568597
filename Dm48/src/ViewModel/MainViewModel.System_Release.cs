/*
 * Decodes mixer state packets into the current device model and routes channel-change
 * notifications to the gain view. Patch_Release, Custom_Layer_Release and System__Release each
 * consume one packet from a shared packet array and advance the caller's ref counter, so the order
 * of the calls decides which packet each one reads. Each reads its payload from offset 14 with a
 * running index, so every field, including skipped ones, must be consumed in order to keep later
 * offsets aligned. Handler_Channel_Preset_Datas fills one channel view model from a byte block,
 * Clear_Mute clears mutes either on the device or locally, and Handel_Channel_Change turns a
 * device channel number into a gain-page selection through Channel_Show_By_Dev_Num.
 */
using Dm48.Bean;
using Dm48.View;
using Library_For_All;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using User_Ctrl;
using User_Ctrl.EQ_Ctrl_P;

namespace Dm48.ViewModel
{
    public partial class MainViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Reads the routing (patch) packet: six groups of select indexes stored back to back from
        /// offset 14, then copies talkback input settings from the patched channel. It takes
        /// DatasS[Data_Num] and increments Data_Num through ref, so the next release method reads
        /// the following packet. A packet needs at least 14 + 49 + 20 + 18 + 32 * 3 = 197 bytes.
        /// </summary>
        private void Patch_Release(byte[][] DatasS, ref int Data_Num)
        {
            byte[] Datas = DatasS[Data_Num++];
            int Index = 14;
            //輸出id
            for (int i = 0; i < 49; i++)
            {
                Current_Dev.PATCH_Datas[0][i].Select_Index = Datas[Index++];
            }
            //輸出pairs id
            for (int i = 0; i < 20; i++)
            {
                // The byte is read before the bounds check so that Index advances past all 20 pair
                // bytes even when PATCH_Datas[1] holds fewer entries; otherwise the debug and DSP
                // groups would be read from the wrong offsets.
                int D = Datas[Index++];
                if (i < Current_Dev.PATCH_Datas[1].Count)
                    Current_Dev.PATCH_Datas[1][i].Select_Index = D;
            }
            //debug id
            for (int i = 0; i < 18; i++)
            {
                Current_Dev.PATCH_Datas[2][i].Select_Index = Datas[Index++];
            }
            //dsp in  id
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.PATCH_Datas[3][i].Select_Index = Datas[Index++];
            }
            //dsp out id
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.PATCH_Datas[4][i].Select_Index = Datas[Index++];
            }
            //card out id
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.PATCH_Datas[5][i].Select_Index = Datas[Index++];
            }
            // The talkback source sits in output slot 48 on DM36 and in slot 24 on the IED models.
            // An index below 48 (or 24) selects an input channel, and that channel's 48V and
            // preamp values are copied into TB_CPV. Any higher index leaves TB_CPV unchanged.
            if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                if (Current_Dev.PATCH_Datas[0][48].Select_Index < 48)
                {
                    //tb mic/line模式
                    Current_Dev.TB_CPV.Is_48V = Current_Dev.Get_Channel_Data_By_Dev_Num(Current_Dev.PATCH_Datas[0][48].Select_Index).Is_48V;
                    //tb mic/line input gain 
                    Current_Dev.TB_CPV.PRE_AMP = Current_Dev.Get_Channel_Data_By_Dev_Num(Current_Dev.PATCH_Datas[0][48].Select_Index).PRE_AMP;
                }
            }
            else if (Current_Dev.Appid == (int)Const_P.Product.IED16||
                Current_Dev.Appid == (int)Const_P.Product.IED24 ||
                Current_Dev.Appid == (int)Const_P.Product.IED24X || 
                Current_Dev.Appid == (int)Const_P.Product.IED26)
            {
                if (Current_Dev.PATCH_Datas[0][24].Select_Index < 24)
                {
                    //tb mic/line模式
                    Current_Dev.TB_CPV.Is_48V = Current_Dev.Get_Channel_Data_By_Dev_Num(Current_Dev.PATCH_Datas[0][24].Select_Index).Is_48V;
                    //tb mic/line input gain 
                    Current_Dev.TB_CPV.PRE_AMP = Current_Dev.Get_Channel_Data_By_Dev_Num(Current_Dev.PATCH_Datas[0][24].Select_Index).PRE_AMP;
                }
            }
        }

        /// <summary>
        /// Reads the custom layer and safe-mode packet from DatasS[Data_Num] and advances Data_Num,
        /// the same way Patch_Release does. Payload starts at offset 14.
        /// </summary>
        private void Custom_Layer_Release(byte[][] DatasS, ref int Data_Num)
        {
            byte[] Datas = DatasS[Data_Num++];
            int Index = 14;
            //Custom Layer
            for (int i = 0; i < 4; i++)
            {
                // Four layers of 16 slots take the first 64 payload bytes, at offsets 14 to 77.
                // Each slot byte is passed through Get_Channel_Num_Data_By_Dev_Num_User, so 0xFF
                // is stored as -1.
                for(int ii=0;ii<16;ii++)
                {
                    Current_Dev.User_Layer[i][ii]= Get_Channel_Num_Data_By_Dev_Num_User(Datas[Index++]);
                }
            }
            for (int i = 0; i < Current_Dev.Safe_Channel_Setup_Datas.Count; i++)
            {
                // Each safe-channel entry takes two bytes, the first (v2) before the second (v1).
                // Entries 0 to 7 come from bits 0 to 7 of v2, and entries 8 to 10 from bits 0 to 2
                // of v1. For example, v2 = 0x05 and v1 = 0x01 set entries 0, 2 and 8 true and the
                // rest false.
                int v2 = Datas[Index++], v1 = Datas[Index++];
                //u1 bit0:Mic fader  bit1:Aux fader  bit2:Fx fader  bit3:Mic Mute(Faderw1&w2~w5)  bit4:Mic Mute(Mixer1&w2~w5)  bit5:Physical Input
                //bit6:Meter ~ Remote(Fader group PID)  bit7:AFL/PFL solo  u2 bit0:AFL/PFL Mono
                for (int ii = 0; ii < 11; ii++)
                {
                    if (ii < 8)
                    {
                        Current_Dev.Safe_Channel_Setup_Datas[i][ii] = ((v2 >> ii) & 1) == 0 ? false : true;
                    }
                    else
                    {
                        Current_Dev.Safe_Channel_Setup_Datas[i][ii] = ((v1 >> (ii - 8)) & 1) == 0 ? false : true;
                    }
                }
            }
            // Jumps to an absolute offset instead of continuing from the running index, so the
            // following fields stay at fixed positions whatever the count of
            // Safe_Channel_Setup_Datas.
            Index = 234;
            int Data1 = Datas[Index++];
            int Data2 = Datas[Index++];
            //  u1 bit0:Fader group Master Assign  bit1:Main Mix Assign  bit2:Effect Rtn Assign  bit3:TB Oscillator assign
            //bit4:TB A_mix Inserts Return   bit5:Apply to all Fader Page    bit6:EQ cut off   bit7~ph<2:0>  u2 bit0~bit2:Phase sel   bit3:edge duck stereo linked  bit4:Aux Levels    bit5:Fx send levels  
            //bit6:Main Level  bit7:TB Levels
            for (int i = 0; i < 9; i++)
            {
                // Bits 0 to 7 of the byte at 234 fill entries 0 to 7, and bit 0 of the byte at 235
                // fills entry 8. The other bits of the second byte are ignored.
                if (i < 8)
                {
                    Current_Dev.Safe_Others_Setup_Datas[i] = ((Data1 >> i) & 1) == 0 ? false : true;
                }
                else
                {
                    Current_Dev.Safe_Others_Setup_Datas[i] = ((Data2 >> (i - 8)) & 1) == 0 ? false : true;
                }
            }
            //u1 bit0:Panel/button lock  bit1:Key lock  bit2:Parameter lock  bit3~bit4:Edge module Select(only wit  internal inserts enabled)  bit5~bit6:Attenuator Select  bit7:Input AT/OUT Select  u2 bit0~bit4:Engine page select  bit5:Amp Mixer In/Out Select
            Current_Dev.Safe_Mode_On = Datas[Index++] == 1 ? true : false;
        }
        /// <summary>
        /// One user-layer slot as the mixer sends it: its channel number, or 0xFF for an empty
        /// slot, which User_Layer holds as -1.
        /// </summary>
        private int Get_Channel_Num_Data_By_Dev_Num_User(byte Dev_Num)
        {
            return Dev_Num == 0xFF ? -1 : Dev_Num;
        }
        /// <summary>
        /// Reads the system packet from DatasS[Data_Num] and advances Data_Num. Fields are consumed
        /// strictly in sequence from offset 14, with Index += n skipping bytes that are not stored.
        /// Branches that depend on Appid consume the same number of bytes on each side where both
        /// sides are shown, so later fields keep the same offsets. Near the end it jumps to
        /// absolute offset 328 for the duck settings.
        /// </summary>
        private void System__Release(byte[][] DatasS, ref int Data_Num)
        {
            byte[] Datas = DatasS[Data_Num++];
            int Index = 14;
            //u1~u4:Sampling rate
            Current_Dev.SAMPLING_RATE = Datas[Index++];
            //u1~u4:Device family ID
            Current_Dev.CARD_TYPE = Const_P.CARD_TYPE_STR[Datas[Index++]];
            //u1~u4:Peak Hold
            Current_Dev.PEAK_HOLD = Datas[Index++];
            //u1~u4:Lens lock
            Index += 1;
            //u2~u3:DeviceID
            Current_Dev.Devid = ((Datas[Index++] + 1) * 256);
            // Skips 11 bytes that are not stored, so the panel setup values start after them.
            Index += 11;
            //Panel Setup Date
            for (int i = 0; i < 7; i++)
                Current_Dev.Panel_SETUP_Dates[i] = Datas[Index++];
            Index += 9;
            //User Setup Date
            for (int i = 0; i < 13; i++)
            {
                Current_Dev.USER_SETUP_Dates[i] = Datas[Index++];
            }
            Index += 3;
            // Builds the six bytes as two-digit uppercase hex joined by '-', for example 0x00,
            // 0x1A, 0x2B, 0x3C, 0x4D, 0x5E give "00-1A-2B-3C-4D-5E".
            string MAC_ADDRESS = "";
            for (int i = 0; i < 6; i++)
            {
                if (i == 0)
                {
                    MAC_ADDRESS = Datas[Index].ToString("X2").Length < 2 ? ("0" + Datas[Index++].ToString("X2")) : (Datas[Index++].ToString("X2"));
                }
                else
                {
                    MAC_ADDRESS = MAC_ADDRESS + "-" + (Datas[Index].ToString("X2").Length < 2 ? ("0" + Datas[Index++].ToString("X2")) : (Datas[Index++].ToString("X2")));
                }
            }
            Current_Dev.MAC_ADDRESS = MAC_ADDRESS;
            string IP_ADDRESS = "";
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    IP_ADDRESS = Datas[Index++].ToString("");
                }
                else
                {
                    IP_ADDRESS = IP_ADDRESS + "." + Datas[Index++].ToString("");
                }
            }
            Index += 4;
            // Both model branches consume 16 bytes in total: DM36 stores 12 and skips 4, while the
            // IED models store 7 and skip 9. This keeps KEY_ITEM at the same offset for both.
            if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                for (int i = 0; i < 12; i++)
                {
                    Current_Dev.Audio_Data[i] = Datas[Index++];
                }
                Index += 4;
            }
            else if (Current_Dev.Appid == (int)Const_P.Product.IED16 ||
               Current_Dev.Appid == (int)Const_P.Product.IED24 ||
               Current_Dev.Appid == (int)Const_P.Product.IED24X ||
                Current_Dev.Appid == (int)Const_P.Product.IED26)
            {
                for (int i = 0; i < 7; i++)
                {
                    Current_Dev.Audio_Data[i] = Datas[Index++];
                }
                Index += 9;
            }
            //鍵名
            for (int i = 0; i < 16; i++)
            {
                Current_Dev.KEY_ITEM[i] = Datas[Index++];
            }
            //鍵功能
            for (int i = 0; i < 16; i++)
            {
                Current_Dev.KEY_DES[i] = Datas[Index++];
            }
            //Oscillator link的模式 0:close 1:oscillator 2:Pink Noise
            int SOscillator_ON_OFF = Datas[Index++];
            // All oscillator flags are cleared first, then at most one is set. Mode 1 sets entry 0
            // and mode 2 sets entry 4. Mode 0, or any other value, leaves every flag off.
            for (int i = 0; i < Current_Dev.TB_CPV.Oscillator_On.Count; i++)
            {
                Current_Dev.TB_CPV.Oscillator_On[i] = false;
            }
            if (SOscillator_ON_OFF == 1)
            {
                Current_Dev.TB_CPV.Oscillator_On[0] = true;
            }
            else if (SOscillator_ON_OFF == 2)
            {
                Current_Dev.TB_CPV.Oscillator_On[4] = true;
            }
            //Oscillator 顯示門檻
            Current_Dev.TB_CPV.TBOSC_Level_Show_Threshold = Datas[Index++] * 256 + Datas[Index++];
            Index+=2;//sinegenstepsize
            //Master-L ,-R linked
            Index++;
            //main SOLO STR
            Current_Dev.MAIN_SOLO_AUTO = Datas[Index++] == 1 ? true : false;
            Index++;
            //卡住的記憶
            Current_Preset_Num = Datas[Index++];
            //客製
            Current_Dev.Customer = Datas[Index++];
            //Talkbeak to Monitor out
            Current_Dev.Is_Talk_BackDimmer = Datas[Index++] == 1 ? true : false;
            //atner mode
            Current_Dev.Main_CPV.Main_L_OR_R = Datas[Index++] == 0 ? true : false;
            Index++;
            //TB Atten
            Current_Dev.Talk_BackDimmer = Datas[Index++];
            Index++;
            //Firmware Version
            int V = Datas[Index++] * 256 + Datas[Index++];
            // Pads the number to at least three digits, then puts a dot after the first and second
            // digits. For example, 123 gives "1.2.3", 12 becomes "120" and gives "1.2.0", and 1234
            // gives "1.2.34".
            string V1 = V.ToString();
            while (V1.Length < 3)
            {
                V1 = V1 + "0";
            }
            Current_Dev.VERSION = "V " + V1.Insert(1, ".").Insert(3, ".");
            //Multi Channel SOLO
            Current_Dev.Multi_Channel_Solo = Datas[Index++] == 1 ? true : false;
            Index++;
            // IED24X and IED26 skip these two bytes, while the other models read them as meter
            // pre/post flags. Both paths advance Index by 2.
            if (Current_Dev.Appid != (int)Const_P.Product.IED24X &&
                Current_Dev.Appid != (int)Const_P.Product.IED26)
            {
                //輸入metor點
                Current_Dev.Meter_Pre_Post_Input = Datas[Index++] == 1 ? true : false;
                //輸出metor點
                Current_Dev.Meter_Pre_Post_Output = Datas[Index++] == 1 ? true : false;
            }
            else
            {
                Index++;
                Index++;
            }
            //monitor gain
            Current_Dev.Monitor_Gain = Datas[Index++] * 256 + Datas[Index++];

            // The IED models read two duck bytes, two link flags, an 8-byte gap and three MP3
            // version bytes, 15 bytes in all. The DM36 branch reads one link byte per effect
            // channel and then skips 12.
            if (Current_Dev.Appid == (int)Const_P.Product.IED16 ||
                Current_Dev.Appid == (int)Const_P.Product.IED24 ||
                Current_Dev.Appid == (int)Const_P.Product.IED24X ||
                Current_Dev.Appid == (int)Const_P.Product.IED26)
            {
                //auto mix duck depth
                Current_Dev.AMPVN.AUTO_MIX_DUCK_DEPTH = Datas[Index++];
                //auto mix duck threshoId
                Current_Dev.AMPVN.AUTO_MIX_DUCK_THRESHOLD = Datas[Index++];
                //Effect Channel link
                for (int i = 0; i < 2; i++)
                {
                    Current_Dev.Effect_Channel_Classes[i].Is_Link = Datas[Index++] == 1 ? true : false;
                }
                Index += 8;
                //mp3 version
                Current_Dev.MP3_VERSION = "V " + Datas[Index++].ToString() + "." + Datas[Index++].ToString() + "." + Datas[Index++].ToString();
            }
            else if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                //Effect Channel link 
                for (int i = 0; i < Current_Dev.Effect_Channel_Classes.Count; i++)
                {
                    Current_Dev.Effect_Channel_Classes[i].Is_Link = Datas[Index++] == 1 ? true : false;
                }
                Index += 4;
                //mp3 version
                Index += 8;
            }
            //Solo PFL
            Current_Dev.Solo_PFL = ((Datas[Index++]) == 0 ? false : true);
            //取得聲音輸入的記憶
            for (int i = 0; i < 16; i++)
            {
                Current_Dev.AMPVN.Local_Input[i] = ((Datas[Index++]) == 0 ? false : true);
            }
            //AMP
            Current_Dev.AMPVN.Is_Activation = ((Datas[Index++]) == 0 ? false : true);
            Current_Dev.AMPVN.Activation_Time = Datas[Index++];

            //DIgital In輸入
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Input_Num = Datas[Index++];
            }
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Input_On_OFF = ((Datas[Index++]) == 0 ? false : true);
            }
            //DIgital out輸入
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Output_Num = Datas[Index++];
            }
            for (int i = 0; i < 32; i++)
            {
                Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Output_On_OFF = ((Datas[Index++]) == 0 ? false : true);
            }
            //LanguageType
            int Type = Datas[Index++];
            //設備名稱
            byte[] name_data = new byte[16];
            // Copies the 16 name bytes into a separate buffer before converting them, and trims
            // the result. Index is advanced by hand afterwards because Array.Copy does not move
            // it.
            Array.Copy(Datas, Index, name_data, 0, 16);
            Current_Dev.Device_Name = Byte_Str_Change.BytesToString(name_data, 16).Trim();
            Index += 16;
            //OSC頻率 Freq
            int Data16131 = Datas[Index++] * 256 + Datas[Index++];
            // Looks the raw frequency value up in the table and stores the matching position, not
            // the value itself. If no entry matches, SOscillator_Freq keeps its previous value. If
            // the table held duplicates, the last match would win.
            for (int i = 0; i < Const_P.SOscillator_adjst_Freq_Dou.Count; i++)
            {
                if (Data16131 == Const_P.SOscillator_adjst_Freq_Dou[i])
                    Current_Dev.TB_CPV.SOscillator_Freq = i;
            }
            //Duck switch
            Index = 328;
            // Each of the 24 bytes holds two duck selections, low nibble first. For example, 0x3A
            // gives 10 and then 3. Together they fill 48 entries of DUCK_Select.
            int N1 = 0;
            for (int i = 0; i < 24; i++)
            {
                int A = Datas[Index++];
                Current_Dev.AMPVN.DUCK_Select[N1++] = A & 15;
                Current_Dev.AMPVN.DUCK_Select[N1++] = A >> 4;
            }
            Current_Dev.AMPVN.DUCK_HOLD_Time = Datas[Index++];
            Current_Dev.AMPVN.DUCK_REL_Time = Datas[Index++];
            Current_Dev.AMPVN.Is_DUCK_ON = (Datas[Index++] == 0 ? false : true);
            // Remote Control(bit0:RS232  bit1:IP)
            Current_Dev.REMOTE_CTRL = Datas[Index++];
            Current_Dev.IP_Mode = Datas[Index++];
        }



        /// <summary>
        /// Turns a device channel number into a gain-page selection (channel type and position
        /// within that type), then selects it unless it is already selected. Select_CT starts as
        /// the current type, so branches that only change Channel_Num keep the current type. Any
        /// result above 17, or a channel that does not match, leaves the selection unchanged.
        /// </summary>
        private void Channel_Show_By_Dev_Num(int Channel_Num)
        {
            int Select_CT = 0;
            Select_CT = GainViewModel.GVM.Select_Channel_Type;
            if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                // Types above 6 are custom layers, and Select_Channel_Type - 7 picks one of the
                // four User_Layer arrays. On this path the method looks for the slot that holds
                // the device channel, and the slot index becomes the position.
                if (GainViewModel.GVM.Select_Channel_Type > 6)//CStom  layer轉換上層傳入的index為裝置端的
                {
                    int[] Custom_Layers = Current_Dev.User_Layer[GainViewModel.GVM.Select_Channel_Type - 7];
                    for (int i = 0; i < Custom_Layers.Length; i++)
                    {
                        // Slot values 64 to 71 count as a pair whose partner is 4 away: 64–67 also
                        // match 68–71, and 68–71 also match 64–67. For example, a slot holding 65
                        // matches device channel 65 or 69.
                        if (Custom_Layers[i] > 63 && Custom_Layers[i] < 72)
                        {
                            int red = Custom_Layers[i];
                            int green = 0;
                            if (red > 67)
                                green = red - 4;
                            if (red < 68)
                                green = red + 4;
                            if (Custom_Layers[i] == Channel_Num || green == Channel_Num)
                            {
                                Channel_Num = i;
                                break;
                            }
                        }
                        else if (Custom_Layers[i] == 72)//總音量
                        {
                            // A slot value of 72 is matched when the incoming device channel is
                            // 68.
                            if (Channel_Num == 68)
                            {
                                Channel_Num = i;
                                break;
                            }
                        }
                        else
                            if (Custom_Layers[i] == Channel_Num)
                        {
                            Channel_Num = i;
                            break;
                        }
                    }
                }
                else
                {
                    //主頻oscilator是通道128
                    if (Channel_Num == Current_Dev.TBOSC_Channel_Num)
                        Channel_Num = 17;
                    //主音量device是通道129
                    else if (Channel_Num == Current_Dev.Main_Channel_Num)
                        Channel_Num = 16;
                    else //一般通道換算成對應的type
                    {
                        if (GainViewModel.GVM.Select_Channel_Type == 6)
                            return;
                        // These range tests are not an else-chain. Each one that fires lowers
                        // Channel_Num below 16, so no later range test can match it. For example,
                        // 37 falls in 32–47 and becomes 5 in type 2. Values of 76 and above pass
                        // through unchanged, fail the >17 test below, and so change nothing.
                        if (Channel_Num < 17)
                        {
                            Select_CT = 0;
                        }
                        if (Channel_Num >= 16 && Channel_Num < 32)
                        {
                            Channel_Num -= 16;
                            Select_CT = 1;
                        }
                        if (Channel_Num >= 32 && Channel_Num < 48)
                        {
                            Channel_Num -= 32;
                            Select_CT = 2;
                        }
                        if (Channel_Num >= 48 && Channel_Num < 64)
                        {
                            Channel_Num -= 48;
                            Select_CT = 3;
                        }
                        if (Channel_Num >= 64 && Channel_Num < 68)
                        {
                            Channel_Num -= 64;
                            Select_CT = 4;
                        }
                        if (Channel_Num >= 68 && Channel_Num < 76)
                        {
                            Channel_Num -= 68;
                            Select_CT = 5;
                        }
                    }
                }
            }
            else if (Current_Dev.Appid == (int)Const_P.Product.IED16||
                Current_Dev.Appid == (int)Const_P.Product.IED24 ||
                Current_Dev.Appid == (int)Const_P.Product.IED24X ||
                Current_Dev.Appid == (int)Const_P.Product.IED26)
            {
                if (GainViewModel.GVM.Select_Channel_Type > 6)//CStom  layer轉換上層傳入的index為裝置端的
                {
                    int[] Custom_Layers = Current_Dev.User_Layer[GainViewModel.GVM.Select_Channel_Type - 7];
                    for (int i = 0; i < Custom_Layers.Length; i++)
                    {
                        if (Custom_Layers[i] == Channel_Num)
                        {
                            Channel_Num = i;
                            break;
                        }
                    }
                }
                else
                {
                    if (GainViewModel.GVM.Select_Channel_Type == 6)
                        return;
                    // IED ranges: 0–15 are type 0, 16–23 type 1, 24–25 type 2, 26–33 type 3 and
                    // 34–39 type 4, each with its base subtracted. For example, 30 becomes 4 in
                    // type 3. Devices 40 and 41 map to positions 16 and 17 and keep the current
                    // type.
                    if (Channel_Num < 16)
                    {
                        Select_CT = 0;
                    }
                    else if (Channel_Num < 24)
                    {
                        Channel_Num -= 16;
                        Select_CT = 1;
                    }
                    else if (Channel_Num < 26)
                    {
                        Channel_Num -= 24;
                        Select_CT = 2;
                    }
                    else if (Channel_Num < 34)
                    {
                        Channel_Num -= 26;
                        Select_CT = 3;
                    }
                    else if (Channel_Num < 40)
                    {
                        Channel_Num -= 34;
                        Select_CT = 4;
                    }
                    else if (Channel_Num == 40)
                    {
                        Channel_Num = 16;
                    }
                    else if (Channel_Num == 41)
                    {
                        Channel_Num = 17;
                    }
                }
            }
            //Oscillator最後一個Channel 換到17
            if (Channel_Num > 17) return;

            //避免重複新增頁面
            if (GainViewModel.GVM.Select_Channel_Num == Channel_Num
                && GainViewModel.GVM.Select_Channel_Type == Select_CT &&
                GainViewModel.GVM.Get_Channel_Data(Select_CT, Channel_Num).Channel_Select)
                return;
            // The type is set after the number and Refresh runs last, so the view sees both values
            // together when it refreshes.
            GainViewModel.GVM.Select_Channel_Num = Channel_Num;
            GainViewModel.GVM.Select_Channel_Type = Select_CT;
            GainViewModel.GVM.Refresh();
        }

        /// <summary>
        /// Fills one channel view model from a preset byte block read from offset 0 with a running
        /// index, including a field for every fixed slot so that offsets stay aligned. Multi-byte
        /// values have the high byte first. Both the Show and Send copies of each parameter get the
        /// same value. It also updates talkback oscillator assignments on the shared device.
        /// </summary>
        public void Handler_Channel_Preset_Datas(byte[] Datas, Channel_Page_ViewModel Channel_Data)
        {
            int Index = 0;//計數器
            //為了找輔助音量要用本機的channel
            int Channel_Num = Channel_Data.Channel_Local;

            Channel_Data.Is_Phase = Datas[Index++] == 0 ? false : true;
            Channel_Data.Channel_Send_Gain_Num = Channel_Data.Channel_Show_Gain_Num = (Datas[Index++] * 256 + Datas[Index++]);
            Channel_Data.Channel_Mute = Datas[Index++] == 0 ? false : true;
            Channel_Data.Delay = (Datas[Index++] * 256 + Datas[Index++]);
            // Low nibble is the delay on/off state. The high nibble is the talkback oscillator
            // assignment, stored only when the channel falls inside the model's range: local
            // channels 16–31 on DM36 at index Channel_Num - 16, and channels below 24 on the IED
            // models.
            int GATE_Data = Datas[Index++];
            Channel_Data.Is_Delay_ON = ((GATE_Data & 15) == 0 ? false : true);
            if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                //TB Osc Assign Inputs
                if (Channel_Num > 15 && Channel_Num < 32)
                    Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Channel_Num - 16] = (((GATE_Data >> 4)) == 0 ? false : true);

            }
            else if (Current_Dev.Appid == (int)Const_P.Product.IED16 ||
               Current_Dev.Appid == (int)Const_P.Product.IED24 ||
               Current_Dev.Appid == (int)Const_P.Product.IED24X ||
                Current_Dev.Appid == (int)Const_P.Product.IED26)
            {
                //TB Osc Assign Inputs
                if (Channel_Num < 24)
                    Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Channel_Num] = (((GATE_Data >> 4)) == 0 ? false : true);

            }
            Channel_Data.GATE_Show_Threshold = Channel_Data.GATE_Send_Threshold = Datas[Index++];
            Channel_Data.GATE_Show_Attack = Channel_Data.GATE_Send_Attack = Datas[Index++];
            Channel_Data.GATE_Show_Release = Channel_Data.GATE_Send_Release = Datas[Index++];
            Channel_Data.Is_GATE_ON = Datas[Index++] == 0 ? false : true;
            // Four parametric bands, 4 bytes each, fill Show_EQS[2] to Show_EQS[5]. A type byte of
            // 0 or 1 sets Filter_Type to 1 or 2. A value of 2 or more is a Q index offset by 2, so
            // 5 selects Q index 3.
            for (int i = 0; i < 4; i++)
            {
                EQ_Parameter EQ = EQ_Parameter_Dev.GetNewEQ_Parameter();
                EQ.Set_Freq_By_Index(Datas[Index++] * 256 + Datas[Index++]);
                int FC = Datas[Index++];
                if (FC < 2)
                {
                    EQ.Filter_Type = FC + 1;
                }
                else
                {
                    EQ.Set_Q_By_Index(FC - 2);
                }
                EQ.Set_Gain_By_Index(Datas[Index++]);
                Channel_Data.Show_EQS[i + 2] = EQ;
            }
            //高低拿到了
            //16:Low 17:Low class 18:Low q
            Index += 16;
            Channel_Data.Is_EQ_ON = Datas[Index++] == 0 ? false : true;
            Index += 3;
            Channel_Data.COMP_Show_Threshold = Channel_Data.COMP_Send_Threshold = Datas[Index++];//檻
            Channel_Data.COMP_Show_Attack = Channel_Data.COMP_Send_Attack = Datas[Index++];//攻
            Channel_Data.COMP_Show_Release = Channel_Data.COMP_Send_Release = Datas[Index++];//釋
            Channel_Data.COMP_Show_Ratio = Channel_Data.COMP_Send_Ratio = Datas[Index++];//比
            Channel_Data.COMP_Show_Gain = Channel_Data.COMP_Send_Gain = Datas[Index++];//補
            // Side chain values arrive as absolute device channels and are made relative to the
            // channel's group base. For example, on DM36 a channel in 32–39 with a raw value of 33
            // gets 33 - 32 = 1. Channels outside every listed range use a base of 0.
            int Data37 = Datas[Index++];
            //最開始的是-16便轉換DU是0~25 將his1轉回device格式
            int Temp = 0;
            if (Current_Dev.Appid == (int)Const_P.Product.DM36)
            {
                if (Channel_Num > 15 && Channel_Num < 32)
                    Temp = 16;
                if (Channel_Num > 31 && Channel_Num < 40)
                    Temp = 32;
                if (Channel_Num > 39 && Channel_Num < 48)
                    Temp = 40;
                if (Channel_Num > 47 && Channel_Num < 64)
                    Temp = 48;
                if ((Channel_Num > 67 && Channel_Num < 76) || Channel_Num == Current_Dev.Main_Channel_Num)
                    Temp = 68;
            }
            else
            {
                if (Channel_Num > 25 && Channel_Num < 41)
                    Temp = 26;
            }

            Data37 -= Temp;
            Channel_Data.COMP_Show_Side_Chain = Channel_Data.COMP_Send_Side_Chain = Data37;//SIDE CHAIN
            Channel_Data.Is_COMP_ON = Datas[Index++] == 0 ? false : true;
            // The raw pan byte is centred on 16, so a raw 16 gives 0 and a raw 0 gives -16.
            Channel_Data.Channel_Show_PAN_Num = Channel_Data.Channel_Send_PAN_Num = Datas[Index++] - 16;//PAN
            Channel_Data.Channel_Solo = Datas[Index++] == 0 ? false : true;
            Index++;
            Channel_Data.Is_MainAss = (Datas[Index++] == 0 ? false : true);
            // Twenty send-level slots of two bytes each. When the channel has no Level_Class with
            // that Num, the two bytes are skipped so that the on/off section still starts at the
            // same offset.
            for (int i = 0; i < 20; i++)
            {
                bool 有 = false;
                for (int ii = 0; ii < Channel_Data.Level_DataContent.Count; ii++)
                {
                    if (Channel_Data.Level_DataContent[ii].Num == i)
                    {
                        有 = true;
                        Level_Class Li = Channel_Data.Level_DataContent[ii];
                        Channel_Data.Level_DataContent[ii].Send_Level_Gain_Num = Li.Level_Gain_Num = Datas[Index++] * 256 + Datas[Index++];
                        break;
                    }
                }

                if (!有)
                {
                    Index += 2;
                }

            }

            for (int i = 0; i < 20; i++)
            {
                bool 有 = false;
                for (int ii = 0; ii < Channel_Data.Level_DataContent.Count; ii++)
                {
                    if (Current_Dev.Appid == (int)Const_P.Product.DM36)
                    {
                        if (Channel_Data.Level_DataContent[ii].Num == i)
                        {
                            有 = true;
                            Channel_Data.Level_DataContent[ii].Level_On = Datas[Index++] == 0 ? false : true;
                            break;
                        }
                    }
                    else
                    {

                        // On non-DM36 MAIN channels only slots 10 to 15 are read. Each byte packs
                        // two flags: the low nibble for level Num i and the high nibble for Num i
                        // + 6. For example, at i = 10 the byte sets levels 10 and 16. All other
                        // slots fall through to the one-byte skip.
                        if (Channel_Data.CT == Channel_Type.MAIN)
                        {
                            if (i > 9 && i < 16)
                            {
                                if (Channel_Data.Level_DataContent[ii].Num == i)
                                {
                                    有 = true;
                                    int V = Datas[Index++];
                                    Channel_Data.Level_DataContent[ii].Level_On = ((V & 15) == 0) ? false : true;
                                    Channel_Data.Get_Level_DataContent_by_Num(i + 6).Level_On = ((V >> 4) == 0 ? false : true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (Channel_Data.Level_DataContent[ii].Num == i)
                            {
                                有 = true;
                                Channel_Data.Level_DataContent[ii].Level_On = Datas[Index++] == 0 ? false : true;
                                break;
                            }
                        }
                    }
                }

                if (!有)
                {
                    Index += 1;
                }
            }
        }
        //清除靜音
        public void Clear_Mute()
        {
            // Runs on a background task. When connected, it sends one clear command per muted
            // channel and then per muted DCA, pausing 300 ms after each send, and leaves the local
            // mute flags untouched. When disconnected, it simply clears the local flags.
            Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < Current_Dev.Channel_DataS.Length; i++)
                {
                    if (Current_Dev.Channel_DataS[i].Channel_Mute)
                    {
                        if (Is_Connect)
                        {
                            Console.WriteLine("準備發出清除Mute  {0}", Current_Dev.Channel_DataS[i].Channel_Local);
                            Send_Datas.SD.Send_Fader_Mute_Clear(Current_Dev.Channel_DataS[i].Channel_Local);
                            Thread.Sleep(300);
                        }
                        else
                        {
                            Current_Dev.Channel_DataS[i].Channel_Mute = false;
                        }
                    }
                }
                for (int i = 0; i < Current_Dev.DCA_Channel_DataS.Length; i++)
                {
                    if (Current_Dev.DCA_Channel_DataS[i].Channel_Mute)
                    {
                        if (Is_Connect)
                        {
                            Console.WriteLine("準備發出清除Mute  {0}", Current_Dev.DCA_Channel_DataS[i].Channel_Local);
                            // A DCA is unmuted by resending its current name, gain, solo and
                            // colour with the mute argument set to false.
                            Send_Datas.SD.Send_DCA_Name(Current_Dev.DCA_Channel_DataS[i].Channel_Local, Current_Dev.DCA_Channel_DataS[i].Channel_Names, Current_Dev.DCA_Channel_DataS[i].Channel_Show_Gain_Num,
                            false, Current_Dev.DCA_Channel_DataS[i].Channel_Solo, Current_Dev.DCA_Channel_DataS[i].Channel_Color_Num);
                            Thread.Sleep(300);
                        }
                        else
                        {
                            Current_Dev.DCA_Channel_DataS[i].Channel_Mute = false;
                        }
                    }
                }
            });
        }
        //路由切換的話自動轉換到Gain下
        public void Handel_Channel_Change(byte[] Rec_Data)
        {
            // The whole handler is posted to the dispatcher, so it reads Page_Type and writes
            // selection state on the UI thread.
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                // Byte 11 of the packet is the selected device channel (main 129 and TB/OSC 128
                // on Appid 50 lie past the end of Channel_DataS, so it is looked up by number).
                int Channel_Num = Rec_Data[11];
                if (Page_Type == 4)//資料流處理
                {
                    Current_Device_Channel_Num = Channel_Num;
                    for (int i = 0; i < Current_Dev.Channel_DataS.Length; i++)
                    {
                        Current_Dev.Channel_DataS[i].Channel_Select = false;
                    }
                    Current_Dev.Get_Channel_Data_By_Dev_Num(Channel_Num).Channel_Select = true;
                    if (Current_Dev.Get_Channel_Data_By_Dev_Num(Channel_Num).Is_Link)
                    {
                        // A linked channel selects its whole pair, the even local number and the
                        // next odd one. For example, local 5 gives Base 2 and selects indexes 4
                        // and 5.
                        int Base = (int)Math.Floor((double)Current_Dev.Channel_DataS[Channel_Num].Channel_Local / 2);
                        int Channel_Num1 = Base * 2 + 1;
                        int Channel_Num2 = Base * 2;
                        Current_Dev.Channel_DataS[Channel_Num1].Channel_Select = Current_Dev.Channel_DataS[Channel_Num2].Channel_Select = true;
                    }
                }
                else if (Page_Type == 1 ||
                    Page_Type == 0 ||
                    Page_Type == 2 ||
                    Page_Type == 14 || Page_Type == 11)
                {
                    Current_Device_Channel_Num = Channel_Num;
                    Channel_Show_By_Dev_Num(Channel_Num);
                }
                else
                {
                    // On any other page the handler waits 30 ms off the UI thread and then checks
                    // Page_Type again on the dispatcher. The channel is shown only if the page has
                    // by then become one of the gain-type pages.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(30);
                        Dispatcher_BeginInvoke.Make_Action(() =>
                        {
                            if (Page_Type == 1 ||
                            Page_Type == 0 ||
                            Page_Type == 2 ||
                            Page_Type == 14 || Page_Type == 11)
                            {
                                Current_Device_Channel_Num = Channel_Num;
                                Channel_Show_By_Dev_Num(Channel_Num);
                            }
                        });
                    });
                }
            });
        }
    }
}
