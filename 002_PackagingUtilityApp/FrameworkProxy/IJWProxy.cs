using System;
using System.Reflection;

namespace PackagingUtility.FrameworkProxy
{
    /// <summary>
    /// Bridge from the packaging utility to its native modules. A call names the module and the
    /// method as "Module.Method" and passes an XML fragment; the module answers with an XML string.
    /// The modules are public static classes of the assembly PackagingUtility.NativeModules, each
    /// method taking and returning a string.
    /// </summary>
    public class IJWProxy
    {
        private const string MODULE_ASSEMBLY = "PackagingUtility.NativeModules";
        private const string MODULE_NAMESPACE = "PackagingUtility.NativeModules.";

        private static IJWProxy instance_ = null;
        private static readonly object lockObj_ = new object();

        private Assembly modules_;

        private IJWProxy()
        {
        }

        public static IJWProxy Instance()
        {
            lock (lockObj_)
            {
                if (instance_ == null)
                {
                    instance_ = new IJWProxy();
                }
                return instance_;
            }
        }

        /// <summary>
        /// Invokes a method of a native module.
        /// </summary>
        /// <param name="method">"Module.Method", e.g. "MsiModule.GetAllMsiProperty"</param>
        /// <param name="xmlIn">input XML of the method</param>
        /// <returns>output XML of the method</returns>
        public string Invoke(string method, string xmlIn)
        {
            int dot = method.LastIndexOf('.');
            if (dot <= 0 || dot == method.Length - 1)
            {
                throw new ArgumentException("Method must be given as Module.Method: " + method, "method");
            }

            if (modules_ == null)
            {
                modules_ = Assembly.Load(MODULE_ASSEMBLY);
            }

            Type module = modules_.GetType(MODULE_NAMESPACE + method.Substring(0, dot), true);
            MethodInfo target = module.GetMethod(method.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
            if (target == null)
            {
                throw new MissingMethodException(module.FullName, method.Substring(dot + 1));
            }

            try
            {
                return target.Invoke(null, new object[] { xmlIn ?? "" }) as string;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
