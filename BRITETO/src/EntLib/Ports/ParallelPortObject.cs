/*
 * Wraps an LPT parallel port: the constructor builds an IOPort from the settings' configuration
 * string and passes it with the settings to BasePort, the finalizer closes that port if it is
 * still open, and static helpers supply a fixed list of port names and can load them into a combo
 * box.
 */
using System.Windows.Forms;

namespace BRITETO.EntLib.Ports
{
    /// <summary>
    /// LPT并口类对象
    /// </summary>
    public class ParallelPortObject : BasePort, IPort
    {
        #region 构造函数
        /// <summary>
        /// 使用指定的初始化参数设置构造ParallelPortObject类对象的实例
        /// </summary>
        /// <param name="settings">初始化设置参数</param>
        public ParallelPortObject(ParallelPortSettings settings) :
            base(new IOPort(string.Format(settings.GenConfigureString())), settings) { }
        #endregion

        #region 析构函数
        /// <summary>
        /// 系统默认析构,关闭资源
        /// </summary>
        ~ParallelPortObject()
        {
            //如果当前处于打开状态,则关闭连接
            if (this.IsOpen) 
            { 
                // Releases the port when the object is collected without having been closed first.
                this.port.ClosePort(); 
            }
        }
        #endregion

        #region IPort成员

        /// <summary>
        /// 当前端口类型
        /// </summary>
        public string PortType
        {
            get { return "LPT"; }
        }

        /// <summary>
        /// 是否支持双向传输
        /// </summary>
        public bool SupportBidi
        {
            // Two-way support is read from the underlying IOPort, not from the settings.
            get { return this.port.IsReadSupport; }
        }

        /// <summary>
        /// 将LPT口端口名列表填充到下拉框
        /// </summary>
        public static void SetPortNameValues(ComboBox obj)
        {
            // Clearing first means repeated calls replace the items instead of adding duplicates.
            obj.Items.Clear();
            foreach (string valstr in GetPortNames())
            {
                obj.Items.Add(valstr);
            }
        }

        #endregion

        #region 静态成员函数

        /// <summary>
        /// 返回LPT口端口名列表
        /// </summary>
        public static string[] GetPortNames()
        {
            // The names are fixed, whether or not these ports exist on the machine.
            return new string[] { "LPT1", "LPT2", "LPT3", "LPT4" };
        }

        #endregion
    }
}
