using System;
using System.Runtime.InteropServices;

namespace JalmeBex.Utility.Misc
{
    /// <summary>
    /// CPlusUtility.cs
    /// C++ 标准作用函数引入
    /// </summary>
    public class CPlusUtility
    {
        #region 导入C++函数

        //拷贝
        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Memcpy(IntPtr destination, IntPtr source, int size);

        //填充值
        [DllImport("CPlusUtility.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Memset(IntPtr destination, int fillValue, int size);

        #endregion
    }
}
