/*
 * Serves the program's interface texts from a fixed table that has one row per literal ID and one
 * column per language, and records any free-form text that has no ID. SetLanguage picks the column
 * once, and every later GetString(EvlerioLiteralID) call reads the cell at that row and column.
 * GetString(string) returns its argument as given and, on the first sight of each text, appends a
 * numbered line to a file. LiteralInit opens that file and LiteralCleanUp closes it, so texts are
 * recorded only between those two calls. All state is static and shared by every caller, and no
 * access to it is synchronised.
 */
using System;
using System.Collections;
using System.IO;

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
        /// 633, which is 634 entries, so adding a row means raising this value by one.
        /// </summary>
        private const int _lateral_count_defined = 633;
        /// <summary>
        /// Numbering for logged strings continues after the built-in table. The first new string is
        /// written as "[634", the next as "[635", and so on.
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

        /// <summary>
        /// Separators and messages used by EvlerioLabelText. Written for the build from their names
        /// (no source of the texts was found): COLON wraps each text copy in the new-label file,
        /// ENTRY_ALIGN is the blank line that ends an entry there, and HYPHEN is the text shown for
        /// a label ID outside the table.
        /// </summary>
        public const string COLON = ":";
        /// <summary>
        /// Being a const, this value is copied into each calling assembly when that assembly is
        /// compiled, so changing the text takes effect only after the callers are rebuilt as well.
        /// </summary>
        public const string HYPHEN = "-";
        /// <summary>
        /// Like the other public constants here, this is a compile-time value that callers embed
        /// directly; editing it has no effect on already built callers until they are recompiled.
        /// </summary>
        public const string ENTRY_ALIGN = "";
        /// <summary>
        /// The message ends with a colon and a space, so a language name concatenated after it
        /// stays separated from the message text.
        /// </summary>
        public const string CLASSNEAM_XILICALABELTEXT_SETLANGUAGE_NOTMATCHTEXT = "EvlerioLabelText.SetLanguage: language not found: ";
        /// <summary>
        /// This prefix also ends with a colon and a space, so a label ID appended after it reads as
        /// a separate value in the logged message.
        /// </summary>
        public const string CLASSNEAM_XILICALABELTEXT_GETLABEL_NOTMATCHID = "EvlerioLabelText.GetLabel: label ID out of range: ";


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
                                                               new string[3]{"Copy preset {0} \"{1}\" to preset \"{2}\"? The settings of the destination preset will be overwritten.","Copy preset {0} \"{1}\" to preset \"{2}\"? The settings of the destination preset will be overwritten.","Copy preset {0} \"{1}\" to preset \"{2}\"? The settings of the destination preset will be overwritten."},  //328 AskCopyPreset
                                                               new string[3]{"The presets have been changed. Save the changes before copying?","The presets have been changed. Save the changes before copying?","The presets have been changed. Save the changes before copying?"},  //329 AskSaveBeforeCopy
                                                               new string[3]{"The presets have been changed. Save the changes before closing?","The presets have been changed. Save the changes before closing?","The presets have been changed. Save the changes before closing?"},  //330 AskSaveBeforeExit
                                                               new string[3]{"Cannot find the panel \"{0}\".","Cannot find the panel \"{0}\".","Cannot find the panel \"{0}\"."},  //331 CAN_NOT_FIND_PANEL
                                                               new string[3]{"Failed to write the email settings to the device.","Failed to write the email settings to the device.","Failed to write the email settings to the device."},  //332 CENTRO_EMAIL_UPDATE_FAIL_MESSAGE
                                                               new string[3]{"Failed to clear all user data on device {0}.","Failed to clear all user data on device {0}.","Failed to clear all user data on device {0}."},  //333 CLEAR_ALL_USER_DATA_FAIL_MESSAGE
                                                               new string[3]{"Select the COM port","Select the COM port","Select the COM port"},  //334 COMMON_SELECTION_MESSAGE_SELECT_COM_PORT
                                                               new string[3]{"Device not ready - DSP status: {0}","Device not ready - DSP status: {0}","Device not ready - DSP status: {0}"},  //335 COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP
                                                               new string[3]{"Device not ready - upgrade error code: {0}","Device not ready - upgrade error code: {0}","Device not ready - upgrade error code: {0}"},  //336 COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE
                                                               new string[3]{"Compile error: the schematic needs more memory than the device has (Memory 1: {0}%, Memory 2: {1}%, Memory 3: {2}%).","Compile error: the schematic needs more memory than the device has (Memory 1: {0}%, Memory 2: {1}%, Memory 3: {2}%).","Compile error: the schematic needs more memory than the device has (Memory 1: {0}%, Memory 2: {1}%, Memory 3: {2}%)."},  //337 COMPILE_ERR_MEM
                                                               new string[3]{"The schematic uses {0}% of the DSP processing power. Continue compiling?","The schematic uses {0}% of the DSP processing power. Continue compiling?","The schematic uses {0}% of the DSP processing power. Continue compiling?"},  //338 COMPILE_ERR_MIPS
                                                               new string[3]{"Compile error: the schematic needs {0}% of the DSP processing power.","Compile error: the schematic needs {0}% of the DSP processing power.","Compile error: the schematic needs {0}% of the DSP processing power."},  //339 COMPILE_ERR_MIPS_MULTIPLIER
                                                               new string[3]{"Compile error: the netlist exceeds the maximum size.","Compile error: the netlist exceeds the maximum size.","Compile error: the netlist exceeds the maximum size."},  //340 COMPILE_ERR_NETLIST_BINARY_SIZE
                                                               new string[3]{"Preset generation error: cannot obtain the project preset information.","Preset generation error: cannot obtain the project preset information.","Preset generation error: cannot obtain the project preset information."},  //341 COMPILE_ERR_NO_PROJECT_PRESET
                                                               new string[3]{"Compile error: cannot generate preset {0}.","Compile error: cannot generate preset {0}.","Compile error: cannot generate preset {0}."},  //342 COMPILE_ERR_PRESET_GENERATION
                                                               new string[3]{"Compile error: cannot generate the hardware data of preset {0}.","Compile error: cannot generate the hardware data of preset {0}.","Compile error: cannot generate the hardware data of preset {0}."},  //343 COMPILE_ERR_PRESET_HW_GENERATION
                                                               new string[3]{"Compile error: cannot generate the module data of preset {0}.","Compile error: cannot generate the module data of preset {0}.","Compile error: cannot generate the module data of preset {0}."},  //344 COMPILE_ERR_PRESET_MODULE_GENERATION
                                                               new string[3]{"Compile error: cannot generate the system data of preset {0}.","Compile error: cannot generate the system data of preset {0}.","Compile error: cannot generate the system data of preset {0}."},  //345 COMPILE_ERR_PRESET_SYS_GENERATION
                                                               new string[3]{"Compile error: the schematic has too many meter parameters.","Compile error: the schematic has too many meter parameters.","Compile error: the schematic has too many meter parameters."},  //346 COMPILE_ERR_TOO_MANY_METER
                                                               new string[3]{"Compile error: the schematic has too many parameters.","Compile error: the schematic has too many parameters.","Compile error: the schematic has too many parameters."},  //347 COMPILE_ERR_TOO_MANY_PARAM
                                                               new string[3]{"Compile error: unknown netlist generation error.","Compile error: unknown netlist generation error.","Compile error: unknown netlist generation error."},  //348 COMPILE_ERR_UNKNOWN
                                                               new string[3]{"There is no component to compile.","There is no component to compile.","There is no component to compile."},  //349 COMPILE_NO_COMPONENT
                                                               new string[3]{"No device found for the schematic.","No device found for the schematic.","No device found for the schematic."},  //350 COMPILE_NO_DEVICE
                                                               new string[3]{"No module found for the schematic.","No module found for the schematic.","No module found for the schematic."},  //351 COMPILE_NO_MODULE
                                                               new string[3]{"Failed to compile the touch panel of {0}: {1}","Failed to compile the touch panel of {0}: {1}","Failed to compile the touch panel of {0}: {1}"},  //352 COMPILE_TOUCH_PANEL_FAILED
                                                               new string[3]{"Could not locate the device signature.","Could not locate the device signature.","Could not locate the device signature."},  //353 COMPLIB_COULD_NOT_LOCATE_DEVICE_SIGNATURE
                                                               new string[3]{"Enter the name of the internal preset:","Enter the name of the internal preset:","Enter the name of the internal preset:"},  //354 COMPONENT_METER_CHOOSE_INTERNAL_PRESET_ID
                                                               new string[3]{"Internal Preset","Internal Preset","Internal Preset"},  //355 COMPONENT_METER_CHOOSE_INTERNAL_PRESET_ID_TITLE
                                                               new string[3]{"Enter the name of the Dante test device.","Enter the name of the Dante test device.","Enter the name of the Dante test device."},  //356 CONFIGURATION_QC_DANTETEST
                                                               new string[3]{"Schedule \"{0}\" ({1}, {2} to {3}) conflicts with another schedule at {4}.","Schedule \"{0}\" ({1}, {2} to {3}) conflicts with another schedule at {4}.","Schedule \"{0}\" ({1}, {2} to {3}) conflicts with another schedule at {4}."},  //357 CONFLICT_SCHEDULE_DEDUCTED
                                                               new string[3]{"The time conflicts with another schedule.","The time conflicts with another schedule.","The time conflicts with another schedule."},  //358 CONFLICT_TIME_IN_SCHEDULE
                                                               new string[3]{"Failed to delete file {0} on device {1}.","Failed to delete file {0} on device {1}.","Failed to delete file {0} on device {1}."},  //359 DELETE_FILE_FAIL_MESSAGE
                                                               new string[3]{"Failed to set the flashing status of the device.","Failed to set the flashing status of the device.","Failed to set the flashing status of the device."},  //360 DEVICE_FLASH_FAILED_MESSAGE
                                                               new string[3]{"Device not ready","Device not ready","Device not ready"},  //361 DIALOG_DEVICE_NOT_READY
                                                               new string[3]{"The device must be online to set its name.","The device must be online to set its name.","The device must be online to set its name."},  //362 DEVICE_MUST_BE_ONLINE_TO_SET_NAME
                                                               new string[3]{"Failed to set the mute status of the device.","Failed to set the mute status of the device.","Failed to set the mute status of the device."},  //363 DEVICE_MUTE_FAILED_MESSAGE
                                                               new string[3]{"The QC test was aborted.","The QC test was aborted.","The QC test was aborted."},  //364 DEVICE_PROPERTY_QC_ABORT
                                                               new string[3]{"Connect the device to the Dante test node.","Connect the device to the Dante test node.","Connect the device to the Dante test node."},  //365 DEVICE_PROPERTY_QC_DANTENODE
                                                               new string[3]{"The QC test failed.","The QC test failed.","The QC test failed."},  //366 DEVICE_PROPERTY_QC_FAIL
                                                               new string[3]{"Testing outputs {0} to {1} and inputs {2} to {3}.","Testing outputs {0} to {1} and inputs {2} to {3}.","Testing outputs {0} to {1} and inputs {2} to {3}."},  //367 DEVICE_PROPERTY_QC_START
                                                               new string[3]{" Connect the AES/EBU loopback."," Connect the AES/EBU loopback."," Connect the AES/EBU loopback."},  //368 DEVICE_PROPERTY_QC_START_AESEBU
                                                               new string[3]{"Connect connector 5 (channels {0} to {1}) at half level, then press OK.","Connect connector 5 (channels {0} to {1}) at half level, then press OK.","Connect connector 5 (channels {0} to {1}) at half level, then press OK."},  //369 DEVICE_PROPERTY_QC_START_CON5_HALF
                                                               new string[3]{"Switch connector 5 (channels {0} to {1}) off, then press OK.","Switch connector 5 (channels {0} to {1}) off, then press OK.","Switch connector 5 (channels {0} to {1}) off, then press OK."},  //370 DEVICE_PROPERTY_QC_START_CON5_OFF
                                                               new string[3]{"Switch connector 5 (channels {0} to {1}) on, then press OK.","Switch connector 5 (channels {0} to {1}) on, then press OK.","Switch connector 5 (channels {0} to {1}) on, then press OK."},  //371 DEVICE_PROPERTY_QC_START_CON5_ON
                                                               new string[3]{"Connect connector 6 (channels {0} to {1}) at half level, then press OK.","Connect connector 6 (channels {0} to {1}) at half level, then press OK.","Connect connector 6 (channels {0} to {1}) at half level, then press OK."},  //372 DEVICE_PROPERTY_QC_START_CON6_HALF
                                                               new string[3]{"Switch connector 6 (channels {0} to {1}) off, then press OK.","Switch connector 6 (channels {0} to {1}) off, then press OK.","Switch connector 6 (channels {0} to {1}) off, then press OK."},  //373 DEVICE_PROPERTY_QC_START_CON6_OFF
                                                               new string[3]{"Switch connector 6 (channels {0} to {1}) on, then press OK.","Switch connector 6 (channels {0} to {1}) on, then press OK.","Switch connector 6 (channels {0} to {1}) on, then press OK."},  //374 DEVICE_PROPERTY_QC_START_CON6_ON
                                                               new string[3]{"Start the QC test?","Start the QC test?","Start the QC test?"},  //375 DEVICE_PROPERTY_QC_START_CONFIRMATION
                                                               new string[3]{" Connect the Dante network."," Connect the Dante network."," Connect the Dante network."},  //376 DEVICE_PROPERTY_QC_START_DANTE
                                                               new string[3]{" Connect the logic loopback."," Connect the logic loopback."," Connect the logic loopback."},  //377 DEVICE_PROPERTY_QC_START_LOGIC
                                                               new string[3]{"The QC test passed. Print the label?","The QC test passed. Print the label?","The QC test passed. Print the label?"},  //378 DEVICE_PROPERTY_QC_SUCCESS
                                                               new string[3]{"The test was aborted.","The test was aborted.","The test was aborted."},  //379 DEVICE_PROPERTY_QC_TEST_ABORT
                                                               new string[3]{"The test failed.","The test failed.","The test failed."},  //380 DEVICE_PROPERTY_QC_TEST_FAIL
                                                               new string[3]{"The test passed.","The test passed.","The test passed."},  //381 DEVICE_PROPERTY_QC_TEST_SUCCESS
                                                               new string[3]{"Upgrade the analog firmware of the device? Do not power off the device during the upgrade.","Upgrade the analog firmware of the device? Do not power off the device during the upgrade.","Upgrade the analog firmware of the device? Do not power off the device during the upgrade."},  //382 DIALOG_DEIVCE_FIRMWARE_UPGRADE_ANALOG_MESSAGE_CONFIRM
                                                               new string[3]{"Upgrade the digital firmware of the device? Do not power off the device during the upgrade.","Upgrade the digital firmware of the device? Do not power off the device during the upgrade.","Upgrade the digital firmware of the device? Do not power off the device during the upgrade."},  //383 DIALOG_DEIVCE_FIRMWARE_UPGRADE_DIGITAL_MESSAGE_CONFIRM
                                                               new string[3]{"Upgrade the front panel firmware of the device? Do not power off the device during the upgrade.","Upgrade the front panel firmware of the device? Do not power off the device during the upgrade.","Upgrade the front panel firmware of the device? Do not power off the device during the upgrade."},  //384 DIALOG_DEIVCE_FIRMWARE_UPGRADE_FRONTPANEL_MESSAGE_CONFIRM
                                                               new string[3]{"Make sure that the firmware matches the version of this application.","Make sure that the firmware matches the version of this application.","Make sure that the firmware matches the version of this application."},  //385 DIALOG_DEIVCE_FIRMWARE_UPGRADE_REMINDER_APPLICATION_VERSION
                                                               new string[3]{"Clear all user data on the device?","Clear all user data on the device?","Clear all user data on the device?"},  //386 DIALOG_DEVICE_CLEAR_ALL_USER_DATA_MESSAGE_CONFIRM
                                                               new string[3]{"Remove device {0}?","Remove device {0}?","Remove device {0}?"},  //387 DIALOG_DEVICE_DELETE_MESSAGE_CONFIRM
                                                               new string[3]{"No device is selected; the schematic cannot be exported.","No device is selected; the schematic cannot be exported.","No device is selected; the schematic cannot be exported."},  //388 DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_NULL_DEVICE
                                                               new string[3]{"Failed to export the schematic file.","Failed to export the schematic file.","Failed to export the schematic file."},  //389 DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_SAVE_FAILED
                                                               new string[3]{"Cannot read the firmware file.","Cannot read the firmware file.","Cannot read the firmware file."},  //390 DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_ERROR
                                                               new string[3]{"Cannot find the firmware file {0}.","Cannot find the firmware file {0}.","Cannot find the firmware file {0}."},  //391 DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_NOT_FOUND
                                                               new string[3]{"The size of the firmware file is invalid.","The size of the firmware file is invalid.","The size of the firmware file is invalid."},  //392 DIALOG_DEVICE_FIRMWARE_MESSAGE_INVALID_FILE_SIZE
                                                               new string[3]{"The firmware does not match the device (firmware ID {0}{1}{2}{3}, device ID {4}).","The firmware does not match the device (firmware ID {0}{1}{2}{3}, device ID {4}).","The firmware does not match the device (firmware ID {0}{1}{2}{3}, device ID {4})."},  //393 DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6
                                                               new string[3]{"The firmware type does not match ({0} {1}).","The firmware type does not match ({0} {1}).","The firmware type does not match ({0} {1})."},  //394 DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE7_BYTE8
                                                               new string[3]{"The device is not available or offline.","The device is not available or offline.","The device is not available or offline."},  //395 DIALOG_DEVICE_FIRMWARE_MESSAGE_NULL_DEVICE
                                                               new string[3]{"Rescue the device firmware through USB? Do not disconnect the device during the upgrade.","Rescue the device firmware through USB? Do not disconnect the device during the upgrade.","Rescue the device firmware through USB? Do not disconnect the device during the upgrade."},  //396 DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_CONIFRM
                                                               new string[3]{"No valid COM port is selected.","No valid COM port is selected.","No valid COM port is selected."},  //397 DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_INVALID_PORT
                                                               new string[3]{"Stop flashing device {0}?","Stop flashing device {0}?","Stop flashing device {0}?"},  //398 DIALOG_DEVICE_FLASH_OFF_MESSAGE_CONFIRM
                                                               new string[3]{"Flash device {0}?","Flash device {0}?","Flash device {0}?"},  //399 DIALOG_DEVICE_FLASH_ON_MESSAGE_CONFIRM
                                                               new string[3]{"Unmute device {0}?","Unmute device {0}?","Unmute device {0}?"},  //400 DIALOG_DEVICE_MUTE_OFF_MESSAGE_CONFIRM
                                                               new string[3]{"Mute device {0}?","Mute device {0}?","Mute device {0}?"},  //401 DIALOG_DEVICE_MUTE_ON_MESSAGE_CONFIRM
                                                               new string[3]{"Reset the device?","Reset the device?","Reset the device?"},  //402 DIALOG_DEVICE_REMOTE_RESET_MESSAGE_CONFIRM
                                                               new string[3]{"Set the device clock to {0}?","Set the device clock to {0}?","Set the device clock to {0}?"},  //403 DIALOG_DEVICE_RTCCONFIG_MESSAGE_CONFIRM_SYNC
                                                               new string[3]{"The device is offline.","The device is offline.","The device is offline."},  //404 DIALOG_DIAGRAMVIEWER_MESSAGE_DEVICE_OFFLINE
                                                               new string[3]{"Cannot find the schematic file {0}.","Cannot find the schematic file {0}.","Cannot find the schematic file {0}."},  //405 DIALOG_DIAGRAMVIEWER_MESSAGE_MISSING_SCHEMATIC_FILE
                                                               new string[3]{"No device is selected.","No device is selected.","No device is selected."},  //406 DIALOG_DIAGRAMVIEWER_MESSAGE_NULL_DEVICE
                                                               new string[3]{"Login","Login","Login"},  //407 DIALOG_NETWORK_AUTHENTICATION_LOGIN
                                                               new string[3]{"Enter the password to log in.","Enter the password to log in.","Enter the password to log in."},  //408 DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN
                                                               new string[3]{"Invalid password.","Invalid password.","Invalid password."},  //409 DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD
                                                               new string[3]{"Clear the password?","Clear the password?","Clear the password?"},  //410 DIALOG_NETWORK_CONFIRM_CLEAR_PASSWORD
                                                               new string[3]{"Device Name","Device Name","Device Name"},  //411 DIALOG_NETWORK_DEVICE_NAME_TITLE
                                                               new string[3]{"Enter the current password.","Enter the current password.","Enter the current password."},  //412 DIALOG_NETWORK_ENTER_CURRENT_PASSWORD
                                                               new string[3]{"Enter the new password.","Enter the new password.","Enter the new password."},  //413 DIALOG_NETWORK_ENTER_NEW_PASSWORD
                                                               new string[3]{"Enter the new password again.","Enter the new password again.","Enter the new password again."},  //414 DIALOG_NETWORK_ENTER_NEW_PASSWORD_CONFIRM
                                                               new string[3]{"The name cannot be blank.","The name cannot be blank.","The name cannot be blank."},  //415 DIALOG_NETWORK_NAME_NOT_BLANK
                                                               new string[3]{"N/A","N/A","N/A"},  //416 DIALOG_NETWORK_NAME_N_A
                                                               new string[3]{"TCP test failed","TCP test failed","TCP test failed"},  //417 DIALOG_NETWORK_NAME_TCP_FAIL
                                                               new string[3]{"TCP test OK","TCP test OK","TCP test OK"},  //418 DIALOG_NETWORK_NAME_TCP_OKAY
                                                               new string[3]{"Testing, please wait...","Testing, please wait...","Testing, please wait..."},  //419 DIALOG_NETWORK_NAME_TCP_UDP_WAIT
                                                               new string[3]{"UDP test failed","UDP test failed","UDP test failed"},  //420 DIALOG_NETWORK_NAME_UDP_FAIL
                                                               new string[3]{"UDP test OK","UDP test OK","UDP test OK"},  //421 DIALOG_NETWORK_NAME_UDP_OKAY
                                                               new string[3]{"Testing, please wait...","Testing, please wait...","Testing, please wait..."},  //422 DIALOG_NETWORK_NAME_UDP_WAIT
                                                               new string[3]{"The password does not match.","The password does not match.","The password does not match."},  //423 DIALOG_NETWORK_PASSWORD_NOT_MATCH
                                                               new string[3]{"The new passwords do not match.","The new passwords do not match.","The new passwords do not match."},  //424 DIALOG_NETWORK_PASSWORD_NOT_MATCH_NEW
                                                               new string[3]{"Password","Password","Password"},  //425 DIALOG_NETWORK_PASSWORD_TITLE
                                                               new string[3]{"The network settings have been applied. The device may now be reached at its new address.","The network settings have been applied. The device may now be reached at its new address.","The network settings have been applied. The device may now be reached at its new address."},  //426 DIALOG_NETWORK_SETTING_APPLIED_WARN
                                                               new string[3]{"The network settings cannot be applied.","The network settings cannot be applied.","The network settings cannot be applied."},  //427 DIALOG_NETWORK_SETTING_CAN_NOT_APPLY
                                                               new string[3]{"The gateway of Dante network 1 is invalid.","The gateway of Dante network 1 is invalid.","The gateway of Dante network 1 is invalid."},  //428 DIALOG_NETWORK_SETTING_INVALID_DANTE_1_GATEWAY_1
                                                               new string[3]{"The IP address of Dante network 1 is invalid.","The IP address of Dante network 1 is invalid.","The IP address of Dante network 1 is invalid."},  //429 DIALOG_NETWORK_SETTING_INVALID_DANTE_1_IP_1
                                                               new string[3]{"The netmask of Dante network 1 is invalid.","The netmask of Dante network 1 is invalid.","The netmask of Dante network 1 is invalid."},  //430 DIALOG_NETWORK_SETTING_INVALID_DANTE_1_NETMASK_1
                                                               new string[3]{"The gateway of Dante network 2 is invalid.","The gateway of Dante network 2 is invalid.","The gateway of Dante network 2 is invalid."},  //431 DIALOG_NETWORK_SETTING_INVALID_DANTE_2_GATEWAY_1
                                                               new string[3]{"The IP address of Dante network 2 is invalid.","The IP address of Dante network 2 is invalid.","The IP address of Dante network 2 is invalid."},  //432 DIALOG_NETWORK_SETTING_INVALID_DANTE_2_IP_1
                                                               new string[3]{"The netmask of Dante network 2 is invalid.","The netmask of Dante network 2 is invalid.","The netmask of Dante network 2 is invalid."},  //433 DIALOG_NETWORK_SETTING_INVALID_DANTE_2_NETMASK_1
                                                               new string[3]{"The gateway is invalid.","The gateway is invalid.","The gateway is invalid."},  //434 DIALOG_NETWORK_SETTING_INVALID_GATEWAY_1
                                                               new string[3]{"The IP address is invalid.","The IP address is invalid.","The IP address is invalid."},  //435 DIALOG_NETWORK_SETTING_INVALID_IP_1
                                                               new string[3]{"The netmask is invalid.","The netmask is invalid.","The netmask is invalid."},  //436 DIALOG_NETWORK_SETTING_INVALID_NETMASK_1
                                                               new string[3]{"Enter the new device name.","Enter the new device name.","Enter the new device name."},  //437 DIALOG_NETWORK_SET_DEVICE_NAME
                                                               new string[3]{"Set the device name to \"{0}\"?","Set the device name to \"{0}\"?","Set the device name to \"{0}\"?"},  //438 DIALOG_NETWORK_UPDATE_NAME
                                                               new string[3]{"Only digits are allowed.","Only digits are allowed.","Only digits are allowed."},  //439 DIGITS_ONLY
                                                               new string[3]{"Failed to write the DNS settings to the device.","Failed to write the DNS settings to the device.","Failed to write the DNS settings to the device."},  //440 DNS_UPDATE_FAIL_MESSAGE
                                                               new string[3]{"The panel is not available.","The panel is not available.","The panel is not available."},  //441 ERROR_PANEL_NOT_AVAILABLE
                                                               new string[3]{"An error occurred. See the log file for details.","An error occurred. See the log file for details.","An error occurred. See the log file for details."},  //442 ERR_ERROR_SEE_LOG
                                                               new string[3]{"The project contains an invalid object: {0}","The project contains an invalid object: {0}","The project contains an invalid object: {0}"},  //443 ERR_PROJ_INVALID_OBJECT_IN_PROJECT
                                                               new string[3]{"The control is not linked to a DSP component.","The control is not linked to a DSP component.","The control is not linked to a DSP component."},  //444 EVLERIO_CONTROL_MG_NOT_DSP_COMP
                                                               new string[3]{"{0} is not supported.","{0} is not supported.","{0} is not supported."},  //445 EVLERIO_CONTROL_MG_NOT_SUPPORTED_1
                                                               new string[3]{"{0} already controls the same parameter: {1}","{0} already controls the same parameter: {1}","{0} already controls the same parameter: {1}"},  //446 EVLERIO_CONTROL_MG_SIMILAR_PARAMETER_1
                                                               new string[3]{"Cannot add a new panel.","Cannot add a new panel.","Cannot add a new panel."},  //447 EVLERIO_ERROR_ADD_NEW_PANEL
                                                               new string[3]{"The name cannot be empty.","The name cannot be empty.","The name cannot be empty."},  //448 EVLERIO_ERROR_IO_CONFIRM_EMPTY_NAME
                                                               new string[3]{"The name already exists.","The name already exists.","The name already exists."},  //449 EVLERIO_ERROR_IO_CONFIRM_NAME_EXISTED
                                                               new string[3]{"Cannot locate device {0}.","Cannot locate device {0}.","Cannot locate device {0}."},  //450 EVLERIO_LITERAL_CANT_LOCATE_DEVICE_LOCATE_DEVICE
                                                               new string[3]{"Cannot locate device {0} to synchronize.","Cannot locate device {0} to synchronize.","Cannot locate device {0} to synchronize."},  //451 EVLERIO_LITERAL_CANT_LOCATE_DEVICE_SYNC_DEVICE
                                                               new string[3]{"Error loading the panel of {0} to the device: {1}","Error loading the panel of {0} to the device: {1}","Error loading the panel of {0} to the device: {1}"},  //452 EVLERIO_LITERAL_ERROR_LOAD_NEUPANEL_TOUCH_TO_DEVICE
                                                               new string[3]{"Error sending the file of {0} to the device: {1}","Error sending the file of {0} to the device: {1}","Error sending the file of {0} to the device: {1}"},  //453 EVLERIO_LITERAL_ERROR_SEND_FILE_TO_DEVICE
                                                               new string[3]{"Error saving the compiled panel of {0} to file.","Error saving the compiled panel of {0} to file.","Error saving the compiled panel of {0} to file."},  //454 EVLERIO_LITERAL_ERROR_SYNC_NEUPANEL_TOUCH_TO_DEVICE
                                                               new string[3]{"Enter a name for the new panel.","Enter a name for the new panel.","Enter a name for the new panel."},  //455 EVLERIO_MSG_NEW_VALIDATE_NAME
                                                               new string[3]{"Remove panel \"{0}\"?","Remove panel \"{0}\"?","Remove panel \"{0}\"?"},  //456 EVLERIO_MSG_REMOVE_PANEL
                                                               new string[3]{"New Panel","New Panel","New Panel"},  //457 EVLERIO_TITLE_NEW_PANEL_NAME
                                                               new string[3]{"Failed to load the file to the device.","Failed to load the file to the device.","Failed to load the file to the device."},  //458 FILE_LOAD_FAIL_MESSAGE
                                                               new string[3]{"Another instance of the application is already running.","Another instance of the application is already running.","Another instance of the application is already running."},  //459 LITERAL_MESSAGE_DUPLICATE_APPLICATION_PROCESS
                                                               new string[3]{"Error exporting the bill of materials: {0}","Error exporting the bill of materials: {0}","Error exporting the bill of materials: {0}"},  //460 INFO_BOM_EXPORT_ERROR
                                                               new string[3]{"The bill of materials was exported to {0}.","The bill of materials was exported to {0}.","The bill of materials was exported to {0}."},  //461 INFO_BOM_EXPORT_SUCESS
                                                               new string[3]{"The project has been modified. Save the changes before closing?","The project has been modified. Save the changes before closing?","The project has been modified. Save the changes before closing?"},  //462 INFO_CLOSING_MODIFIED_PROJECT
                                                               new string[3]{"The project is online. Go offline before closing it.","The project is online. Go offline before closing it.","The project is online. Go offline before closing it."},  //463 INFO_CLOSING_ONLINE_PROJECT
                                                               new string[3]{"No network address was found. Start {0} anyway?","No network address was found. Start {0} anyway?","No network address was found. Start {0} anyway?"},  //464 INFO_NO_IP_FOUND_CONFIRM
                                                               new string[3]{"The current project has been modified. Save the changes before opening another project?","The current project has been modified. Save the changes before opening another project?","The current project has been modified. Save the changes before opening another project?"},  //465 INFO_OPEN_MODIFIED_PROJECT
                                                               new string[3]{"The current project is online. Go offline before opening another project.","The current project is online. Go offline before opening another project.","The current project is online. Go offline before opening another project."},  //466 INFO_OPEN_ONLINE_PROJECT
                                                               new string[3]{"The project will be saved before it is uploaded. Continue?","The project will be saved before it is uploaded. Continue?","The project will be saved before it is uploaded. Continue?"},  //467 INFO_SAVE_BEFORE_UPLOAD
                                                               new string[3]{"Invalid initialization arguments.","Invalid initialization arguments.","Invalid initialization arguments."},  //468 INIT_ARGUMENTS_EXCEPTION
                                                               new string[3]{"Input validation error.","Input validation error.","Input validation error."},  //469 INPUT_VALIDATION_ERROR
                                                               new string[3]{"Invalid input value.","Invalid input value.","Invalid input value."},  //470 INPUT_VALUE_ERROR
                                                               new string[3]{"Enter the passcode of the device.","Enter the passcode of the device.","Enter the passcode of the device."},  //471 IPDEVICE_ASK_PASSCODE
                                                               new string[3]{"Connect Device","Connect Device","Connect Device"},  //472 IPDEVICE_CONNECT_WARNING
                                                               new string[3]{"No panel application is available.","No panel application is available.","No panel application is available."},  //473 LITERAL_MESSAGE_NO_APPLICATION_AVAILABLE
                                                               new string[3]{"No network interface was found.","No network interface was found.","No network interface was found."},  //474 LITERAL_MESSAGE_NO_IP_AVAILABLE
                                                               new string[3]{"Cannot find the panel application {0}.","Cannot find the panel application {0}.","Cannot find the panel application {0}."},  //475 LITERAL_MESSAGE_PANEL_APPLICATION_NOT_FOUND
                                                               new string[3]{"The device profile will be changed. Continue?","The device profile will be changed. Continue?","The device profile will be changed. Continue?"},  //476 L_ASK_PROFILE_CHANGE
                                                               new string[3]{"\nCheck the connection to the devices.","\nCheck the connection to the devices.","\nCheck the connection to the devices."},  //477 L_CHECK_CONNECTION
                                                               new string[3]{"Ready","Ready","Ready"},  //478 L_DEVICE_FIRMWARE_READY
                                                               new string[3]{"The firmware data buffer is empty.","The firmware data buffer is empty.","The firmware data buffer is empty."},  //479 L_DEVICE_FW_DATA_BUFFER_EMPTY
                                                               new string[3]{"Loading schematic and netlist...","Loading schematic and netlist...","Loading schematic and netlist..."},  //480 L_DEVICE_LOADING_SCHEMATIC_NETLIST
                                                               new string[3]{"Device {0} is not mapped.\n","Device {0} is not mapped.\n","Device {0} is not mapped.\n"},  //481 L_DEVICE_NOT_MAPPED
                                                               new string[3]{"Device {0} is not online.\n","Device {0} is not online.\n","Device {0} is not online.\n"},  //482 L_DEVICE_NOT_ONLINE
                                                               new string[3]{"Offline","Offline","Offline"},  //483 L_DEVICE_OFFLINE
                                                               new string[3]{"Online","Online","Online"},  //484 L_DEVICE_ONLINE
                                                               new string[3]{"Failed to create the object.","Failed to create the object.","Failed to create the object."},  //485 L_FAILED_CREATE_STRING
                                                               new string[3]{"The file was made with version {0} and will be updated to the current version.","The file was made with version {0} and will be updated to the current version.","The file was made with version {0} and will be updated to the current version."},  //486 L_FILE_AUTO_UPDATE
                                                               new string[3]{"The file was made with version {0}, which is newer than this application (version {1}).","The file was made with version {0}, which is newer than this application (version {1}).","The file was made with version {0}, which is newer than this application (version {1})."},  //487 L_FILE_NEW_VERSION
                                                               new string[3]{"This file cannot be opened with this application.","This file cannot be opened with this application.","This file cannot be opened with this application."},  //488 L_FILE_NOT_ALLOWED
                                                               new string[3]{"The file was made for another application: {0}","The file was made for another application: {0}","The file was made for another application: {0}"},  //489 L_FILE_NOT_CORRECT_NEUCONSOLE_VERSION
                                                               new string[3]{"\nThe project cannot go online.","\nThe project cannot go online.","\nThe project cannot go online."},  //490 L_GO_ONLINE_ERROR_FOOTER
                                                               new string[3]{"The project cannot go online:\n","The project cannot go online:\n","The project cannot go online:\n"},  //491 L_GO_ONLINE_ERROR_HEADER
                                                               new string[3]{"\nGo online?","\nGo online?","\nGo online?"},  //492 L_GO_ONLINE_QUESTION
                                                               new string[3]{"The mini panel data file {0} does not exist.","The mini panel data file {0} does not exist.","The mini panel data file {0} does not exist."},  //493 L_INVALID_DEVICE_MINI_PANEL_DATA_FILE
                                                               new string[3]{"The mini panel XML file {0} does not exist.","The mini panel XML file {0} does not exist.","The mini panel XML file {0} does not exist."},  //494 L_INVALID_DEVICE_MINI_PANEL_XML_FILE
                                                               new string[3]{"The netlist data file {0} does not exist.","The netlist data file {0} does not exist.","The netlist data file {0} does not exist."},  //495 L_INVALID_DEVICE_NETLIST_DATA_FILE
                                                               new string[3]{"The panel XML file {0} does not exist.","The panel XML file {0} does not exist.","The panel XML file {0} does not exist."},  //496 L_INVALID_DEVICE_NEUPANEL_XML_FILE
                                                               new string[3]{"The preset data file {0} does not exist.","The preset data file {0} does not exist.","The preset data file {0} does not exist."},  //497 L_INVALID_DEVICE_PRESET_DATA_FILE
                                                               new string[3]{"The schematic file {0} does not exist.","The schematic file {0} does not exist.","The schematic file {0} does not exist."},  //498 L_INVALID_DEVICE_SCHEMATIC_FILE
                                                               new string[3]{"Failed to load the preset:\n","Failed to load the preset:\n","Failed to load the preset:\n"},  //499 L_LOAD_PRESET_FAILED
                                                               new string[3]{"Error loading the project file: {0}","Error loading the project file: {0}","Error loading the project file: {0}"},  //500 L_LOAD_PROJECT_FILE_ERROR
                                                               new string[3]{"Device {0} is mapped to a device with a conflicting name.\n","Device {0} is mapped to a device with a conflicting name.\n","Device {0} is mapped to a device with a conflicting name.\n"},  //501 L_MAPPED_CONFLICT_NAME
                                                               new string[3]{"Device {0} is mapped to a device used by another console.\n","Device {0} is mapped to a device used by another console.\n","Device {0} is mapped to a device used by another console.\n"},  //502 L_MAPPED_CONSOLE_NAME
                                                               new string[3]{"Device {0} has a duplicate name.\n","Device {0} has a duplicate name.\n","Device {0} has a duplicate name.\n"},  //503 L_MAPPED_DUPLICATE_NAME
                                                               new string[3]{"The device mapped to {0} is not online.\n","The device mapped to {0} is not online.\n","The device mapped to {0} is not online.\n"},  //504 L_MAPPED_NOT_ONLINE
                                                               new string[3]{"The device mapped to {0} is locked.\n","The device mapped to {0} is locked.\n","The device mapped to {0} is locked.\n"},  //505 L_MAPPED_NOT_ONLINE_LOCKED
                                                               new string[3]{"{0} ({1}) will be skipped.\n","{0} ({1}) will be skipped.\n","{0} ({1}) will be skipped.\n"},  //506 L_MAPPED_NOT_ONLINE_SKIP
                                                               new string[3]{"The device mapped to {0} has a different firmware version.\n","The device mapped to {0} has a different firmware version.\n","The device mapped to {0} has a different firmware version.\n"},  //507 L_MAPPED_NOT_ONLINE_VER
                                                               new string[3]{"{0} is mapped to {1}.\n","{0} is mapped to {1}.\n","{0} is mapped to {1}.\n"},  //508 L_MAPPED_ONLINE
                                                               new string[3]{"Device {0} is not mapped to a physical device.\n","Device {0} is not mapped to a physical device.\n","Device {0} is not mapped to a physical device.\n"},  //509 L_NOT_MAPPED_DEVICE_LIST
                                                               new string[3]{"Going online makes these changes:\n","Going online makes these changes:\n","Going online makes these changes:\n"},  //510 L_ONLINE_CHANGES
                                                               new string[3]{"The device profile will be changed.\n","The device profile will be changed.\n","The device profile will be changed.\n"},  //511 L_PROFILE_CHANGE_ENABLED
                                                               new string[3]{"Error loading the mini panel data.","Error loading the mini panel data.","Error loading the mini panel data."},  //512 L_RELOAD_DEVICE_MINI_PANEL_DATA_FILE
                                                               new string[3]{"Error loading the mini panel XML data.","Error loading the mini panel XML data.","Error loading the mini panel XML data."},  //513 L_RELOAD_DEVICE_MINI_PANEL_XML_DATA_FILE
                                                               new string[3]{"Error loading the panel XML data.","Error loading the panel XML data.","Error loading the panel XML data."},  //514 L_RELOAD_DEVICE_NEUPANEL_XML_DATA_FILE
                                                               new string[3]{"Error saving the project file {0}.","Error saving the project file {0}.","Error saving the project file {0}."},  //515 L_SAVE_PROJECT_FILE_ERROR
                                                               new string[3]{"Device {0} is not online. Skip it for this session?","Device {0} is not online. Skip it for this session?","Device {0} is not online. Skip it for this session?"},  //516 L_SKIP_LINE_MODULE
                                                               new string[3]{"Device {0} is locked. Skip it for this session?","Device {0} is locked. Skip it for this session?","Device {0} is locked. Skip it for this session?"},  //517 L_SKIP_LINE_MODULE_LOCKED
                                                               new string[3]{"Only {0} objects of type {1} are allowed.","Only {0} objects of type {1} are allowed.","Only {0} objects of type {1} are allowed."},  //518 L_TOO_MANY_OBJECTS
                                                               new string[3]{"Device {0} needs firmware version {1}. The project cannot go online.","Device {0} needs firmware version {1}. The project cannot go online.","Device {0} needs firmware version {1}. The project cannot go online."},  //519 L_VERSION_ERROR_PREVENT_GO_ONLNIE
                                                               new string[3]{"Device {0} expects firmware version {1}. Go online anyway?","Device {0} expects firmware version {1}. Go online anyway?","Device {0} expects firmware version {1}. Go online anyway?"},  //520 L_VERSION_WARNING_PREVENT_GO_ONLNIE
                                                               new string[3]{"No physical device is available to map.","No physical device is available to map.","No physical device is available to map."},  //521 MAPPED_NO_PHYSICAL_DEVICE_FOUND
                                                               new string[3]{"Failed to map the physical device.","Failed to map the physical device.","Failed to map the physical device."},  //522 MAP_PHYSICAL_DEVICE_FAILED
                                                               new string[3]{"Only {0} objects of type {1} are allowed.","Only {0} objects of type {1} are allowed.","Only {0} objects of type {1} are allowed."},  //523 MAX_INSTANCE_REACHED
                                                               new string[3]{"The minimum is greater than the maximum","The minimum is greater than the maximum","The minimum is greater than the maximum"},  //524 MIN_MAX_ERROR
                                                               new string[3]{"Connect to device {0}?","Connect to device {0}?","Connect to device {0}?"},  //525 MMC_CONNECT_DEVICE
                                                               new string[3]{"The device is connected.","The device is connected.","The device is connected."},  //526 MMC_CONNECT_DEVICE_SUCCESS
                                                               new string[3]{"Could not update the device: {0}","Could not update the device: {0}","Could not update the device: {0}"},  //527 MMC_COULDNOT_UPDATE_DEVICE
                                                               new string[3]{"Could not authenticate with the device.","Could not authenticate with the device.","Could not authenticate with the device."},  //528 MMC_COULD_NOT_AUTHENTICATE_DEVICE
                                                               new string[3]{"The device is protected by a passcode.","The device is protected by a passcode.","The device is protected by a passcode."},  //529 MMC_DEVICE_IS_PASSCODE_PROTECTED
                                                               new string[3]{"Update device {0}?","Update device {0}?","Update device {0}?"},  //530 MMC_UPDATE_DEVICE_ALLOW
                                                               new string[3]{"{0} is not allowed in {1}.","{0} is not allowed in {1}.","{0} is not allowed in {1}."},  //531 MODULE_MODEL_NOT_ALLOWED
                                                               new string[3]{"Failed to write the network settings to the device.","Failed to write the network settings to the device.","Failed to write the network settings to the device."},  //532 NETWORK_CHANGE_FAILED_MESSAGE
                                                               new string[3]{"Failed to load the image file {0} to the device.","Failed to load the image file {0} to the device.","Failed to load the image file {0} to the device."},  //533 NEU_PANEL_IMAGE_UPLOAD_FAILED_MESSAGE
                                                               new string[3]{"Failed to load the panel to the device.","Failed to load the panel to the device.","Failed to load the panel to the device."},  //534 NEU_PANEL_UPLOAD_FAILED_MESSAGE
                                                               new string[3]{"Failed to load the editor from the device.","Failed to load the editor from the device.","Failed to load the editor from the device."},  //535 NeutrinoFailedLoadEditorFromDevice
                                                               new string[3]{"Preset {0} has no name.","Preset {0} has no name.","Preset {0} has no name."},  //536 NoPresetName
                                                               new string[3]{"Nothing is selected.","Nothing is selected.","Nothing is selected."},  //537 NotSelected
                                                               new string[3]{"Failed to write the password to the device.","Failed to write the password to the device.","Failed to write the password to the device."},  //538 PASSWORD_CHANGE_FAILED_MESSAGE
                                                               new string[3]{"No preset added","No preset added","No preset added"},  //539 PRESET_TREE_NO_PRESET_ADDED
                                                               new string[3]{"No preset has been added to the project.","No preset has been added to the project.","No preset has been added to the project."},  //540 PRESET_TREE_NO_PRESET_ADDED_TOOLTIP
                                                               new string[3]{"The project cannot go online. Check the network.","The project cannot go online. Check the network.","The project cannot go online. Check the network."},  //541 PROJECT_NETWORK_ERROR
                                                               new string[3]{"No preset applied","No preset applied","No preset applied"},  //542 PROJECT_PRESET_NAME_INITIAL
                                                               new string[3]{"Update preset \"{0}\"","Update preset \"{0}\"","Update preset \"{0}\""},  //543 PROJECT_PRESET_NAME_UPDATE
                                                               new string[3]{"Save the changes?","Save the changes?","Save the changes?"},  //544 PROJECT_SAVE_CHANGES
                                                               new string[3]{"Save the changes before going offline?","Save the changes before going offline?","Save the changes before going offline?"},  //545 PROJECT_SAVE_GO_OFFLINE
                                                               new string[3]{"The schematic is too large to save to the device ({0} bytes, maximum {1} bytes).","The schematic is too large to save to the device ({0} bytes, maximum {1} bytes).","The schematic is too large to save to the device ({0} bytes, maximum {1} bytes)."},  //546 PROJECT_TOO_LARGE
                                                               new string[3]{"Failed to load the touch panel firmware to the device.","Failed to load the touch panel firmware to the device.","Failed to load the touch panel firmware to the device."},  //547 PROJECT_TOUCH_FAILED_MESSAGE
                                                               new string[3]{"Update preset \"{0}\" with the current settings?","Update preset \"{0}\" with the current settings?","Update preset \"{0}\" with the current settings?"},  //548 PROJECT_UPDATE_PRESET
                                                               new string[3]{"The preset name \"{0}\" already exists (preset {1}).","The preset name \"{0}\" already exists (preset {1}).","The preset name \"{0}\" already exists (preset {1})."},  //549 PresetAlreadyExist
                                                               new string[3]{"The name already exists. Enter another name.","The name already exists. Enter another name.","The name already exists. Enter another name."},  //550 RENAME_DUPLICATE_POINT_NAME
                                                               new string[3]{"Failed to read the schematic from the device.","Failed to read the schematic from the device.","Failed to read the schematic from the device."},  //551 RETRIEVE_SCHEMATIC_FAIL_MESSAGE
                                                               new string[3]{"Remove preset {0} \"{1}\"?","Remove preset {0} \"{1}\"?","Remove preset {0} \"{1}\"?"},  //552 RemovePreset
                                                               new string[3]{"Delete backup {0}?","Delete backup {0}?","Delete backup {0}?"},  //553 SM_BACKUP_DELETE_NOTE_VERSION
                                                               new string[3]{"Delete all backups of project {0}?","Delete all backups of project {0}?","Delete all backups of project {0}?"},  //554 SM_BACKUP_DELETE_SET
                                                               new string[3]{"The note is empty. Continue?","The note is empty. Continue?","The note is empty. Continue?"},  //555 SM_BACKUP_EMPTY_NOTE
                                                               new string[3]{"The project data is not ready for backup.","The project data is not ready for backup.","The project data is not ready for backup."},  //556 SM_BACKUP_NOT_READY
                                                               new string[3]{"The backup was not saved.","The backup was not saved.","The backup was not saved."},  //557 SM_BACKUP_NOT_SAVED
                                                               new string[3]{"(no note)","(no note)","(no note)"},  //558 SM_BACKUP_NO_NOTE
                                                               new string[3]{"No site manager is online.","No site manager is online.","No site manager is online."},  //559 SM_BACKUP_NO_SM_DEVICE
                                                               new string[3]{"Save a backup of project {0} with the note \"{1}\"?","Save a backup of project {0} with the note \"{1}\"?","Save a backup of project {0} with the note \"{1}\"?"},  //560 SM_BACKUP_SAVING_COMFIRM
                                                               new string[3]{"Select the site manager to save to.","Select the site manager to save to.","Select the site manager to save to."},  //561 SM_BACKUP_SELECT_DEVICE_SAVE
                                                               new string[3]{"Select a project.","Select a project.","Select a project."},  //562 SM_BACKUP_SELECT_SMVERSION
                                                               new string[3]{"Select a backup version.","Select a backup version.","Select a backup version."},  //563 SM_BACKUP_SELECT_VERSION
                                                               new string[3]{"Select a site manager.","Select a site manager.","Select a site manager."},  //564 SM_BACKUP_SM_AVAILABLE
                                                               new string[3]{"Deleting file...","Deleting file...","Deleting file..."},  //565 SM_DELETING_FILE
                                                               new string[3]{"Deleting project...","Deleting project...","Deleting project..."},  //566 SM_DELETING_PROJECT
                                                               new string[3]{"Reading file list...","Reading file list...","Reading file list..."},  //567 SM_READING_FILE_LIST
                                                               new string[3]{"Reading note...","Reading note...","Reading note..."},  //568 SM_READING_NOTE
                                                               new string[3]{"Retrieving project...","Retrieving project...","Retrieving project..."},  //569 SM_RETRIEVING_PROJECT
                                                               new string[3]{"The project was retrieved.","The project was retrieved.","The project was retrieved."},  //570 SM_RETRIEVING_SUCCESSFUL
                                                               new string[3]{"The backup was saved.","The backup was saved.","The backup was saved."},  //571 SM_SAVING_SUCCESSFUL
                                                               new string[3]{"Writing files...","Writing files...","Writing files..."},  //572 SM_WRITING_FILES
                                                               new string[3]{"The schematic is not available for compiling.","The schematic is not available for compiling.","The schematic is not available for compiling."},  //573 STRID_COMPILE_SCHEMATIC_NOT_AVAILABLE
                                                               new string[3]{"Error saving the imported schematic file.","Error saving the imported schematic file.","Error saving the imported schematic file."},  //574 STRID_DEVICE_IMPORT_FILE_ERR
                                                               new string[3]{"Importing replaces the current schematic of this device. Continue?","Importing replaces the current schematic of this device. Continue?","Importing replaces the current schematic of this device. Continue?"},  //575 STRID_DEVICE_IMPORT_PLEASE_CONFIRM
                                                               new string[3]{"Cannot import the schematic from the device.","Cannot import the schematic from the device.","Cannot import the schematic from the device."},  //576 STRID_DEVICE_IMPORT_PREVIEW_FILE_ERR
                                                               new string[3]{"Cannot find the preset file in {0}.","Cannot find the preset file in {0}.","Cannot find the preset file in {0}."},  //577 STRID_DEVICE_PRESET_IMPORT_FILE_NOT_FOUND
                                                               new string[3]{"Compile error in schematic {0}: {1}","Compile error in schematic {0}: {1}","Compile error in schematic {0}: {1}"},  //578 STRID_DEVICE_SCHEMATIC_COMPILATION_ERROR
                                                               new string[3]{"Connectivity error: {0}","Connectivity error: {0}","Connectivity error: {0}"},  //579 STRID_DEVICE_SCHEMATIC_CONNECTIVITY_ERROR
                                                               new string[3]{"No device is available to import.","No device is available to import.","No device is available to import."},  //580 STRID_DEVICE_TO_IMPORT_NOT_AVAILABLE
                                                               new string[3]{"Input validation failed.","Input validation failed.","Input validation failed."},  //581 STRID_FIXED_ARCHI_INPUT_VALIDATION_FAILED
                                                               new string[3]{"The file was not made by this application. Import anyway?","The file was not made by this application. Import anyway?","The file was not made by this application. Import anyway?"},  //582 STRID_IMPORT_FILE_NEUCONSOLE_WARNING
                                                               new string[3]{"The schematic does not match the device model: {0}","The schematic does not match the device model: {0}","The schematic does not match the device model: {0}"},  //583 STRID_MODEL_SCHEMATIC_MISMATCH
                                                               new string[3]{"Enter the preset name:","Enter the preset name:","Enter the preset name:"},  //584 STRID_NAMING_PRESET_PROMPT
                                                               new string[3]{"Preset Name","Preset Name","Preset Name"},  //585 STRID_NAMING_PRESET_TITLE
                                                               new string[3]{"Error saving the compiled schematic of {0} to file.","Error saving the compiled schematic of {0} to file.","Error saving the compiled schematic of {0} to file."},  //586 STRID_SAVE_DEVICE_SCHEMATIC_FAILED
                                                               new string[3]{"Error loading the schematic of {0} to the device: {1}","Error loading the schematic of {0} to the device: {1}","Error loading the schematic of {0} to the device: {1}"},  //587 STRID_SYNCH_DEVICE_SCHEMATIC_FAILED
                                                               new string[3]{"Cannot locate device {0}.","Cannot locate device {0}.","Cannot locate device {0}."},  //588 STRID_SYNCH_DEVICE_SCHEMATIC_NO_SELECT_ERR
                                                               new string[3]{"The name must be unique.","The name must be unique.","The name must be unique."},  //589 STRID_UNIQUE_NAME_WARNING
                                                               new string[3]{"Failed to read or write the device clock.","Failed to read or write the device clock.","Failed to read or write the device clock."},  //590 SYNC_DATE_TIME_FAIL_MESSAGE
                                                               new string[3]{"Select the preset to copy","Select the preset to copy","Select the preset to copy"},  //591 SelectPresetCopy
                                                               new string[3]{"Select the destination preset","Select the destination preset","Select the destination preset"},  //592 SelectPresetDest
                                                               new string[3]{"The TCP test failed.","The TCP test failed.","The TCP test failed."},  //593 TCP_TEST_FAILED_MESSAGE
                                                               new string[3]{"Text conversion error: ","Text conversion error: ","Text conversion error: "},  //594 TEXT_CONVERSION_ERROR
                                                               new string[3]{"Failed to write the time zone to the device.","Failed to write the time zone to the device.","Failed to write the time zone to the device."},  //595 TIME_ZONE_UPDATE_FAIL_MESSAGE
                                                               new string[3]{"Unable to resolve the schematic of the generic device.","Unable to resolve the schematic of the generic device.","Unable to resolve the schematic of the generic device."},  //596 UNABLE_TO_RESOLVE_GENERIC_DEVICE_SCHEMATIC
                                                               new string[3]{"Unknown component; it cannot be added.","Unknown component; it cannot be added.","Unknown component; it cannot be added."},  //597 UNKNOWN_ADD_COMPONENT
                                                               new string[3]{"Failed to upgrade the firmware of {0} (MAC {1}, IP {2}).","Failed to upgrade the firmware of {0} (MAC {1}, IP {2}).","Failed to upgrade the firmware of {0} (MAC {1}, IP {2})."},  //598 UPLOAD_FAILED_FIRMWARE_MESSAGE
                                                               new string[3]{"Failed to load the mini panel to {0} (MAC {1}, IP {2}).","Failed to load the mini panel to {0} (MAC {1}, IP {2}).","Failed to load the mini panel to {0} (MAC {1}, IP {2})."},  //599 UPLOAD_FAILED_MINIPANEL_MESSAGE
                                                               new string[3]{"Failed to reset the device for the new netlist.","Failed to reset the device for the new netlist.","Failed to reset the device for the new netlist."},  //600 UPLOAD_FAILED_NETLIST_RUN_MESSAGE
                                                               new string[3]{"Failed to load the preset data to the device.","Failed to load the preset data to the device.","Failed to load the preset data to the device."},  //601 UPLOAD_FAILED_PRESET_MESSAGE
                                                               new string[3]{"Failed to set the device name.","Failed to set the device name.","Failed to set the device name."},  //602 UPLOAD_FAILED_RENAME_MESSAGE
                                                               new string[3]{"Failed to synchronize the device.","Failed to synchronize the device.","Failed to synchronize the device."},  //603 UPLOAD_FAILED_SYNCHRONIZED_MESSAGE
                                                               new string[3]{"Failed to read file {0} from device {1}.","Failed to read file {0} from device {1}.","Failed to read file {0} from device {1}."},  //604 UPLOAD_PROJECT_LIST_FAIL_MESSAGE
                                                               new string[3]{"A USB upgrade is already in progress.","A USB upgrade is already in progress.","A USB upgrade is already in progress."},  //605 USB_UPGRADE_BUSY_MESSAGE
                                                               new string[3]{"The USB upgrade failed.","The USB upgrade failed.","The USB upgrade failed."},  //606 USB_UPGRADE_FAILED_MESSAGE
                                                               new string[3]{"USB upgrade finished","USB upgrade finished","USB upgrade finished"},  //607 USB_UPGRADE_FINISHED
                                                               new string[3]{"USB upgrade: timeout while loading the image","USB upgrade: timeout while loading the image","USB upgrade: timeout while loading the image"},  //608 USB_UPGRADE_IMAGE_LOAD_TIMEOUT
                                                               new string[3]{"USB upgrade: timeout while initializing","USB upgrade: timeout while initializing","USB upgrade: timeout while initializing"},  //609 USB_UPGRADE_INIT_TIMEOUT
                                                               new string[3]{"USB upgrade: timeout","USB upgrade: timeout","USB upgrade: timeout"},  //610 USB_UPGRADE_TIMEOUT
                                                               new string[3]{"Cannot locate device {0}.","Cannot locate device {0}.","Cannot locate device {0}."},  //611 WARNING_DEVICE_NOT_EXIST
                                                               new string[3]{"Failed to compile the mini panel of {0}: {1}","Failed to compile the mini panel of {0}: {1}","Failed to compile the mini panel of {0}: {1}"},  //612 WARNING_PANEL_MINI_COMPILE_FAIL
                                                               new string[3]{"Error loading the mini panel of {0} to the device: {1}","Error loading the mini panel of {0} to the device: {1}","Error loading the mini panel of {0} to the device: {1}"},  //613 WARNING_PANEL_MINI_DOWNLOAD_FAIL
                                                               new string[3]{"Error saving the compiled mini panel of {0} to file.","Error saving the compiled mini panel of {0} to file.","Error saving the compiled mini panel of {0} to file."},  //614 WARNING_PANEL_MINI_SAVE_FAIL
                                                               new string[3]{"Cannot open file {0}.","Cannot open file {0}.","Cannot open file {0}."},  //615 XERROR_CANNOT_OPEN_FILE
                                                               new string[3]{"Error loading the touch panel of {0} to the device: {1}","Error loading the touch panel of {0} to the device: {1}","Error loading the touch panel of {0} to the device: {1}"},  //616 XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_MESSAGE
                                                               new string[3]{"Cannot locate device {0}.","Cannot locate device {0}.","Cannot locate device {0}."},  //617 XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_NO_DEVICE
                                                               new string[3]{"Device {0} is not mapped to a physical device.","Device {0} is not mapped to a physical device.","Device {0} is not mapped to a physical device."},  //618 XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_NO_DEVICE_MAPPING
                                                               new string[3]{"Error saving the compiled touch panel of {0} to file.","Error saving the compiled touch panel of {0} to file.","Error saving the compiled touch panel of {0} to file."},  //619 XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_RETRIEVE_MESSAGE
                                                               new string[3]{"The page has no panel.","The page has no panel.","The page has no panel."},  //620 XLIT_PAGE_MISSING_PANEL
                                                               new string[3]{"Cannot add the 3rd party control name \"{0}\".","Cannot add the 3rd party control name \"{0}\".","Cannot add the 3rd party control name \"{0}\"."},  //621 XLTID_3RD_PARTY_CONTROL_NAME_INSERT_ERROR
                                                               new string[3]{"Cannot update the 3rd party control name \"{0}\".","Cannot update the 3rd party control name \"{0}\".","Cannot update the 3rd party control name \"{0}\"."},  //622 XLTID_3RD_PARTY_CONTROL_NAME_UPDATE_ERROR
                                                               new string[3]{"The maximum of {0} 3rd party controls has been reached.","The maximum of {0} 3rd party controls has been reached.","The maximum of {0} 3rd party controls has been reached."},  //623 XLTID_3RD_PARTY_PROPERTY_CONTROL_MAX_REACHED
                                                               new string[3]{"The name already exists.","The name already exists.","The name already exists."},  //624 XLTID_GLOBAL_DUPLICATED_NAME
                                                               new string[3]{"Delete the link to {0}?","Delete the link to {0}?","Delete the link to {0}?"},  //625 XLTID_POPUP_CONTROLL_LINK_DELETE_CONFIRM
                                                               new string[3]{"Enter the preset name:","Enter the preset name:","Enter the preset name:"},  //626 XLTID_PRESET_ADD_NAME_PROMPT
                                                               new string[3]{"Add Preset","Add Preset","Add Preset"},  //627 XLTID_PRESET_ADD_NAME_TITLE
                                                               new string[3]{"This function is available for ST devices only.","This function is available for ST devices only.","This function is available for ST devices only."},  //628 _DEVICE_ST_ONLY
                                                               new string[3]{"Cannot locate the device of a control object.","Cannot locate the device of a control object.","Cannot locate the device of a control object."},  //629 cannot_find_control_device_id
                                                               new string[3]{"There are no components to compile.","There are no components to compile.","There are no components to compile."},  //630 erNoComponents
                                                               new string[3]{"Cannot copy the image file {0} to the system directory.","Cannot copy the image file {0} to the system directory.","Cannot copy the image file {0} to the system directory."},  //631 erPanelContainer_2
                                                               new string[3]{"{0} cannot be used on a panel.","{0} cannot be used on a panel.","{0} cannot be used on a panel."},  //632 erPanelContainer_3
                                                               new string[3]{"The panel cannot be compiled.","The panel cannot be compiled.","The panel cannot be compiled."},  //633 erPanelContainer_4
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
                // The returned object carries no fields, so it serves only as a handle; every
                // static member works the same whether or not Instance has been read. Reading
                // Instance does not open the record file or choose a language, so LiteralInit and
                // SetLanguage still have to be called on their own.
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
            // Append keeps an existing file and adds after its end. If opening fails, the
            // error is reported and writer stays null, so the program continues without logging
            // new literals.
            try { writer = File.Open( unknown_file_path, FileMode.Append );}
            catch (Exception unknown_exception) { EvlerioLogger.Log(1, "Unable to open File: System Dir"+ unknown_exception.ToString()); }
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
                // The C# == operator on strings compares characters one by one, so a call such as
                // SetLanguage("Japanese") matches at index 1 after one failed comparison with
                // "English", while "japanese" matches nothing and ends in the fallback below.
                if ( _languageString[index] == lang )
                {
                    // The position of the matched name becomes the column index used by GetString.
                    _literal_buffer = index;
                    // Setting the flag before leaving the loop is what keeps the fallback block
                    // from overwriting the column that was just chosen.
                    found = true;
                    // The names in the array are distinct, so stopping at the first match gives
                    // the same result as scanning to the end; it only skips the remaining
                    // comparisons.
                    break;
                }
            }
            // An unrecognised language is reported, but the call never fails. The display falls
            // back to English.
            if (!found)
            {
                // The text that was passed in is appended to the message, so the log shows exactly
                // which value failed to match. For example, SetLanguage("French") compares against
                // all three entries, finds no match, logs the message with "French" at the end,
                // and then resets the column on the next line.
                EvlerioLogger.Log(2,"Unable to find language. LoadLiteral.SetLanguage(): '"+lang);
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
            // Only the upper bound is tested. ID 633 is still accepted because it is the last row.
            if( lit_cur > _lateral_count_defined)
            {
                // Out-of-range IDs are reported, and a marker text is returned instead of
                // throwing.
                EvlerioLogger.Log(2, "EvlerioLiteral.GetString: Literal out of range: "+literalID);
                // The marker is returned no matter which language is selected. For example, an ID
                // whose numeric value is 634 is greater than 633, so it is logged and
                // "NULL-LITERAL" is shown on screen in place of a translation.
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
                // This is the path taken on a repeated text. For example, the first
                // GetString("Apply") with the file open writes entry 634, and every later
                // GetString("Apply") returns here without touching the counter or the file.
                return newString;
            }
            // Without an open file nothing is counted or remembered. A string seen before
            // LiteralInit can therefore still be logged once the file is open.
            if (writer == null)
            {
                // Because nothing is counted on this path, the numbering is not disturbed by calls
                // made before the file was opened. The first text recorded after LiteralInit still
                // receives 634.
                return newString;
            }

            //Used as the index for string translation instead of the hardcoded literal ID's
            _unique_writings++;
            //Add the unknown new.EvlerioLiteral string to the hash map
            _version_list.Add(newString,newString );
            // The entry number opens the line, for example "[634".
            string index_string = "["+_unique_writings;
            //write the string in the file
            EvlerioUtility.FileAddText(writer, index_string);
            // This text is written three times, once for each language column, so translators can
            // replace each copy in place.
            EvlerioUtility.FileAddText(writer, "/" + newString + "/");
            // The second copy lines up with the second language column, so the recorded line has
            // the same three-slot shape as a row in the table above.
            EvlerioUtility.FileAddText(writer, "/" + newString + "/");
            // The third copy fills the last language slot; the three copies match the three
            // entries of _languageString and the three columns of each table row.
            EvlerioUtility.FileAddText(writer, "/" + newString + "/");
            // Each entry ends with CRLF. A finished line looks like "[634/Text//Text//Text/".
            EvlerioUtility.FileAddText(writer, "\r\n");
            // The counter and the hash table are updated before any write, so if one of the writes
            // throws, the text still counts as recorded and its number is used up. The counter
            // starts again from 633 in each run while the file is opened for appending, so the
            // same entry number can appear once in each run's block of lines.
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
