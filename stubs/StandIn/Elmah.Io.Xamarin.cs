// Stand-in for Elmah.Io.Xamarin: errors and breadcrumbs go to standard error instead of the elmah.io service.
using System;

namespace Elmah.Io.Xamarin
{
    public class ElmahIoXamarinOptions
    {
        public string ApiKey { get; set; }
        public Guid LogId { get; set; }
        public string Version { get; set; }
    }

    public static class ElmahIoXamarin
    {
        static ElmahIoXamarinOptions options = new ElmahIoXamarinOptions();

        /// <summary>
        /// Only Version is used in this stub; the API key and log id are kept, but nothing is sent
        /// to the service.
        /// </summary>
        public static void Init(ElmahIoXamarinOptions options) => ElmahIoXamarin.options = options;

        public static void AddBreadcrumb(string message, DateTime? dateTime = null, string severity = "Information", string action = "Log") =>
            Console.Error.WriteLine($"elmah.io breadcrumb {dateTime ?? DateTime.Now:O} {severity} {action}: {message}");

        internal static void Log(Exception exception) =>
            Console.Error.WriteLine($"elmah.io error [{options.Version}] {exception.GetType().Name}: {exception.Message}");
    }

    public static class ExceptionExtensions
    {
        public static void Log(this Exception exception) => ElmahIoXamarin.Log(exception);
    }
}
