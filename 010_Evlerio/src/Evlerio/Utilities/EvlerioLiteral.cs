using System;
using System.Collections;
using System.IO;
using Evlerio.SystemApi;

namespace Evlerio.Utilities
{
    /// <summary>
    /// Summary description for Literal.
    /// Literal loads the literals for GUI program.
    /// The Literals are stored in this class's arrays, one string per language for each literal.
    /// The EvlerioLiteralID enum in order allows the literal ID's to be accessed.
    /// This class utilizes a Singleton pattern gain global access to the literal buffer
    /// </summary>
    public class EvlerioLiteral
    {
        /// <summary>
        /// This name is appended directly after the application name when LiteralInit builds the
        /// path, so it becomes the tail of the log file's name.
        /// </summary>
        private const string _file_name = "NewLiteral.txt";
        /// <summary>
        /// The singleton is created lazily by Instance. All data and methods here are static, so
        /// the instance carries no state of its own.
        /// </summary>
        private static EvlerioLiteral _this_instance = null;
        /// <summary>
        /// This count must match the length of _languageString and the width of every row in
        /// _literal_each_language. SetLanguage only searches this many entries.
        /// </summary>
        private const int _language_paramater_count = 3;
        /// <summary>
        /// This holds the selected column, where 0 is English, 1 Japanese and 2 Chinese, matching
        /// the order of _languageString. It stays at 0 until SetLanguage is called.
        /// </summary>
        private static int _literal_buffer = 0;
        /// <summary>
        /// This is the highest valid literal ID, not the row count. The table holds rows 0 through
        /// 327, which is 328 entries, so adding a row means raising this value by one.
        /// </summary>
        private const int _lateral_count_defined = 327;
        /// <summary>
        /// Numbering for logged strings continues after the built-in table. The first new string is
        /// written as "[328", the next as "[329", and so on.
        /// </summary>
        private static int _unique_writings = _lateral_count_defined;
        /// <summary>
        /// This remembers which unknown strings have already been logged in this run. Keys are
        /// compared exactly, so "Apply" and "apply " count as two different entries.
        /// </summary>
        private static Hashtable _version_list = new Hashtable();
        /// <summary>
        /// The writer stays null until LiteralInit succeeds, and is null again after
        /// LiteralCleanUp. While it is null, GetString(string) logs nothing.
        /// </summary>
        private static FileStream writer;

        /// <summary>
        /// The entries are matched exactly by SetLanguage, and their order fixes the column index
        /// of each language.
        /// </summary>
        public static string[] _languageString = { "English", "Japanese", "Chinese" };


        //the array of EvlerioLanguage strings that hold all three types
        private static string[][] _literal_each_language = {
                                                               //hint: look at the EvlerioLiteralID for item number
                                                               new string[3]{"Ignition Channel 1","日 1 ","点火通道 1"},  //0
                                                               new string[3]{"Ignition Channel 2","日 2 ","点火通道 2"},  //1
                                                               new string[3]{"Ignition Channel 3","日 3 ","点火通道 3"},  //2
                                                               new string[3]{"Channel Strip","渠道条 ","通道条状"},  //3
                                                               new string[3]{"Input Channel","输入通道","输入通道"},  //4
                                                               new string[3]{"Output Channel","输出通道","输出通道"},  //5
                                                               new string[3]{"Communications","通信","通信"},  //6
                                                               new string[3]{"Settings","线圈","综合"},  //7
                                                               new string[3]{"System","所述",".所述"},  //8
                                                               new string[3]{"HiQnet Settings","HiQnet 设置","HiQnet 设置"},  //9
                                                               new string[3]{"System Settings","系统设置","系统设置"},  //10
                                                               new string[3]{"Input Mixer","混音器","混音器"},  //11
                                                               new string[3]{"Please use this editor to access Device Manager functionality. \r\nYou may add any number of outputs to your configured system. If, however, you wish to add more \r\nthan four outputs to a Xi8 device, external output cards will be required.\r\n\r\nYou may also add EchoCAN to your system to enable Echo Cancellation.","请用此编辑器访问设备管理器功能。\r\n可以添加任意数量的输出到您配置的系统。 但是，如果您希望添加更多的 \r\n四产出到 Xi8设备，外部输出卡将需要。\r\n\r\n您还可以添加到您的系统中，以启用回声消除 EchoCAN。","请使用此编辑器访问设备管理器功能。\r\n可以添加任意数量的输出到您配置的系统。 但是，如果您希望添加更多的 \r\n四产出到 Xi8设备，外部输出卡将需要。\r\n\r\n您还可以添加到您的系统中，以启用回声消除 EchoCAN。"},  //12
                                                               new string[3]{"Input Processing","输入处理","输入处理"},  //13
                                                               new string[3]{"Chanel Settings","處理設置","综合设置"},  //14
                                                               new string[3]{"Stage Settings","级设置","级设置"},  //15
                                                               new string[3]{"Create Device","创建设备","创建设备"},  //16
                                                               new string[3]{"Create Device Clone","创建设备克隆","创建设备克隆"},  //17
                                                               new string[3]{"Reset All","全部重设","全部重设"},  //18
                                                               new string[3]{"Add new device","添加新设备","添加新设备"},  //19
                                                               new string[3]{"Reset All","全部重设","全部重设"},  //20
                                                               new string[3]{"Hardware Usage ","硬件使用情况","硬件使用情况"},  //21
                                                               new string[3]{"System Status Light","系统状态灯","系统状态灯"},  //22
                                                               new string[3]{"Add/Delete Device","添加/删除设备","添加/删除设备",},  //23
                                                               new string[3]{"ADR Source Route","ADR 源路由","ADR 源路由"},  //24
                                                               new string[3]{"RTP Sink (Dante)","RTP 水槽(神但是)","RTP 水槽(神但是)"},  //25
                                                               new string[3]{"RTP Source(Dante)","RTP 源(神但是)","RTP 源(神但是)"},  //26
                                                               new string[3]{"HiQNet Network Settings","HiQNet 网络设置","HiQNet 网络设置"},  //27
                                                               new string[3]{"Dante Settings(Primary Network)","但是设置(主网络)","但是设置(主网络)"},  //28
                                                               new string[3]{"Gain Reduction","ADR 源路由","ADR 源路由"},  //29
                                                               new string[3]{"Dante Settings(Secondary Network)","但是设置(辅助网络)","但是设置(辅助网络)"},  //30
                                                               new string[3]{"Phase Correction","相位校正","相位校正"},  //31
                                                               new string[3]{"Parametric EQ (3)","参数均衡器(3)","参数均衡器(3)"},  //32
                                                               new string[3]{"Fade Detect","淡入侦测","淡入侦测"},  //33
                                                               new string[3]{"Bargraph Search","走向搜寻","走向搜寻"},  //34
                                                               new string[3]{"ADR Source Route","ADR 源路由","ADR 源路由"},  //35
                                                               new string[3]{"Delay Time","延迟时间","延迟时间"},  //36
                                                               new string[3]{"Front Panel","前面板","前面板"},  //37
                                                               new string[3]{"File Storage Options","文件存储选项","文件存储选项"},  //38
                                                               new string[3]{"Load/Save All Settings","加载/保存所有设置","加载/保存所有设置"},  //39
                                                               new string[3]{"XML Settings File Path","XML 设置文件路径","XML 设置文件路径"},  //40
                                                               new string[3]{"Auto Load Type","自动加载类型","自动负荷类型"},  //41
                                                               new string[3]{"Load/Save Preset","负载/保存预设","负载/保存预设"},  //42
                                                               new string[3]{"Channel Tag Name","频道代号名称","彩车名称"},  //43
                                                               new string[3]{"Device Tag Name","设备代码名称","设备代码名称"},  //44
                                                               new string[3]{"Load/Save All Settings","加载/保存所有设置","加载/保存所有设置"},  //45
                                                               new string[3]{"Apply","申请","申请"},  //46
                                                               new string[3]{"New","新","新"},  //47
                                                               new string[3]{"New","新","新"},  //48
                                                               new string[3]{"Connected Devices:","连接设备:","连接设备:"},  //49
                                                               new string[3]{"This will clear your current configuration. Are you sure you want to continue?","这将清除您当前的配置,你确定要继续吗","这将清除您当前的配置,你确定要继续吗"},  //50
                                                               new string[3]{"INPUT [In]","[在] 输入","[在] 输入"},  //51
                                                               new string[3]{"System Settings Error - Smaller Clone Device found.","System Settings Error - Smaller Clone Device found.","System Settings Error - Smaller Clone Device found."},  //52
                                                               new string[3]{"System Channels(","系统频 (","系统频 ("},  //53
                                                               new string[3]{"External Processing","外部处理","外部处理"},  //54
                                                               new string[3]{"ADR Destination Label","ADR 目标标签","ADR 目标标签"},  //55
                                                               new string[3]{"Save Preset","保存预设","保存预设"},  //56
                                                               new string[3]{"Load Preset","负载预设","负载预设"},  //57
                                                               new string[3]{"Gate Name and Label","门名称和标签","门名称和标签"},  //58
                                                               new string[3]{"Overwrite Selected Device?","覆盖所选设备？","覆盖所选设备？"},  //59
                                                               new string[3]{"Compressor Name and Label","压缩机的名字和标签","压缩机的名字和标签"},  //60
                                                               new string[3]{"Compressor Name and Label","压缩机的名字和标签","压缩机的名字和标签"},  //61
                                                               new string[3]{"Compressor Name and Label","压缩机的名字和标签","压缩机的名字和标签"},  //62
                                                               new string[3]{"Compressor Name and Label","压缩机的名字和标签","压缩机的名字和标签"},  //63
                                                               new string[3]{"Please Select a Device from the Connected Devices list or\r\nRefer to Documentation Upon Adding New Devices","请在已连接的设备列表或选择设备 \r\n参阅文档关于添加新设备的那一刻","请在已连接的设备列表或选择设备 \r\n参阅文档关于添加新设备的那一刻"},  //64
                                                               new string[3]{"Multifunction Name and Label","添加新设备","添加新设备"},  //65
                                                               new string[3]{"Delay Time","延迟时间","延迟时间"},  //66
                                                               new string[3]{"stage Name and Label","前面板","前面板"},  //67
                                                               new string[3]{"File Storage Options","HiQnet 地址","海奈地址"},  //68
                                                               new string[3]{"Name:[","名字:[","名字:["},  //69
                                                               new string[3]{"IndividualNameSettings","个人名称设Individual Name Settings置","個人名稱設Individual Name Settings置"},  //70
                                                               new string[3]{"Serial Number:","序列号:","序列号:"},  //71
                                                               new string[3]{"Capabilities:","功能:","功能:"},  //72
                                                               new string[3]{"EchoCAN Name and Label","EchoCAN 姓名和标签","EchoCAN 姓名和标签"},  //73
                                                               new string[3]{"Load/Save a particular Preset (.185)","加载/保存特定的预置 (.185)","加载/保存特定的预置 (.185)"},  //74
                                                               new string[3]{"Create 16 Channel 'Clone' Device","创建创建 16 通道‘克隆’ 设备 16 通道‘克隆’ 设备","创建创建 16 通道‘克隆’ 设备 16 通道‘克隆’ 设备"},  //75
                                                               new string[3]{"Resets All Devices to Default Configuration","将所有设备重设为默认配置","将所有设备重设为默认配置"},  //76
                                                               new string[3]{"Dynamics 0","动力学 0","动力学 0"},  //77
                                                               new string[3]{"Dynamics 2","动力学 2","动力学 2"},  //78
                                                               new string[3]{"Applies all settings entered for the selected \r\nsettings pane/preset/channel","应用为所选 \r\n设置窗格/预置/通道输入的所有设置","应用为所选 \r\n设置窗格/预置/通道输入的所有设置"},  //79
                                                               new string[3]{"and HQ2xmodel file (.h2m)","和 HQ2xmodel 文件(.h2m)","和 HQ2xmodel 文件(.h2m)"},  //80
                                                               new string[3]{"and XML settings file","和 XML 设置文件","和 XML 设置文件"},  //81
                                                               new string[3]{"Delete Selected Device?","删除所选设备","删除所选设备"},  //82
                                                               new string[3]{"Dynamics","动力学","动力学"},  //83
                                                               new string[3]{"Clicking Cancel will ignore your selected device and determine the number of channels present\r\n and create a device based off of the size found on the XC(s) Ports.","单击取消将会忽略您选择的设备并确定存在的通道数 \r\n 并创建基于在 XC Ports 发现的大小 (），","单击取消将会忽略您选择的设备并确定存在的通道数 \r\n 并创建基于在 XC 端口发现的大小 (XCs），"},  //84
                                                               new string[3]{"HiQnet Address Error","HiQnet 地址错误","海奈物业地址错误"},  //85
                                                               new string[3]{"created Succesfully. Please Open\r\nthe Device Manager and Reset All Devices before closing.","创建成功。请打开设备管理\r\n器并重设所有设备在关闭前","创建成功。请打开设备管理\r\n器并重设所有设备在关闭前"},  //86
                                                               new string[3]{"* Note:\r\nDo NOT re - start the application before \r\nPressing 'Reset to Defaults'. We \r\nrecommend resetting the entire system \r\nwhen adding or removing devices.","* 注意: 不要重新启动应用程序之前的 \r\n按“重设为默认值”。我们建议重置整个系统 \r\n添加或移除设备时.","* 注意: 不要重新启动应用程序之前的 \r\n按“重设为默认值”。我们建议重置整个系统 \r\n添加或移除设备时."},  //87
                                                               new string[3]{"Value should be between 0.2~12.0","价值应该介于 0.2 ~ 12.0","价值应该介于 0.2 ~ 12.0"},  //88
                                                               new string[3]{"This device doesn't appear to have the \r\nappropriate number of outputs for the en- masse gain controls to function !\r\n\r\nEnsure appropriate output cards\r\nare installed and the device is 'managed'\r\nby the Evlerio Device Manager.","此设备似乎没有 \r\n合适的 en- 批量的增益控制,以便功能!\r\n\r\n请确保已安装适当的输出卡 \r\n ，已安装，设备是“管理的\r\n通过 Evlerio 设备管理器.","此设备似乎没有 \r\n合适的 en- 批量的增益控制,以便功能!\r\n\r\n请确保已安装适当的输出卡 \r\n ，已安装，设备是“管理的\r\n通过 Evlerio 设备管理器."},  //89
                                                               new string[3]{"Ch.tag shouldn't have commas[,]","线圈.标记不应该有逗号[，]","综合.标记不应该有逗号[，]"},  //90
                                                               new string[3]{"is missing from your current system configuration.\r\n\r\nDevice Tag [","是从您当前的系统配置缺失.\r\n\r\n设备标记 [","是从您当前的系统配置缺失.\r\n\r\n设置.标记 ["},  //91
                                                               new string[3]{"Ch.tag length shouldn't exceed 8 characters","线圈.标签长度不应该超过 8 个字符","综合.标签长度不应该超过 8 个字符"},  //92
                                                               new string[3]{"Successful - File exported","优秀导出的文件","优秀导出的文件"},  //93
                                                               new string[3]{"Fail - HiQnet wasn't cancelled successfully","失败 - Hiqnet 是不成功取消","失败 - Hiqnet 是不成功取消"},  //94
                                                               new string[3]{"% and more %","% 和多 %","% 和多 %"},  //95
                                                               new string[3]{"When prompted 'OK' to prompt the user to perform the File->New Configuration Action.","在提示“OK”提示用户执行操作 文件->新配置.","在提示“OK”提示用户执行操作 文件->新配置."},  //96
                                                               new string[3]{"Single Click to open Device Manager sheet Double-Click to close","在提示“OK”提示用户执行操作 文件->新配置.","在提示“OK”提示用户执行操作 文件->新配置."},  //97
                                                               new string[3]{"Please import Xc Ports that are compatible with EchoCan (Recommend EX-ODANTE ","请导入与EchoCan兼容的Xc端口 (推荐EX-ODANTE ","请导入与EchoCan兼容的Xc端口 (推荐EX-ODANTE "},  //98
                                                               new string[3]{"System Virtual Echo","系统虚拟的回声","系统虚拟的回声"},  //99
                                                               new string[3]{"System Virtual Echo","系统虚拟的回声","系统虚拟的回声"},  //100
                                                               new string[3]{"Compressor","压缩机","压缩机"},  //101
                                                               new string[3]{"Compressor","压缩机","压缩机"},  //102
                                                               new string[3]{"Expander Gate","扩展器门","扩展器门"},  //103
                                                               new string[3]{"Delay (msec)","延迟 (毫秒)","延迟 (毫秒)"},  //104
                                                               new string[3]{"Adaptively\r\nDetect\r\nTime (sec)\r\n0.2~12.0s","自适应地 \r\n检测\r\n时间 (秒)\r\n0.2~12.0s","自适应地 \r\n检测\r\n时间 (秒)\r\n0.2~12.0s"},  //105
                                                               new string[3]{"Gate Flow","闸门流量","闸门流量"},  //106
                                                               new string[3]{"Compressor Flow","压缩机流量","压缩机流量"},  //107
                                                               new string[3]{"Multifunction Flow","多功能流动","多功能流动"},  //108
                                                               new string[3]{"External Processing Flow","外部处理流程","外部处理流程"},  //109
                                                               new string[3]{"External Processing InsertPoint","外部处理插入点","外部处理插入点"},  //110
                                                               new string[3]{"Operational time under normal operating conditions","正常运行条件下的运行时间","正常运行条件下的运行时间"},  //111
                                                               new string[3]{"Hold (msec)","保持 (毫秒)","保持 (毫秒)"},  //112
                                                               new string[3]{"Hold","保持","保持"},  //113
                                                               new string[3]{"Release","释放","释放"},  //114
                                                               new string[3]{"Auto","自动","自动"},  //115
                                                               new string[3]{"EchoCAN mode","EchoCAN 模式","EchoCAN 模式"},  //116
                                                               new string[3]{"When manual save is enabled, settings aren't saved on (or after) the time specified:","时手动保存后启用，没有保存在 (或指定的时间之后) ","时手动保存后启用，没有保存在 (或指定的时间之后) "},  //117
                                                               new string[3]{"XML DEVICE SETTINGS FILE PATH","XML 设备设置文件路径","XML 设置设备设置文件路径"},  //118
                                                               new string[3]{"If not set application will load ","如果未设置应用程序将加载 ","如果未设置应用程序将加载 "},  //119
                                                               new string[3]{"Overwrite: XML TYPE","覆盖: XML 类型","覆盖: XML 类型"},  //120
                                                               new string[3]{"Allow XML and","允许 XML 和","允许 XML 和"},  //121
                                                               new string[3]{"binary presets (.185)","二进制预设 (.185)","二进制预设 (.185)"},  //122
                                                               new string[3]{"to be loaded at dday time","在达格时间中装入","在达格时间中装入"},  //123
                                                               new string[3]{"STORE DEVICE SETTINGS ON EXIT","商店设备设置上退出","商店设备设置上退出"},  //124
                                                               new string[3]{"Auto save","自动保存","自动保存"},  //125
                                                               new string[3]{"Settings are saved when the application exits","时手动保存后启用，没有保存在上提到的时间 (或之后","时手动保存后启用，没有保存在上提到的时间 (或之后"},  //126
                                                               new string[3]{"No file selected","没有选择任何文件","没有选择任何文件"},  //127
                                                               new string[3]{"Multifunction FADE","多功能淡出","多功能淡出"},  //128
                                                               new string[3]{"R Source","源 r","源 r"},  //129
                                                               new string[3]{"Source A/D","源 A 与/D","源 A 与/D"},  //130
                                                               new string[3]{"L","左","左"},  //131
                                                               new string[3]{"R","右","右"},  //132
                                                               new string[3]{"Press the / Release / Auto to direct on adding sources to channels.","按 / 发布 / 自动直接添加源到频道.","按 / 发布 / 自动直接添加源到频道."},  //133
                                                               new string[3]{"When there is a shortfall in Primary inputs from a Retrieving Source (in previously saved settings)\r\nConnect to Secondary Inputs instead if enabled.","当从检索源 (在以前保存的设置中时有一个缺口 Primary 输入 \r\n连接到辅助的输入而不是，如果启用.","当从检索源 (在以前保存的设置中时有一个缺口 Primary 输入 \r\n连接到辅助的输入而不是，如果启用."},  //134
                                                               new string[3]{"Primary","初级","主要"},  //135
                                                               new string[3]{"Secondary","中学","中学"},  //136
                                                               new string[3]{"Preset Navigation","预设导航","预设导航"},  //137
                                                               new string[3]{"VIZFLO2 Previous Preset Up/Down Next Preset Arrow Keys","VIZFLO2 上一个预设上/下键预置下一个箭头","VIZFLO2 上一个预设上/下键预置下一个箭头"},  //138
                                                               new string[3]{"When In Range","当范围内","当范围内"},  //139
                                                               new string[3]{"Range","范围","范围"},  //140
                                                               new string[3]{"Detect Time (sec)","检测时间 (秒)","检测时间 (秒)"},  //141
                                                               new string[3]{"Target Time (msec)","目标时间 (毫秒)","目标时间 (毫秒)"},  //142
                                                               new string[3]{"Enable True Peak","启用真峰","启用真峰"},  //143
                                                               new string[3]{"Meter ratio (_ : 1)","米比值 (_ :: 1)","米比值 (_ :: 1)"},  //144
                                                               new string[3]{"Hardware Gain (dB)","硬件增益 (dB)","硬件增益 (dB)"},  //145
                                                               new string[3]{"Detect Level (dB)","检测级别 (dB)","检测级别 (dB)"},  //146
                                                               new string[3]{"Peak Level (dB)","峰值级别 (dB)","峰值级别 (dB)"},  //147
                                                               new string[3]{"Bargraph","BARGRAPH","最高离散点"},  //148
                                                               new string[3]{"Response Threshold (dB)","响应阈值 (dB)","响应阈值 (dB)"},  //149
                                                               new string[3]{"Response Time (sec)","响应时间 (秒)","响应时间 (秒)"},  //150
                                                               new string[3]{"Threshold (dB)","阈值 (dB)","阈值 (dB)"},  //151
                                                               new string[3]{"Sensitivity (dB)","灵敏度 (dB)","灵敏度 (dB)"},  //152
                                                               new string[3]{"Resolve (dB)","解决 (dB)","解决 (dB)"},  //153
                                                               new string[3]{"Delay Time (msec)","延迟时间 (毫秒)","延迟时间 (毫秒)"},  //154
                                                               new string[3]{"Range (m)","范围 (米)","范围 (米)"},  //155
                                                               new string[3]{"Range (ft)","(ft)","(ft)"},  //156
                                                               new string[3]{"Gate Group","门组","门组"},  //157
                                                               new string[3]{"ATTACK [dB/ms]","攻击 [dB/ms]","攻击 [dB/ms]"},  //158
                                                               new string[3]{"Threshold (dB)","阈值 (dB)","阈值 (dB)"},  //159
                                                               new string[3]{"Hysteresis [dB]","迟滞 [dB]","迟滞 [dB]"},  //160
                                                               new string[3]{"Expansion Ratio","扩展比率","扩展比率"},  //161
                                                               new string[3]{"Max Control (dB)","最大控制 (dB)","最大控制 (dB)"},  //162
                                                               new string[3]{"Compression Ratio","压缩比","压缩比"},  //163
                                                               new string[3]{"Attack Time","攻击时间","攻击时间"},  //164
                                                               new string[3]{"Attack Time (ms)","攻击时间 (ms)","攻击时间 (ms)"},  //165
                                                               new string[3]{"Release Time","释放时间","释放时间"},  //166
                                                               new string[3]{"Relief Time (ms)","救济时间 (ms)","救济时间 (ms)"},  //167
                                                               new string[3]{"Color Code","颜色代码","颜色代码"},  //168
                                                               new string[3]{"Auto Gain","自动增益","自动增益"},  //169
                                                               new string[3]{"External Bypass Delay","外部旁路延时","外部旁路延时"},  //170
                                                               new string[3]{"External Bypass Delay (msec)","外部旁路延时 (毫秒)","外部旁路延时 (毫秒)"},  //171
                                                               new string[3]{"EQ Shape","EQ 形状","EQ 形状"},  //172
                                                               new string[3]{"Peaking","峰值","峰值"},  //173
                                                               new string[3]{"Peaking","最高离散点","最高离散点"},  //174
                                                               new string[3]{"Low","低","低"},  //175
                                                               new string[3]{"High","高","高"},  //176
                                                               new string[3]{"Low","低","低"},  //177
                                                               new string[3]{"High","高","高"},  //178
                                                               new string[3]{"Input Name","输入名称","输入名称"},  //179
                                                               new string[3]{"Input Tag","输入标记","输入标记"},  //180
                                                               new string[3]{"Output Name","输出名称","输出名称"},  //181
                                                               new string[3]{"Output Tag","输出标记","输出标记"},  //182
                                                               new string[3]{"Dante Name","但是名称","但是名称"},  //183
                                                               new string[3]{"RTP Name","RTP 名称","RTP 名称"},  //184
                                                               new string[3]{"Create Input Name","创建输入名称","创建输入名称"},  //185
                                                               new string[3]{"Create Output Name","创建输出名称","创建输出名称"},  //186
                                                               new string[3]{"EX-ODANTE","EX-ODANTE","EX-ODANTE"},  //187
                                                               new string[3]{"EX-ODANTE2","EX-ODANTE2","EX-ODANTE2"},  //188
                                                               new string[3]{"^","^","^"},  //189
                                                               new string[3]{"Tip:","提示:","提示:"},  //190
                                                               new string[3]{"If retrieving settings from source, similarly named presets may be loaded to the wrong channel.","如果检索来自源的设置，类似命名的预设可能是装载到错误的通道","如果检索来自源的设置，类似命名的预设可能是装载到错误的通道"},  //191
                                                               new string[3]{"Operational time under abnormal operating conditions ","异常操作条件下的运行时间 ","异常操作条件下的运行时间 "},  //192
                                                               new string[3]{"INPUT OUTPUT GAIN RED","输入 输出增益红色","输入 输出增益红色"},  //193
                                                               new string[3]{"TYPE","类型","类型"},  //194
                                                               new string[3]{"SourceSelect","源选择","源选择"},  //195
                                                               new string[3]{"GAIN (dB)","增益 (dB)","增益 (dB)"},  //196
                                                               new string[3]{"INVERT","模式","模式"},  //197
                                                               new string[3]{"MUTE","静音","静音"},  //198
                                                               new string[3]{"Async Result:","Async 的结果: ","Async 的结果: "},  //199
                                                               new string[3]{"Address Type Discovery Result:","地址类型发现结果:","地址类型发现结果: "},  //200
                                                               new string[3]{"Device Address Detected:","设备地址检测:","设备地址检测到: "},  //201
                                                               new string[3]{"Dante Address Type: ","但是地址类型:","但是地址类型: "},  //202
                                                               new string[3]{"Primary Network","主网络","主网络"},  //203
                                                               new string[3]{"Secondary Network","辅助网络","辅助网络"},  //204
                                                               new string[3]{"HiQNet Hardware","HiQNet 硬件","HiQNet 硬件"},  //205
                                                               new string[3]{"HiQNet Unique ID","HiQNet 唯一标识","HiQNet 唯一标识"},  //206
                                                               new string[3]{"HiQNet Virtual Device ID","HiQNet 虚拟设备的 ID","HiQNet 虚拟设备的 ID"},  //207
                                                               new string[3]{"Device Detect Error","设备检测错误","设备检测错误"},  //208
                                                               new string[3]{"SELECTED DEVICE","选定的设备","选定的设备"},  //209
                                                               new string[3]{"SELECTED DEVICE FUNCTIONALITY","选定的设备功能","选定的设备功能"},  //210
                                                               new string[3]{"Elected","当选","当选"},  //211
                                                               new string[3]{"Apply New Device Configuration","应用新设备配置","应用新设备配置"},  //212
                                                               new string[3]{"Apply New Device Configuration Texts","应用新设备的配置文本","应用新设备的配置文本"},  //213
                                                               new string[3]{"Cancel Selected Device","取消所选设备","取消所选设备"},  //214
                                                               new string[3]{"Input Channels Supported","输入支持的频道","输入支持的频道"},  //215
                                                               new string[3]{"Output Channels Supported","输出条支持","输出条支持"},  //216
                                                               new string[3]{"MULTIFUNCTION","多功能","多功能"},  //217
                                                               new string[3]{"Cues","线索","线索"},  //218
                                                               new string[3]{"Scenes","场景","场景"},  //219
                                                               new string[3]{"Bit Fields","位域","位域"},  //220
                                                               new string[3]{"New Device","新设备","新设备"},  //221
                                                               new string[3]{"Bit Field Configuration","位字段配置","位字段配置"},  //222
                                                               new string[3]{"Hardware Emulation","硬件仿真","硬件仿真"},  //223
                                                               new string[3]{"HiQNet Settings","HiQNet 设置","HiQNet 设置"},  //224
                                                               new string[3]{"RTP Sinks","RTP 接收","RTP 下沉"},  //225
                                                               new string[3]{"RTP Sources","RTP 源","RTP 源"},  //226
                                                               new string[3]{"Dante Settings","但是设置","但是设置 "},  //227
                                                               new string[3]{"Dante Sink Plug-Ins","但是水槽插件","但是下沉插件"},  //228
                                                               new string[3]{"EX-ODANTE Plug-Ins","EX-ODANTE 插件","EX-ODANTE 插件"},  //229
                                                               new string[3]{"EX-ODANTE2 Plug-Ins","EX-ODANTE2 插件","EX-ODANTE2 插件"},  //230
                                                               new string[3]{"File Save Options","文件保存选项","文件保存选项"},  //231
                                                               new string[3]{"SAVE ALL SETTINGS","保存所有设置","保存所有设置"},  //232
                                                               new string[3]{"XML SETTINGS FILE PATH","XML 设置文件路径","XML 设置文件路径"},  //233
                                                               new string[3]{"Auto Load Types","自动加载类型","自动加载类型"},  //234
                                                               new string[3]{"Allow XML & .H2M & .185 Files","允许 XML & .H2M & .185 文件","允许 XML & .H2M & .185 文件"},  //235
                                                               new string[3]{"Binary Presets","二进制预设","二进制预设"},  //236
                                                               new string[3]{"File Path","文件路径","文件路径"},  //237
                                                               new string[3]{"New Network Address","新的网络地址","新的网络地址"},  //238
                                                               new string[3]{"Redundant Network Address","冗余网络地址","冗余网络地址"},  //239
                                                               new string[3]{"Apply Current Configuration","应用当前配置","应用当前配置"},  //240
                                                               new string[3]{"Apply Current Configuration Texts","应用当前配置文本","应用当前配置文本"},  //241
                                                               new string[3]{"About","关于",".关于"},  //242
                                                               new string[3]{"Store","储存","商店"},  //243
                                                               new string[3]{"Load","加载","加载"},  //244
                                                               new string[3]{"Scene/Preset Name","场景/预置名称","场景/预置名称"},  //245
                                                               new string[3]{"Scene/Preset Name","场景/预设名称","场景/预设名称"},  //246
                                                               new string[3]{"Preset Number","预设数量","预设数量"},  //247
                                                               new string[3]{"INPUT","输入","输入"},  //248
                                                               new string[3]{"OUTPUT","输出","输出"},  //249
                                                               new string[3]{"Add New Device","添加新设备","添加新设备"},  //250
                                                               new string[3]{"Delete","删除","删除"},  //251
                                                               new string[3]{"Reset Default Options","重置默认选项","重置默认选项"},  //252
                                                               new string[3]{"Connected Devices","已连接的设备","已连接的设备"},  //253
                                                               new string[3]{"Add Device","添加设备","添加设备"},  //254
                                                               new string[3]{"Click within this table to add two new devices to your system.","单击此表格中,将两个新设备添加到您的系统","单击此表格中,将两个新设备添加到您的系统"},  //255
                                                               new string[3]{"EX-ODante is only for Xi8DANTE","EX-ODante 只有Xi8DANTE使用","EX-ODante 只有Xi8DANTE使用"},  //256
                                                               new string[3]{"Tool Tip:","嘟士提:","工具提示."},  //257
                                                               new string[3]{"When there is a shortfall in Primary inputs from a Retrieving Source (in previously saved settings)\r\n\r\nConnect to Secondary Inputs instead if enabled.","当从检索源 (以前保存设置 \r\n \r\n连接到辅助输入而不是，如果启用) 为主要的输入时出现短缺","当从检索源 (以前保存设置 \r\n \r\n连接到辅助输入而不是，如果启用) 为主要的输入时出现短缺"},  //258
                                                               new string[3]{"Server: music.intra.example:60603","服务器： music.intra.example:60603","服务器： music.intra.example:60603"},  //259
                                                               new string[3]{"Status: Unknown","状态： 未知","状态： 未知"},  //260
                                                               new string[3]{"(Please enter a server name)","(请输入服务器名称)","（请输入服务器名称)"},  //261
                                                               new string[3]{"Load Defaults","加载默认设置","加载默认设置"},  //262
                                                               new string[3]{"Apply","应用","应用"},  //263
                                                               new string[3]{"Cancel","取消","取消"},  //264
                                                               new string[3]{"Enable","使能","启用"},  //265
                                                               new string[3]{"Disable","解除","禁用"},  //266
                                                               new string[3]{"Status: ","状态：","状态："},  //267
                                                               new string[3]{"Server: ","服务器：","服务器："},  //268
                                                               new string[3]{"Off","关闭","关闭"},  //269
                                                               new string[3]{"On","上","上"},  //270
                                                               new string[3]{"EVLERIO DESIGNER","Evlerio 设计师","Xilica设计师"},  //271
                                                               new string[3]{"Enhanced Designer Objects","增强设计器对象","增强设计器对象"},  //272
                                                               new string[3]{"Input Channel Type Enumeration","输入通道类型枚举","输入通道类型枚举"},  //273
                                                               new string[3]{"Target ID:","目标 ID：","对象 ID："},  //274
                                                               new string[3]{"Out channel type value","超出渠道类型的值","超出渠道类型的值"},  //275
                                                               new string[3]{"This represents the possibly selections possible within the designer","这代表可选套采购方案可能在设计师","可选套采购方案可能在设计师"},  //276
                                                               new string[3]{"New Type.","新类型.","新类型."},  //277
                                                               new string[3]{"Apply Selected Device","Apply Selected Device","应用所选设备"},  //278
                                                               new string[3]{"Remove Selected Device","移除所选设备","移除所选设备"},  //279
                                                               new string[3]{"Create Clone Device","创建设备克隆","创建设备克隆"},  //280
                                                               new string[3]{"Speaker Lights","扬声器灯","扬声器灯"},  //281
                                                               new string[3]{"Apply Inverse Gating","应用反向门控","应用反向门控"},  //282
                                                               new string[3]{"In some cases, it is useful to gate based on the absence of QPEAK Echo Cancellation.\r\n\r\nThis is particularly useful if used as the input for the gate CEQNT to determine which microphones should enable echo cancellation.","在某些情况下，它是有用的以往门按任何Qpeak的回声消除。\r\n\r\n如果用来作为门宣称输入以确定哪些麦克风应该使回声消除显得特别有用","在某些情况下，它是有用的以往门按任何Qpeak的回声消除。\r\n\r\n如果用来作为门宣称输入以确定哪些麦克风应该使回声消除显得特别有用"},  //283
                                                               new string[3]{"Scan for Wall Channels","扫描挂接通道","扫描挂接通道"},  //284
                                                               new string[3]{"Speaker Lights (USB Channel 7)","扬声器灯(USB 通道 7)","扬声器灯(USB 通道 7)"},  //285
                                                               new string[3]{"Speaker Lights (USB Channel 8)","扬声器灯(USB 通道 8)","扬声器灯(USB 通道 8)"},  //286
                                                               new string[3]{"DEVICE MANAGER","设备管理器器","设备管理器器"},  //287
                                                               new string[3]{"File","文件",".文件"},  //288
                                                               new string[3]{"Edit","编辑",".编辑"},  //289
                                                               new string[3]{"Exit","退出","退出"},  //290
                                                               new string[3]{"By using this software you acknowledge that you will be using the compiled NU32 application that is provided. You are not permitted to disasemble or decompile any of the functions herein of the Nu32. The Nu32 uses a derivative of the mono framework. You may alter your local source code so long as it is compiled with the Evlerio public token or with the Evlerio NU32 library. No source code other than that which is built in the NU32 library may be released beyond the perview of Evlerio employees.","使用此软件程序你们知道你将会使用的最初 NU32 是提供的。 你没有任何许可性地这里在 Nu32 的功能被拆除或反编译了。 Nu32 使用一个水乳澄清剂的衍生 莫诺 框架。 您可以改变你本地的源代码只要它是编译与 Evlerio 感实的令牌或 Evlerio 公感实的 NU32 图书馆. 没有源代码其他而那里它是在 NU32 中建造图书馆可能被释放到这边perview 以外 Evlerio 雇员。","使用此软件程序你们知道你将会使用的最初 NU32 是提供的。 你没有任何许可性地这里在 Nu32 的功能被拆除或反编译了。 Nu32 使用一个水乳澄清剂的衍生 莫诺 框架。 您可以改变你本地的源代码只要它是编译了 Evlerio 感实的令牌或 Evlerio 感实的 NU32 图书馆. 没有源代码其他而那里它是在 NU32 中建造图书馆可能被释放到 Evlerio 雇员的这边perview 以外。"},  //291
                                                               new string[3]{"\r\nIf you are reinstalling this software application on an \r\noperating system that has previously had a version of this\r\nsoftware package installed please uninstall the product before \r\nreinstalling.","\r\n如果您重新安装此软件应用程序在先前有一个版本的操作系统 这 \r\n\r\n软件包安装先卸载该产品之前请\r\n\r\n重新安装.","如果您重新安装此软件应用程序在先前有一个版本的操作系统 此 \r\n软件包安装先卸载该产品之前请\r\n重新安装."},  //292
                                                               new string[3]{"\r\nBy clicking the Accept button below you agree to\r\nall terms of usage above. If you do not agree\r\nto the above you are not permitted to use this application.","您点击下面的“接受”按钮，你同意使用以上所有条款。如果你不直接在上面，你不得使用此应用程序同意","您点击下面的“接受”按钮，你同意使用以上所有条款。如果你不直接在上面，你不得使用此应用程序同意"},  //293
                                                               new string[3]{"Start Shell Command","开始外壳命令","开始外壳命令"},  //294
                                                               new string[3]{"Start Shell Program","开始壳程序","开始壳程序"},  //295
                                                               new string[3]{"Remove","删除","删除"},  //296
                                                               new string[3]{"Connect Device","连接设备","连接设备"},  //297
                                                               new string[3]{"Configure Flash Devices.","配置闪存设备.","配置闪存设备."},  //298
                                                               new string[3]{"Configure Devices Individually.","配置设备单独.","配置设备单独."},  //299
                                                               new string[3]{"Current Devices - Device Tag : IP [Hiqnet Address]","当前设备-设备标记： [Hiqnet 地址]IP","当前设备-设备标记： [Hiqnet 地址]IP"},  //300
                                                               new string[3]{"FLASH ALL DEVICES","闪光灯的所有设备","闪光灯的所有设备"},  //301
                                                               new string[3]{"CUSTOMIZE CHANNEL STRIP ELEMENTS","自定义通道条元素","自定义通道条元素"},  //302
                                                               new string[3]{"Channel Strip Elements","通道条元素","通道条元素"},  //303
                                                               new string[3]{"First Z - Order","首 z - 顺序","首 z - 顺序"},  //304
                                                               new string[3]{"Last Z - Order","最后 z - 顺序","最后 z - 顺序"},  //305
                                                               new string[3]{"Apply Z - Order Changes","应用 z - 顺序更改","应用 z - 顺序更改"},  //306
                                                               new string[3]{"Configure Escapement","配置丧葬开支","配置丧葬开支"},  //307
                                                               new string[3]{"GATES","大门","大门"},  //308
                                                               new string[3]{"COMPRESSORS","压缩机","压缩机"},  //309
                                                               new string[3]{"EXTERNAL PROCESSING","外部加工","外部处理"},  //310
                                                               new string[3]{"VOLUME","体量","体量"},  //311
                                                               new string[3]{"QPEAK / EchoCAN","QPEAK/EchoCAN","QPEAK/EchoCAN"},  //312
                                                               new string[3]{"GAIN/DOWN MIX","增益/向下搅拌","增益/向下搅拌"},  //313
                                                               new string[3]{"MUTE / SOLO GROUP","静音/独奏组","静音/独奏组"},  //314
                                                               new string[3]{"INPUT MIXER (MULTITALK)","输入混音器(multitalk)","输入混音器(multitalk)"},  //315
                                                               new string[3]{"FADE DETECT","淡入侦测","淡入侦测"},  //316
                                                               new string[3]{"BARGRAPH SEARCH","走向搜寻","走向搜寻"},  //317
                                                               new string[3]{"DYNAMICS 1","DYNAMICS 1","DYNAMICS 1"},  //318
                                                               new string[3]{"DYNAMICS 2","DYNAMICS 2","DYNAMICS 2"},  //319
                                                               new string[3]{"DELAY","DELAY","DELAY"},  //320
                                                               new string[3]{"INPUT/OUTPUT PROCESSING","INPUT/OUTPUT PROCESSING","INPUT/OUTPUT PROCESSING"},  //321
                                                               new string[3]{"PARAMETRIC EQ","PARAMETRIC EQ","PARAMETRIC EQ"},  //322
                                                               new string[3]{"NvX TX - RX ?","NvX TX - RX ?","NvX TX - RX ?"},  //323
                                                               new string[3]{"Control Matrix","Control Matrix","Control Matrix"},  //324
                                                               new string[3]{"System Settings Matrix","System Settings Matrix","System Settings Matrix"},  //325
                                                               new string[3]{"(Show all of the relationships that \r\nmay exist between structures.)","(Show all of the relationships that \r\nmay exist between structures.)","(Show all of the relationships that \r\nmay exist between structures.)"},  //326
                                                               new string[3]{"Reserved","Reserved","Reserved"},  //327
                                                            };

        /// <summary>
        /// Private constructor for Literal object that is accessed externally through property Instance.
        /// If the instance exists, it will return a reference of the existing instance.
        /// </summary>
        private EvlerioLiteral(){}

        /// <summary>
        /// Global access to the Literal singleton object
        /// </summary>
        public static EvlerioLiteral Instance
        {
            // The instance is created on the first read and reused on every later read.
            get
            {
                // There is no lock, so the first reads are expected to come from a single thread.
                if ( _this_instance == null ) { _this_instance = new EvlerioLiteral(); }
                return _this_instance;
            }
        }

        /// <summary>
        /// Opens the file that records new literal strings.
        /// </summary>
        public static void LiteralInit()
        {
            // The path is built by plain string concatenation, so any directory separator must
            // already be present in the settings values. For example, a directory of "C:\Data\"
            // and a name of "App" give "C:\Data\AppNewLiteral.txt".
            string unknown_file_path = EvlerioSystemSettings._user_system_directory + EvlerioSystemSettings._application_name + _file_name;
            // OpenOrCreate keeps an existing file rather than replacing it. If opening fails, the
            // error is reported and writer stays null, so the program continues without logging
            // new literals.
            try { writer = File.Open( unknown_file_path, FileMode.OpenOrCreate );}
            catch (Exception unknown_exception) { EvlerioException.Write(1, "Unable to open File: System Dir"+ unknown_exception.ToString()); }
        }

        /// <summary>
        /// sets the Current Language
        /// </summary>
        /// <param name="lang">Example: EvlerioLanguage.ENGLISH</param>
        public static void SetLanguage(string lang)
        {
            // This flag decides whether the English fallback below is applied.
            bool found =false;
            // The search stops at the first exact, case-sensitive match. Any other text, including
            // null or an empty string, falls through to English.
            for ( int index=0; index < _language_paramater_count; index++)
            {
                if ( _languageString[index] == lang )
                {
                    // The position of the matched name becomes the column index used by GetString.
                    _literal_buffer = index;
                    found = true;
                    break;
                }
            }
            // An unrecognised language is reported, but the call never fails. The display falls
            // back to English.
            if (!found)
            {
                EvlerioException.Write(2,"Unable to find language. LoadLiteral.SetLanguage(): '"+lang);
                // Falling back here replaces any language selected earlier.
                _literal_buffer = (int)EvlerioLanguage.ENGLISH;
            }
        }

        /// <summary>
        /// Retrieves the string based on the global literal ID
        /// </summary>
        /// <param name="literalID">element accessor for the string buffer</param>
        /// <returns></returns>
        public static string GetString(EvlerioLiteralID literalID)
        {
            // The enum value is used directly as the row index, so the enum order must match the
            // row comments in the table.
            int lit_cur = (int)literalID;
            // Only the upper bound is tested. ID 327 is still accepted because it is the last row.
            if( lit_cur > _lateral_count_defined)
            {
                // Out-of-range IDs are reported, and a marker text is returned instead of
                // throwing.
                EvlerioException.Write(2, "EvlerioLiteral.GetString: Literal out of range: "+literalID);
                return  "NULL-LITERAL";
            }
            // Rows are indexed first and columns second, giving the text for the language
            // currently selected.
            return _literal_each_language[lit_cur][_literal_buffer];
        } 

        /// <summary>
        /// Looks at the hashmap to check new.EvlerioLiteral strings are recorded already or not.
        /// If the strings are already recorded in the 'map', it will simply and directly returns the string
        /// Otherwise, it records and stores the new.EvlerioLiteral strings in the file
        /// </summary>
        public static string GetString(string newString)
        {
            // A string already logged in this run is returned unchanged without writing it again.
            // The text is always handed back as it was given, so callers see untranslated text.
            if (_version_list.Contains(newString))
            {
                return newString;
            }
            // Without an open file nothing is counted or remembered. A string seen before
            // LiteralInit can therefore still be logged once the file is open.
            if (writer == null)
            {
                return newString;
            }

            //Used as the index for string translation instead of the hardcoded literal ID's
            _unique_writings++;
            //Add the unknown new.EvlerioLiteral string to the hash map
            _version_list.Add(newString,newString );
            // The entry number opens the line, for example "[328".
            string index_string = "["+_unique_writings;
            //write the string in the file
            writer.Write(index_string);
            // This text is written three times, once for each language column, so translators can
            // replace each copy in place.
            writer.Write("/" + newString + "/");
            writer.Write("/" + newString + "/");
            writer.Write("/" + newString + "/");
            // Each entry ends with CRLF. A finished line looks like "[328/Text//Text//Text/".
            writer.Write("\r\n");
            return newString;
        }

        /// <summary>
        /// Closes the record file.
        /// You need to call this when the application is about to terminate
        /// to make sure that the file has saved everything.
        /// Otherwise, the recorded string will not be stored in the fie
        /// </summary>
        public static void LiteralCleanUp()
        {
            // An early return makes repeated calls, or a call without LiteralInit, harmless.
            if (writer == null) { return; }
            // Closing flushes the buffered writes. Entries may be lost if the program ends without
            // this call.
            writer.Close();
            // Clearing the reference stops further logging. The dedup table is kept, so strings
            // already logged are not written again if the file is reopened.
            writer = null;
        }
    }
}
