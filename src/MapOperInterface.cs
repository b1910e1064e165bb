/*
 * Abstract base for map operations. Each instance registers itself in a static dictionary keyed by
 * its concrete type's full name and keeps the map control and host form for subclasses. Remove
 * drops a type's entry, while UnRegister and UnRegistered are overridable hooks with no behaviour
 * here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 所有MapOper的操作基类
    /// </summary>
    public abstract class MapOperInterface
    {
        protected Form m_FormMain = null;//带地图MapControl的窗体Map地图窗口MapWindow
        protected SuperMap.UI.MapControl m_MapControl = null;//地图
        protected bool m_UnRegistered = false;
         /// <summary>
         /// Holds one entry per concrete type, keyed by Type.FullName and shared by all operations.
         /// </summary>
         public static Dictionary<string, MapOperInterface> AllMapOperInterface = new Dictionary<string, MapOperInterface>();
        /// <summary>
        /// 清除指定类型的MapOperInterface
        /// </summary>
        public static void Remove(Type t)
        {
            // The ContainsKey guard makes Remove a no-op for a type that has no entry.
            if (AllMapOperInterface.ContainsKey(t.FullName))
            {
                AllMapOperInterface.Remove(t.FullName);
            }
        }

        /// <summary>
        /// 获取或设置是否注销
        /// </summary>
        public virtual bool UnRegistered
        {
            get { return m_UnRegistered; }
            set { m_UnRegistered = value; }
        }

        /// <summary>
        /// 带参构造函数，进行初始化
        /// </summary>
        /// <param name="mapControl">地图控件</param>
        /// <param name="formMain">主窗体（Map地图窗口）</param>
        public MapOperInterface(SuperMap.UI.MapControl mapControl, Form formMain)
        {
            // Registration uses Dictionary.Add, so constructing a second instance of the same type
            // throws ArgumentException unless Remove was called first. The entry is added before
            // the fields below are assigned.
            AllMapOperInterface.Add(GetType().FullName, this);
            m_MapControl = mapControl;
            m_FormMain = formMain;
        }

        /// <summary>
        /// 注销
        /// </summary>
        public virtual void UnRegister()
        {

        }
    }
}
