/*
 * Turns the device's binary parameter packets into view-model state: per-channel strip settings,
 * effect units, graphic EQs, mute groups and DCA groups. Each method takes packets from a jagged
 * byte array and reads one packet from offset 14 with a running index. Values are either single
 * bytes, big-endian 16-bit pairs or two flags packed into the low and high nibble of one byte.
 * Current_Dev.Appid selects the byte layout and the element counts. The shared Data_Num cursor is
 * passed by ref, so each method consumes its packets and leaves the cursor on the next unread one,
 * and calls must follow the packet order in DatasS.
 */
using Dm48.Bean;
using System;
using System.Windows;
using Library_For_All;
using User_Ctrl;
using EQ_Ctrl_P = User_Ctrl.EQ_Ctrl_P;

namespace Dm48.ViewModel
{
    /// <summary>
    /// 包含关于主窗口的数据
    /// </summary>
    public partial class MainViewModel : Ctrl_PropertyChanged
    {
        #region 信息接受、处理 
        /// <summary>
        /// 单个通道接受处理
        /// </summary>
        private void Single_Channel_Release(byte[] Datas)
        {
            // Appid 114 and 127 use one channel packet layout and every other Appid uses a second
            // one; the two differ mainly in how the EQ, side-chain and mix-send blocks are
            // ordered. Every field is read strictly in sequence, so skipping or adding a single
            // read shifts all later fields.
            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127)
            {
                //数组转结构体
                int Indexs = 14;//数据
                // The payload starts at offset 14; the first payload byte is the device channel
                // number that selects which Channel_Page_ViewModel receives the decoded values.
                int Dev_Num = Datas[Indexs++];//设备通道编号
                Channel_Page_ViewModel Dev_Num_Data = null;
                // Whatever this lookup returns is dereferenced immediately below, so the packet's
                // channel number has to map to an existing channel.
                Dev_Num_Data = Current_Dev.Get_Channel_Data_By_Dev_Num(Dev_Num);

                //phase
                Dev_Num_Data.Is_Phase = ((Datas[Indexs++] == 0) ? false : true);
                //增益
                Dev_Num_Data.Channel_Show_Gain_Num = Dev_Num_Data.Channel_Send_Gain_Num = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                //mute
                if (Current_Dev.TBOSC_Channel_Num == Dev_Num_Data.Channel_Local)
                {
                    // On the channel chosen as talkback oscillator the mute byte also drives
                    // Is_Talk_Back, inverted: mute byte 0 means talkback on. On any other channel
                    // only the mute is set.
                    Dev_Num_Data.Channel_Mute = ((Datas[Indexs++] == 0) ? false : true);
                    Current_Dev.Is_Talk_Back = (!Dev_Num_Data.Channel_Mute);
                }
                else
                {
                    Dev_Num_Data.Channel_Mute = ((Datas[Indexs++] == 0) ? false : true);
                }
                //delay
                Dev_Num_Data.Delay = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                // One byte packs two flags: the low nibble switches delay on and the high nibble
                // assigns this input to the talkback oscillator. For example, 0x10 gives delay off
                // and assigned true.
                int DV = Datas[Indexs++];
                Dev_Num_Data.Is_Delay_ON = ((DV & 0xf) == 0 ? false : true);

                if (Current_Dev.Appid == 50)
                {
                    // Under Appid 50, input channels 16 to 31 map to assign slots 0 to 15, so
                    // channel 20 writes slot 4.
                    if (Dev_Num > 15 && Dev_Num < 32)
                        Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Dev_Num - 16] = ((DV >> 4) == 0 ? false : true);
                }
                else if ((Current_Dev.Appid == 93 || Current_Dev.Appid == 94 || Current_Dev.Appid == 114) || Current_Dev.Appid == 127)
                {
                    // Under these Appids the channel number itself is the slot index, for channels
                    // 0 to 23.
                    if (Dev_Num < 24)
                        Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Dev_Num] = ((DV >> 4) == 0 ? false : true);
                }
                //GATE 阈值
                Dev_Num_Data.GATE_Show_Threshold = Dev_Num_Data.GATE_Send_Threshold = Datas[Indexs++];
                //GATE 缓冲
                Dev_Num_Data.GATE_Show_Release = Dev_Num_Data.GATE_Send_Release = Datas[Indexs++];
                //GATE 攻击
                Dev_Num_Data.GATE_Show_Attack = Dev_Num_Data.GATE_Send_Attack = Datas[Indexs++];
                // Gate switch in the low nibble and gate mode in the high nibble. For example,
                // 0x21 gives gate on and mode 2.
                int V = Datas[Indexs++];
                int VF = V & 0xf;
                int VS = V >> 4;
                Dev_Num_Data.Is_GATE_ON = (VF == 0 ? false : true);
                Dev_Num_Data.Gate_Mode_Select = VS;

                //EQ
                for (int _i = 0; _i < 4; _i++)
                {
                    // Four parametric bands of four bytes each: frequency index (2 bytes, high
                    // byte first), Q byte, gain index. They land in Show_EQS slots 2 to 5; slots 0
                    // and 1 are filled later by the two-filter block.
                    EQ_Ctrl_P.EQ_Parameter eQ_Parameter = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    //Freq
                    int F = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                    eQ_Parameter.Set_Freq_By_Index(F);
                    //Q
                    int Q_Value = (int)Datas[Indexs++];
                    // Q bytes 0 and 1 do not hold a Q value. They select filter type 1 or 2, and
                    // the band keeps its default Q.
                    if (Q_Value < 2)
                    {
                        eQ_Parameter.Filter_Type = Q_Value + 1;
                    }
                    else
                    {
                        // Q bytes from 2 upward are shifted down by two, so byte 5 selects Q index
                        // 3.
                        eQ_Parameter.Set_Q_By_Index(Q_Value - 2);
                    }
                    //GAIN
                    eQ_Parameter.Set_Gain_By_Index((int)Datas[Indexs++]);
                    //写入数据
                    Dev_Num_Data.Show_EQS[_i + 2] = eQ_Parameter;
                }
                Dev_Num_Data.Is_EQ_ON = ((Datas[Indexs++] == 0) ? false : true);

                //COMP
                //阈值
                Dev_Num_Data.COMP_Show_Threshold = Dev_Num_Data.COMP_Send_Threshold = Datas[Indexs++];
                //起攻时间
                Dev_Num_Data.COMP_Show_Attack = Dev_Num_Data.COMP_Send_Attack = Datas[Indexs++];
                //释放
                Dev_Num_Data.COMP_Show_Release = Dev_Num_Data.COMP_Send_Release = Datas[Indexs++];
                //压缩比
                Dev_Num_Data.COMP_Show_Ratio = Dev_Num_Data.COMP_Send_Ratio = Datas[Indexs++];
                //补偿
                Dev_Num_Data.COMP_Show_Gain = Dev_Num_Data.COMP_Send_Gain = Datas[Indexs++];
                //侧链
                int Comp_Chain = Datas[Indexs++];
                // A is subtracted from the raw side-chain source byte, depending on which range
                // the channel number falls in. For example, under Appid 50, channel 20 with raw
                // byte 18 gives A = 16 and a stored source of 2. The range tests are independent
                // ifs, so the main-channel test comes last and wins.
                int A = 0;
                if (Current_Dev.Appid == 50)
                {
                    if (Dev_Num > 15 && Dev_Num < 32)
                        A = 16;
                    if (Dev_Num > 31 && Dev_Num < 40)
                        A = 32;
                    if (Dev_Num > 39 && Dev_Num < 48)
                        A = 40;
                    if (Dev_Num > 47 && Dev_Num < 64)
                        A = 48;
                    if ((Dev_Num > 67 && Dev_Num < 76) || Dev_Num == Current_Dev.Main_Channel_Num)
                        A = 68;
                }
                else
                {
                    // Outside Appid 50, channels 26 to 40 subtract 26, and all other channels keep
                    // the raw byte.
                    if (Dev_Num > 25 && Dev_Num < 41)
                        A = 26;
                }
                Comp_Chain -= A;
                Dev_Num_Data.COMP_Show_Side_Chain = Dev_Num_Data.COMP_Send_Side_Chain = Comp_Chain;
                // Compressor switch in the low nibble. A zero high nibble makes COMP_Mode_Select
                // true, and any other value makes it false.
                int W = Datas[Indexs++];
                int WF = W & 0xf;
                int WS = W >> 4;
                Dev_Num_Data.Is_COMP_ON = (WF == 0 ? false : true);
                Dev_Num_Data.COMP_Mode_Select = (WS == 0);
                //pan
                Dev_Num_Data.Channel_Show_PAN_Num = Dev_Num_Data.Channel_Send_PAN_Num = Datas[Indexs++] - 16;
                //solo
                Dev_Num_Data.Channel_Solo = ((Datas[Indexs++] == 0) ? false : true);
                // This byte is skipped and not decoded.
                ++Indexs;
                //是否选中主输出
                Dev_Num_Data.Is_MainAss = ((Datas[Indexs++] == 0) ? false : true);

                //16路mix
                for (int _i = 0; _i < 16; _i++)
                {
                    // Sixteen mix-send gains of two bytes each, for send numbers 0 to 15. A
                    // channel may not own an entry with a given Num, so when no entry matches the
                    // two bytes are still skipped to keep later offsets aligned.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_Gain_Num = Dev_Num_Data.Level_DataContent[_ic].Send_Level_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 2;
                    }
                }

                //Side_Chain freq  Q  Gain
                Dev_Num_Data.COMP_Show_Side_Chain_Freq = ((int)Datas[Indexs++]) * 256 + (int)Datas[Indexs++];
                // Side-chain filter Q, gain and type are stored only in their Show properties; no
                // Send copy is set here, unlike the other parameters.
                Dev_Num_Data.COMP_Show_Side_Chain_Q = (int)Datas[Indexs++];
                Dev_Num_Data.COMP_Show_Side_Chain_Gain = (int)Datas[Indexs++];
                Dev_Num_Data.COMP_Show_Side_Chain_Type = (int)Datas[Indexs++];
                //Gate_Depth
                Dev_Num_Data.GATE_Depth = (int)(Datas[Indexs++]);
                //保留
                Indexs += 2;
                //选中
                for (int _i = 0; _i < 20; _i++)
                {
                    // Twenty on/off bytes, one per send number. When the channel list holds no
                    // entry with that Num, the byte is skipped.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        // For a MAIN channel only positions 10 to 15 are decoded, and each byte
                        // carries two sends. The low nibble sets send _i and the high nibble sets
                        // send _i+6. For example, _i = 10 with byte 0x10 turns send 10 off and
                        // send 16 on.
                        if (Dev_Num_Data.CT == Channel_Type.MAIN)
                        {
                            if (_i > 9 && _i < 16)
                            {
                                if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                                {
                                    markExisted = true;
                                    int Temp = Datas[Indexs++];
                                    Dev_Num_Data.Level_DataContent[_ic].Level_On = ((Temp & 0xf) == 0 ? false : true);
                                    Dev_Num_Data.Get_Level_DataContent_by_Num(_i + 6).Level_On = ((Temp >> 4) == 0 ? false : true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                            {
                                markExisted = true;
                                Dev_Num_Data.Level_DataContent[_ic].Level_On = (Datas[Indexs++] == 0 ? false : true);
                                break;
                            }
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 1;
                    }
                }

                //PRE/POST
                for (int _i = 0; _i < 20; _i++)
                {
                    // Twenty pre/post bytes for send numbers 0 to 19, using the same match-or-skip
                    // rule as the blocks above.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_POST = (Datas[Indexs++] == 0 ? false : true);
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        ++Indexs;
                    }
                }
                //link PRE_AMP  48V  INS-Pre INS On FBC
                int Kx = Datas[Indexs++];
                // Only the low nibble of this byte is decoded, as the link flag.
                Dev_Num_Data.Is_Link = ((Kx & 0xf) == 0 ? false : true);
                Dev_Num_Data.PRE_AMP = Dev_Num_Data.Send_PRE_AMP = Datas[Indexs++];
                Dev_Num_Data.Is_48V = (Datas[Indexs++] == 0 ? false : true);
                Dev_Num_Data.Is_INS_Pre = (Datas[Indexs++] == 0 ? false : true);
                Dev_Num_Data.Is_INS_ON = (Datas[Indexs++] == 0 ? false : true);
                Dev_Num_Data.FBC_ON_OFF = (Datas[Indexs++] == 0 ? false : true);

                //保留
                ++Indexs;

                //名称
                byte[] N = new byte[8];
                // The name field is fixed at 8 bytes. Trim removes leading and trailing whitespace
                // after conversion, and the index then advances past the full 8 bytes whatever the
                // text length.
                Array.Copy(Datas, Indexs, N, 0, 8);
                Dev_Num_Data.Channel_Names = Byte_Str_Change.BytesToString(N, 8).Trim();
                Indexs += 8;

                //彩色
                Dev_Num_Data.Channel_Color_Num = Datas[Indexs++];

                //母线增益 8路 
                for (int i0 = 0; i0 < 8; i0++)
                {
                    // The condition is true for Appid 50, 93, 94, 114 and 127, so in this branch
                    // all eight bus-gain bytes are read. Each byte is offset by 16, so a byte of
                    // 16 becomes 0.
                    if (!(Current_Dev.Appid != 50 && Current_Dev.Appid != 93 && Current_Dev.Appid != 94 && Current_Dev.Appid != 114) || Current_Dev.Appid == 127)
                    {
                        Dev_Num_Data.Level_Bus_Gain_Num[i0] = (int)Datas[Indexs++] - 16;
                    }
                }
                //--满通滤波器
                for (int _i = 0; _i < 2; _i++)
                {
                    // Two filter slots of three bytes each: frequency index (2 bytes) and type
                    // index (1 byte). Gain is forced to 0, and the results fill Show_EQS slots 0
                    // and 1.
                    EQ_Ctrl_P.EQ_Parameter eQ_Parameter = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    eQ_Parameter.Gain = 0;
                    //Freq
                    int F = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                    eQ_Parameter.Set_Freq_By_Index(F);
                    eQ_Parameter.Set_T_By_Index((int)Datas[Indexs++]);
                    //写入数据
                    Dev_Num_Data.Show_EQS[_i] = eQ_Parameter;
                }

                //12路mix
                for (int _i = 0; _i < 8; _i++)
                {
                    // The final eight two-byte gains go to sends numbered 28 to 35; unmatched
                    // numbers still consume two bytes.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i + 20 + 8)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_Gain_Num = Dev_Num_Data.Level_DataContent[_ic].Send_Level_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 2;
                    }
                }
            }
            else
            {
                //数组转结构体
                int Indexs = 14;//数据
                // This layout decodes the same header fields as the 114/127 one up to the gate
                // byte. After that it places the side-chain filter inside the EQ block and lists
                // the mix sends in several separate groups.
                int Dev_Num = Datas[Indexs++];//设备通道编号
                Channel_Page_ViewModel Dev_Num_Data = null;
                Dev_Num_Data = Current_Dev.Get_Channel_Data_By_Dev_Num(Dev_Num);

                //phase
                Dev_Num_Data.Is_Phase = ((Datas[Indexs++] == 0) ? false : true);
                //增益
                Dev_Num_Data.Channel_Show_Gain_Num = Dev_Num_Data.Channel_Send_Gain_Num = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                //mute
                if (Current_Dev.TBOSC_Channel_Num == Dev_Num_Data.Channel_Local)
                {
                    // As in the other layout, the talkback channel's mute byte also sets
                    // Is_Talk_Back to the inverse of the mute.
                    Dev_Num_Data.Channel_Mute = ((Datas[Indexs++] == 0) ? false : true);
                    Current_Dev.Is_Talk_Back = (!Dev_Num_Data.Channel_Mute);
                }
                else
                {
                    Dev_Num_Data.Channel_Mute = ((Datas[Indexs++] == 0) ? false : true);
                }
                //delay
                Dev_Num_Data.Delay = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                // Low nibble is delay on/off. The high nibble is the talkback-oscillator assign
                // flag, written only for the channel ranges checked below.
                int DV = Datas[Indexs++];
                Dev_Num_Data.Is_Delay_ON = ((DV & 0xf) == 0 ? false : true);
                if (Current_Dev.Appid == 50)
                {
                    if (Dev_Num > 15 && Dev_Num < 32)
                        Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Dev_Num - 16] = ((DV >> 4) == 0 ? false : true);
                }
                else if ((Current_Dev.Appid == 93 || Current_Dev.Appid == 94 || Current_Dev.Appid == 114) || Current_Dev.Appid == 127)
                {
                    if (Dev_Num < 24)
                        Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[Dev_Num] = ((DV >> 4) == 0 ? false : true);
                }

                //GATE 阈值
                Dev_Num_Data.GATE_Show_Threshold = Dev_Num_Data.GATE_Send_Threshold = Datas[Indexs++];
                //GATE 缓冲
                Dev_Num_Data.GATE_Show_Release = Dev_Num_Data.GATE_Send_Release = Datas[Indexs++];
                //GATE 攻击
                Dev_Num_Data.GATE_Show_Attack = Dev_Num_Data.GATE_Send_Attack = Datas[Indexs++];
                // Gate switch in the low nibble, gate mode in the high nibble.
                int V = Datas[Indexs++];
                int VF = V & 0xf;
                int VS = V >> 4;
                Dev_Num_Data.Is_GATE_ON = (VF == 0 ? false : true);
                Dev_Num_Data.Gate_Mode_Select = VS;

                //EQ
                for (int _i = 0; _i < 8; _i++)
                {
                    // The EQ block is eight 4-byte slots (32 bytes). Slots 0 to 3 are parametric
                    // bands stored in Show_EQS slots 2 to 5.
                    if (_i < 4)
                    {
                        EQ_Ctrl_P.EQ_Parameter eQ_Parameter = EQ_Parameter_Dev.GetNewEQ_Parameter();
                        //Freq
                        int F = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                        eQ_Parameter.Set_Freq_By_Index(F);
                        //Q
                        int Q_Value = (int)Datas[Indexs++];
                        // Q bytes 0 and 1 choose filter type 1 or 2; higher bytes map to Q index
                        // Q_Value - 2.
                        if (Q_Value < 2)
                        {
                            eQ_Parameter.Filter_Type = Q_Value + 1;
                        }
                        else
                        {
                            eQ_Parameter.Set_Q_By_Index(Q_Value - 2);
                        }
                        //GAIN
                        eQ_Parameter.Set_Gain_By_Index((int)Datas[Indexs++]);
                        //写入数据
                        Dev_Num_Data.Show_EQS[_i + 2] = eQ_Parameter;
                    }
                    else if (_i == 4)
                    {
                        // Slot 4 holds the 8-byte side-chain block: frequency (2 bytes), Q, gain,
                        // type, gate depth and 2 skipped bytes. It therefore fills slots 4 and 5
                        // together.
                        Dev_Num_Data.COMP_Show_Side_Chain_Freq = ((int)Datas[Indexs++]) * 256 + (int)Datas[Indexs++];
                        Dev_Num_Data.COMP_Show_Side_Chain_Q = (int)Datas[Indexs++];
                        Dev_Num_Data.COMP_Show_Side_Chain_Gain = (int)Datas[Indexs++];
                        Dev_Num_Data.COMP_Show_Side_Chain_Type = (int)Datas[Indexs++];
                        //Gate_Depth
                        Dev_Num_Data.GATE_Depth = (int)(Datas[Indexs++]);
                        //保留
                        Indexs += 2;
                        // Setting _i to 5 and continuing makes the loop increment go straight to
                        // 6, so slot 5 is not read twice; the side-chain block already consumed
                        // its bytes.
                        _i = 5;
                        continue;
                    }
                    else
                    {
                        // Slots 6 and 7 are skipped as 4 bytes each, which keeps the block at 32
                        // bytes.
                        Indexs += 4;
                    }
                }
                // The EQ switch is followed by three bytes that are skipped.
                Dev_Num_Data.Is_EQ_ON = ((Datas[Indexs++] == 0) ? false : true);
                //保留
                Indexs += 2;
                ++Indexs;

                //COMP
                //阈值
                Dev_Num_Data.COMP_Show_Threshold = Dev_Num_Data.COMP_Send_Threshold = Datas[Indexs++];
                //起攻时间
                Dev_Num_Data.COMP_Show_Attack = Dev_Num_Data.COMP_Send_Attack = Datas[Indexs++];
                //释放
                Dev_Num_Data.COMP_Show_Release = Dev_Num_Data.COMP_Send_Release = Datas[Indexs++];
                //压缩比
                Dev_Num_Data.COMP_Show_Ratio = Dev_Num_Data.COMP_Send_Ratio = Datas[Indexs++];
                //补偿
                Dev_Num_Data.COMP_Show_Gain = Dev_Num_Data.COMP_Send_Gain = Datas[Indexs++];
                //侧链
                int Comp_Chain = Datas[Indexs++];
                // Side-chain source offset, same mapping as in the 114/127 layout. For example,
                // under Appid 50, channel 45 with raw byte 41 gives A = 40 and a stored source of
                // 1.
                int A = 0;
                if (Current_Dev.Appid == 50)
                {
                    if (Dev_Num > 15 && Dev_Num < 32)
                        A = 16;
                    if (Dev_Num > 31 && Dev_Num < 40)
                        A = 32;
                    if (Dev_Num > 39 && Dev_Num < 48)
                        A = 40;
                    if (Dev_Num > 47 && Dev_Num < 64)
                        A = 48;
                    if ((Dev_Num > 67 && Dev_Num < 76) || Dev_Num == Current_Dev.Main_Channel_Num)
                        A = 68;
                }
                else
                {
                    if (Dev_Num > 25 && Dev_Num < 41)
                        A = 26;
                }
                Comp_Chain -= A;
                Dev_Num_Data.COMP_Show_Side_Chain = Dev_Num_Data.COMP_Send_Side_Chain = Comp_Chain;
                // Compressor switch in the low nibble; COMP_Mode_Select is true only when the high
                // nibble is zero.
                int W = Datas[Indexs++];
                int WF = W & 0xf;
                int WS = W >> 4;
                Dev_Num_Data.Is_COMP_ON = (WF == 0 ? false : true);
                Dev_Num_Data.COMP_Mode_Select = (WS == 0);

                //pan
                Dev_Num_Data.Channel_Show_PAN_Num = Dev_Num_Data.Channel_Send_PAN_Num = Datas[Indexs++] - 16;
                //solo
                Dev_Num_Data.Channel_Solo = ((Datas[Indexs++] == 0) ? false : true);
                //母线增益 8路 PAN 
                ++Indexs;
                //是否选中主输出
                Dev_Num_Data.Is_MainAss = ((Datas[Indexs++] == 0) ? false : true);

                //20路mix
                for (int _i = 0; _i < 20; _i++)
                {
                    // Twenty two-byte send gains for send numbers 0 to 19, skipping two bytes for
                    // each number the channel lacks.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_Gain_Num = Dev_Num_Data.Level_DataContent[_ic].Send_Level_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 2;
                    }
                }
                //选中
                for (int _i = 0; _i < 20; _i++)
                {
                    // Twenty on/off bytes for sends 0 to 19, one byte each whether or not a
                    // matching entry exists.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_On = (Datas[Indexs++] == 0 ? false : true);
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 1;
                    }
                }
                //PRE/POST
                for (int _i = 0; _i < 20; _i++)
                {
                    // Twenty pre/post bytes for sends 0 to 19.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_POST = (Datas[Indexs++] == 0 ? false : true);
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        ++Indexs;
                    }
                }
                //GEQ RTA
                int Z = Datas[Indexs++];
                // The RTA and hold flags go to the GEQ page view model accessed through its type
                // rather than through this channel. Each channel packet overwrites them, so the
                // last channel decoded sets the final values.
                GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF = ((Z & 0xf) == 0 ? false : true);
                GEQ_Page_ViewModel.GEQPVM.Hold_ON_OFF = ((Z >> 4) == 0 ? false : true);
                //link PRE_AMP  48V  INS-Pre INS On FBC
                int Kx = Datas[Indexs++];
                // Only the low nibble is decoded, as the link flag.
                Dev_Num_Data.Is_Link = ((Kx & 0xf) == 0 ? false : true);
                Dev_Num_Data.PRE_AMP = Dev_Num_Data.Send_PRE_AMP = Datas[Indexs++];
                Dev_Num_Data.Is_48V = (Datas[Indexs++] == 0 ? false : true);
                Dev_Num_Data.Is_INS_Pre = (Datas[Indexs++] == 0 ? false : true);
                Dev_Num_Data.Is_INS_ON = (Datas[Indexs++] == 0 ? false : true);
                // A byte between the insert switch and FBC is skipped, as is the byte after FBC,
                // before the name.
                ++Indexs;
                Dev_Num_Data.FBC_ON_OFF = (Datas[Indexs++] == 0 ? false : true);
                ++Indexs;

                //名称
                byte[] N = new byte[8];
                // Fixed 8-byte name field, converted and trimmed; the index always advances by 8.
                Array.Copy(Datas, Indexs, N, 0, 8);
                Dev_Num_Data.Channel_Names = Byte_Str_Change.BytesToString(N, 8).Trim();
                Indexs += 8;

                //彩色
                Dev_Num_Data.Channel_Color_Num = Datas[Indexs++];

                //母线增益 8路 
                for (int i0 = 0; i0 < 8; i0++)
                {
                    // In this layout the eight bus-gain bytes are consumed only for Appid 50, 93
                    // and 94. For other Appids the index does not move, so the filter block starts
                    // where the bus gains would have been.
                    if (!(Current_Dev.Appid != 50 && Current_Dev.Appid != 93 && Current_Dev.Appid != 94 && Current_Dev.Appid != 114) || Current_Dev.Appid == 127)
                    {
                        Dev_Num_Data.Level_Bus_Gain_Num[i0] = (int)Datas[Indexs++] - 16;
                    }
                }
                //--满通滤波器
                for (int _i = 0; _i < 2; _i++)
                {
                    // Two three-byte filter slots (frequency index, type index) with gain fixed at
                    // 0, stored in Show_EQS slots 0 and 1.
                    EQ_Ctrl_P.EQ_Parameter eQ_Parameter = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    eQ_Parameter.Gain = 0;
                    //Freq
                    int F = (int)Datas[Indexs++] * 256 + (int)Datas[Indexs++];
                    eQ_Parameter.Set_Freq_By_Index(F);
                    eQ_Parameter.Set_T_By_Index((int)Datas[Indexs++]);
                    //写入数据
                    Dev_Num_Data.Show_EQS[_i] = eQ_Parameter;
                }
                //16路mix
                for (int _i = 0; _i < 8; _i++)
                {
                    // Eight two-byte gains for sends numbered 20 to 27; unmatched numbers still
                    // consume two bytes.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i + 20)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_Gain_Num = Dev_Num_Data.Level_DataContent[_ic].Send_Level_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 2;
                    }
                }
                //开关
                for (int _i = 0; _i < 8; _i++)
                {
                    // Each of these eight bytes always advances the index and switches two sends:
                    // the low nibble sets send 20+_i and the high nibble sets send 28+_i. For
                    // example, _i = 2 with byte 0x01 turns send 22 on and send 30 off.
                    int _Tl = Datas[Indexs++];
                    int Up_Num = _i + 20;
                    int Down_Num = _i + 20 + 8;
                    bool WUp = ((_Tl & 0xf) == 0 ? false : true);//上
                    bool WDown = ((_Tl >> 4) == 0 ? false : true);//下
                    // There is no break here, so every entry whose Num matches receives the flag.
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == Up_Num)
                        {
                            Dev_Num_Data.Level_DataContent[_ic].Level_On = WUp;
                        }
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == Down_Num)
                        {
                            Dev_Num_Data.Level_DataContent[_ic].Level_On = WDown;
                        }
                    }
                }
                //PRE/POST
                for (int _i = 0; _i < 8; _i++)
                {
                    // Eight pre/post bytes, for sends 20 to 27 only.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i + 20)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_POST = (Datas[Indexs++] == 0 ? false : true);
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        ++Indexs;
                    }
                }
                //12路mix
                for (int _i = 0; _i < 8; _i++)
                {
                    // Eight two-byte gains for sends numbered 28 to 35.
                    bool markExisted = false;
                    for (int _ic = 0; _ic < Dev_Num_Data.Level_DataContent.Count; _ic++)
                    {
                        if (Dev_Num_Data.Level_DataContent[_ic].Num == _i + 20 + 8)
                        {
                            markExisted = true;
                            Dev_Num_Data.Level_DataContent[_ic].Level_Gain_Num = Dev_Num_Data.Level_DataContent[_ic].Send_Level_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                            break;
                        }
                    }
                    if (!markExisted)
                    {
                        Indexs += 2;
                    }
                }
            }
        }

        /// <summary>
        /// 通道参数接受
        /// </summary>
        /// <param name="DatasS"></param>
        /// <param name="Data_Num"></param>
        private void Channel_Release_First_Path(byte[][] DatasS, ref int Data_Num)
        {
            // One packet is taken per channel. For Appid 114 and 127 the last two entries of
            // Channel_DataS get no packet, so only Length - 2 packets are consumed.
            int Channel_Num = Current_Dev.Channel_DataS.Length;
            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127) Channel_Num -= 2;
            for (int _i = 0; _i < Channel_Num; _i++)
            {
                // The post-increment advances the caller's cursor, so the next release method
                // starts at the first packet after the channels.
                byte[] Datas = DatasS[Data_Num++];
                Single_Channel_Release(Datas);
            }
        }

        /// <summary>
        /// 效果器参数接受
        /// </summary>
        /// <param name="DatasS"></param>
        /// <param name="Data_Num"></param>
        private void Effect_Release(byte[][] DatasS, ref int Data_Num)
        {
            // Four effect units, or two for Appid 93, 94, 114 and 127, with one packet per unit.
            int Channel_Num = 4;
            if ((Current_Dev.Appid == 93 || Current_Dev.Appid == 94 || Current_Dev.Appid == 114) || Current_Dev.Appid == 127) Channel_Num = 2;
            for (int _i = 0; _i < Channel_Num; _i++)
            {
                int Indexs = 14;//数据
                byte[] Datas = DatasS[Data_Num++];
                // The effect-select byte is one-based on the wire, so byte 1 selects effect 0.
                Current_Dev.Effect_Selects[_i] = Datas[Indexs++] - 1;

                // A fixed 12 by 12 grid of 144 bytes follows. Only cells whose column is below
                // Const_P.Effect_Items_Type[row].Length are stored, each minus the matching
                // Const_P.Effect_D offset; the remaining cells are skipped so the grid size stays
                // constant.
                for (int _ic = 0; _ic < 12; _ic++)
                {
                    for (int _ich = 0; _ich < 12; _ich++)
                    {
                        if (_ich < Const_P.Effect_Items_Type[_ic].Length)
                        {
                            Current_Dev.Effect_Channel_Classes[_i].ECC[_ic][_ich].Select_Num = (int)Datas[Indexs++] - Const_P.Effect_D[_ic][_ich];
                        }
                        else
                        {
                            ++Indexs;
                        }
                    }
                }
                // The final byte after the grid switches the effect unit on or off.
                Current_Dev.Effect_Channel_Classes[_i].Is_ON = (Datas[Indexs++] == 0 ? false : true);
            }
        }

        /// <summary>
        /// GEQ参数接受
        /// </summary>
        /// <param name="DatasS"></param>
        /// <param name="Data_Num"></param>
        private void GEQ_Release(byte[][] DatasS, ref int Data_Num)
        {
            // A single packet carries all graphic EQs: eight, or four for Appid 114 and 127.
            int Channel_Num = 8;
            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127) Channel_Num = 4;
            byte[] Datas = DatasS[Data_Num++];
            int Indexs = 14;
            // Each EQ block is 33 bytes: 31 band gains stored as raw bytes, one skipped byte and
            // the on/off byte. For example, EQ 1 starts at offset 14 + 33 = 47.
            for (int _i = 0; _i < Channel_Num; _i++)
            {
                for (int _ic = 0; _ic < 31; _ic++)
                {
                    Current_Dev.GPVMs[_i].Gain_Num[_ic] = (int)Datas[Indexs++];
                }

                ++Indexs;

                Current_Dev.GPVMs[_i].GEQ_ON = (Datas[Indexs++] == 0 ? false : true);
            }
        }

        /// <summary>
        /// Mute组参数接收
        /// </summary>
        /// <param name="DatasS"></param>
        /// <param name="Data_Num"></param>
        private void MuteGroup_Release(byte[][] DatasS, ref int Data_Num)
        {
            // Channel_Num here is the count of packed flag bytes per group: 40, or 20 for Appid
            // 114 and 127.
            int Channel_Num = 40;
            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127) Channel_Num = 20;
            byte[] Datas = DatasS[Data_Num++];
            int Indexs = 14;

            // Eight groups share one packet. Each group is an active byte, an 8-byte name and the
            // flag bytes, so a group takes 49 bytes, or 29 bytes for Appid 114 and 127.
            for (int _i = 0; _i < 8; _i++)
            {
                Current_Dev.Mute_Group_Classes[_i].Active = (Datas[Indexs++] == 0 ? false : true);
                byte[] N = new byte[8];
                Array.Copy(Datas, Indexs, N, 0, 8);
                Current_Dev.Mute_Group_Classes[_i].Channel_Names = Byte_Str_Change.BytesToString(N, 8).Trim();
                Indexs += 8;
                int A = 0;
                for (int _ic = 0; _ic < Channel_Num; _ic++)
                {
                    // Each byte packs two channel flags, low nibble first, so flag byte k feeds
                    // entries 2k and 2k+1.
                    int AB = Datas[Indexs++];
                    bool Ab = ((AB & 0xf) == 0 ? false : true);
                    bool B = ((AB >> 4) == 0 ? false : true);
                    // A only advances while it is inside Mute_Group_Data, so flags beyond the
                    // list's Count are dropped. The byte is still consumed, so the next group's
                    // offset is unaffected.
                    if (A <= Current_Dev.Mute_Group_Classes[_i].Mute_Group_Data.Count - 1)Current_Dev.Mute_Group_Classes[_i].Mute_Group_Data[A++] = Ab;
                    if (A <= Current_Dev.Mute_Group_Classes[_i].Mute_Group_Data.Count - 1)Current_Dev.Mute_Group_Classes[_i].Mute_Group_Data[A++] = B;
                }
            }
        }

        /// <summary>
        /// DCA组参数接收
        /// </summary>
        /// <param name="DatasS"></param>
        /// <param name="Data_Num"></param>
        private void DCAGroup_Release(byte[][] DatasS, ref int Data_Num)
        {
            // Channel_Num here is subtracted from Channel_DataS.Length to get the number of
            // membership flags decoded per DCA: the total minus 2, or minus 4 for Appid 114 and
            // 127.
            int Channel_Num = 2;
            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127) Channel_Num = 4;
            int Indexs = 14;
            byte[] Datas = DatasS[Data_Num++];

            if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127)
            {
                // Eight DCAs in blocks of 33 bytes each: 8-byte name, 20 bytes of packed
                // membership flags, then colour, 2-byte gain, mute and solo.
                for (int _i = 0; _i < 8; _i++)
                {
                    byte[] N = new byte[8];
                    Array.Copy(Datas, Indexs, N, 0, 8);
                    Current_Dev.DCA_Classes[_i].Channel_Names = Byte_Str_Change.BytesToString(N, 8).Trim();
                    Indexs += 8;
                    for (int _ic = 0; _ic < Current_Dev.Channel_DataS.Length - Channel_Num; _ic++)
                    {
                        // Flags are read at Indexs + _ic/2 without advancing Indexs. An even _ic
                        // takes the low nibble and an odd _ic takes the high nibble, so flags 4
                        // and 5 come from the third flag byte.
                        int A = Datas[(int)Math.Floor(_ic / 2.0) + Indexs];
                        if (_ic % 2.0 > 0)
                        {
                            Current_Dev.DCA_Classes[_i].DCA_Group_Data[_ic] = (A >> 4) == 0 ? false : true;
                        }
                        else
                        {
                            Current_Dev.DCA_Classes[_i].DCA_Group_Data[_ic] = (A & 0xf) == 0 ? false : true;
                        }
                    }


                    // The index jumps to an absolute offset past the flag area instead of counting
                    // flags. For DCA 0, 42 = 14 + 8 + 20; for DCA 1, 75 = 47 + 8 + 20, where 47 is
                    // the start of that block.
                    Indexs = _i * 33 + 42;
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Color_Num = Datas[Indexs++];
                    // The DCA fader gain is a big-endian pair copied to both the show and send
                    // values.
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Show_Gain_Num = Current_Dev.DCA_Channel_DataS[_i].Channel_Send_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Mute = (Datas[Indexs++] == 0 ? false : true);
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Solo = (Datas[Indexs++] == 0 ? false : true);
                }
            }
            else
            {
                // Sixteen DCAs in blocks of 53 bytes each, with a 40-byte flag area holding up to
                // 80 packed flags.
                for (int _i = 0; _i < 16; _i++)
                {
                    byte[] N = new byte[8];
                    Array.Copy(Datas, Indexs, N, 0, 8);
                    Current_Dev.DCA_Classes[_i].Channel_Names = Byte_Str_Change.BytesToString(N, 8).Trim();
                    Indexs += 8;
                    for (int _ic = 0; _ic < Current_Dev.Channel_DataS.Length - Channel_Num; _ic++)
                    {
                        // Same nibble packing as the other layout: byte Indexs + _ic/2, low nibble
                        // for even _ic and high nibble for odd _ic.
                        int A = Datas[(int)Math.Floor(_ic / 2.0) + Indexs];
                        if (_ic % 2.0 > 0)
                        {
                            Current_Dev.DCA_Classes[_i].DCA_Group_Data[_ic] = (A >> 4) == 0 ? false : true;
                        }
                        else
                        {
                            Current_Dev.DCA_Classes[_i].DCA_Group_Data[_ic] = (A & 0xf) == 0 ? false : true;
                        }
                    }


                    // The index jumps past the fixed 40-byte flag area. For DCA 0 the fader fields
                    // start at 62 = 14 + 8 + 40, and each later DCA starts 53 bytes further.
                    Indexs = _i * 53 + 62;
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Color_Num = Datas[Indexs++];
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Show_Gain_Num = Current_Dev.DCA_Channel_DataS[_i].Channel_Send_Gain_Num = Datas[Indexs++] * 256 + Datas[Indexs++];
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Mute = (Datas[Indexs++] == 0 ? false : true);
                    Current_Dev.DCA_Channel_DataS[_i].Channel_Solo = (Datas[Indexs++] == 0 ? false : true);
                }
            }
        }
        #endregion

    }
}
