/*
 * Writes paired entry and exit lines to Logger.Current around a block. Construction logs "+" with
 * the calling class and method and raises the log depth. Dispose lowers the depth and logs "-" the
 * same way, so a using block brackets its body in the log.
 */
using System;
using System.Diagnostics;

namespace PackagingUtility.App.Common
{
    public class ApiLogger:IDisposable
    {
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                this.End();
            }
        }


        public ApiLogger()
        {
            this.Start();
        }

        private void Start()
        {
            Logger.Current.LogApi(string.Format("{0}{1}","+",this.GetClassAndMethodName(3)));
            Logger.Current.IncreaseDepth();
        }

        private void End()
        {
            Logger.Current.DecreaseDepth();
            Logger.Current.LogApi(string.Format("{0}{1}", "-", this.GetClassAndMethodName(4)));
        }

        /// <summary>
        /// Frame indexes count from here. For Start, 0 is this method, 1 is Start, 2 is the
        /// constructor and 3 is the caller. End adds Dispose(bool) and Dispose(), hence 4.
        /// </summary>
        private string GetClassAndMethodName(int methodLevel)
        {
            string result = "";

            StackFrame frame = new StackTrace().GetFrame(methodLevel);
            string method = frame.GetMethod().Name;

            string parentClass = frame.GetMethod().DeclaringType.FullName;
            string[] tmp = parentClass.Split('.');
            parentClass = tmp[tmp.Length - 1];

            // Constructors report ".ctor", so the class name takes its place, e.g. "DeviceInfo :
            // DeviceInfo()".
            if (frame.GetMethod().IsConstructor)
            {
                method = parentClass;
            }

            string methodWithParam = method + "()";

            result = string.Format("{0} : {1}", parentClass, methodWithParam);
            return result;
        }
    }
}
