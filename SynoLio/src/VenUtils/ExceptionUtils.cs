using System;

namespace VenUtils
{
    public static class ExceptionUtils
    {
        /// <summary>
        /// The exception's type, message and stack trace, then those of each inner exception.
        /// </summary>
        public static string GetExceptionDetail(Exception e)
        {
            var detail = "";
            for (; e != null; e = e.InnerException)
                detail += $"{e.GetType().FullName}: {e.Message}\n{e.StackTrace}\n";
            return detail;
        }
    }
}
