/*
 * Shows exceptions to the user in an error message box and lets the program go on. ExceptionData
 * carries an exception together with its own message and an action, and these handlers do not read
 * the action.
 */
using System;
using System.Windows.Forms;

namespace BRITETO.ProvideBase
{
    public enum ExceptionAction
    {
        Throw
    }

    /// <summary>交给异常处理器的异常和说明</summary>
    public class ExceptionData
    {
        public ExceptionData(Exception exception, string message, ExceptionAction action)
        {
            Exception = exception;
            Message = message;
            Action = action;
        }

        public Exception Exception { get; private set; }
        public string Message { get; private set; }
        public ExceptionAction Action { get; private set; }
    }

    public static class CurrentProvider
    {
        /// <summary>把异常显示给用户, 程序继续运行</summary>
        public static class ExceptionHandler
        {
            public static void ProcessException(object sender, Exception exception)
            {
                MessageBox.Show(exception.Message, exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            public static void ProcessException(object sender, ExceptionData data)
            {
                // The text comes from data.Message and the caption from the exception's type name,
                // for example "IOException". A null Exception in data throws here.
                MessageBox.Show(data.Message, data.Exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
