using System;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;

namespace MovieMaker.DependencyInjection
{
    /// <summary>
    /// Service lookup on the running application: the services live in a container that the
    /// application keeps in its Properties.
    /// </summary>
    public static class ApplicationServiceExtensions
    {
        public const string ServiceProviderKey = "ServiceProvider";

        /// <summary>
        /// The service of type T that the application registered; null where there is no
        /// application or no such service.
        /// </summary>
        public static T GetService<T>(this Application app)
        {
            var provider = app?.Properties[ServiceProviderKey] as IServiceProvider;
            return provider == null ? default : provider.GetService<T>();
        }
    }
}
